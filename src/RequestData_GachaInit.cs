/*
 * Empty request that returns the gacha list, character and tank management data, and a voice line
 * for the gacha screen.
 */
using UnityEngine;
using System;

// ガチャ初期化
[Serializable]
public class RequestData_GachaInit : RequestData_Base {
} // RequestData_GachaInit

// ガチャ初期化
[Serializable]
public class ResponseData_GachaInit : ResponseData_Base {
		public LantaTec.GachaData[]		gachaList;		// ガチャリスト
		public LantaTec.CardManageData	card_manage;	// キャラ管理情報
		public LantaTec.TankManageData	tank_manage;	// 戦車管理情報
		public LantaTec.SceneVoiceData	voice;			// ボイスセリフ
} // ResponseData_GachaInit
