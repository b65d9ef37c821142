/*
 * Sends a battle ID and two hash strings, and receives whether that battle may be resumed.
 */
using UnityEngine;
using System;

// 通信

// バトル再開要求パケット
[Serializable]
public class RequestData_BattleResume : RequestData_Base{
	public int battle_id = 0;	// バトルID
	public string hash1;        // 再開データ整合性保持用のハッシュ値
    public string hash2;        // 再開データ整合性保持用のハッシュ値
}

// バトル再開応答パケット
[Serializable]
public class ResponseData_BattleResume : ResponseData_Base{
	public bool resume_enable = false;  // 再開可能か
}
