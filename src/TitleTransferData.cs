using System;
using CrypGame;

//=============================================================================
/// <summary>
/// タイトル 引継ぎ申請リクエスト
/// </summary>
[System.Serializable]
public class RequestData_TitleGetTransferCode : RequestData_Base
{
  /// <summary>パスフレーズ(プレイヤーが決めるパスフレーズ)</summary>
  public string pass_phrase = string.Empty;
}

/// <summary>
/// タイトル 引継ぎ申請レスポンス
/// </summary>
[System.Serializable]
public class ResponseData_TitleGetTransferCode : ResponseData_Base
{
  ///<summary>パスワード</summary>
  public string transfer_code;
}

/// <summary>
/// タイトル 引継ぎリクエスト
/// </summary>
[System.Serializable]
public class RequestData_TitleTransfer : RequestData_Base
{
  ///<summary>パスワード</summary>
  public string transfer_code;

  ///<summary>パスフレーズ(プレイヤーが決めるパスフレーズ)</summary>
  public string pass_phrase;

  ///<summary>デバイスID</summary>
  public string device_id;

  ///<summary>プラットフォーム</summary>
  public string platform;
}

/// <summary>
/// タイトル 引継ぎレスポンス
/// </summary>
[System.Serializable]
public class ResponseData_TitleTransfer : ResponseData_Base
{
  ///<summary>プレイヤーID</summary>
  public int user_id;
  
  ///<summary>認証トークン</summary>
  public string auth_token;

  ///<summary>新しいパスワード</summary>
  public string new_code;

  /// <summary>
  /// Tutorial progress of the transferred account, as an int array with no fixed length.
  /// </summary>
  public int[] tutorial_state;
};
