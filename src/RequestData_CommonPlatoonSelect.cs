/*
 * Sends one formation setting object; the reply adds no fields to its base type.
 */
using UnityEngine;
using System;

// 通信

// 編成設定要求パケット(フォーメーション)
[Serializable]
public class RequestData_CommonPlatoonSelect : RequestData_Base
{
	public LantaTec.FormationServerSetting setting = null;	// セッティング情報
}

// 編成設定応答パケット(フォーメーション)
[Serializable]
public class ResponseData_CommonPlatoonSelect : ResponseData_Base {
}
