using UnityEngine;
using CrypGame;

/// <summary>
/// タイトルリクエスト
/// </summary>
[System.Serializable]
public class RequestData_TitleCheckMaintenance : RequestData_Base
{  
  ///<summary>パスフレーズ(プレイヤーが決めるパスフレーズ)</summary>
  public string pass_phrase = string.Empty;
}

/// <summary>
/// タイトルレスポンス
/// </summary>
[System.Serializable]
public class ResponseData_TitleCheckMaintenance : ResponseData_Base
{
  ///<summary>プレイ可能かどうか</summary>
  public bool play_enable;

  ///<summary>メンテナンス中の表示文言</summary>
  public string message;

  ///<summary>メンテナンス種類</summary>
  public int type;
};
