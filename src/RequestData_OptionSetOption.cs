/*
 * Sends the push notification suspend flag; the reply adds no fields to its base type.
 */
using System;
using LantaTec;

// オプション設定値設定要求
[Serializable]
public class RequestData_OptionSetOption : RequestData_Base {
		public bool			pn_suspend;			// プッシュ通知を一時停止するか
} // RequestData_OptionSetOption

// オプション設定値設定応答
[Serializable]
public class ResponseData_OptionSetOption : ResponseData_Base {
} // ResponseData_OptionSetOption
