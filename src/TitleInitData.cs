/*
 * Request and response payloads for title startup: the request sends a platform code and a version
 * string, and the response returns a file list, a flag and a resource URL.
 */
using UnityEngine;
using CrypGame;

/// <summary>
/// タイトル起動リクエスト
/// </summary>
[System.Serializable]
public class RequestData_TitleInit : RequestData_Base
{
  ///<summary>プラットフォーム区分</summary>
  public int platform;
  ///<summary>アプリケーションバージョン</summary>
  public string ver;
  
  /// <summary>
  /// コンストラクタ
  /// </summary>
  public RequestData_TitleInit()
  {
    platform = 1;
    // The version is read when the request is constructed, as the master version's string form.
    ver = ApplicationSetting.MasterVersion.ToString();
  }
}

/// <summary>
/// タイトル起動レスポンス
/// </summary>
[System.Serializable]
public class ResponseData_TitleInit : ResponseData_Base
{
  public string fileList;
  
  public bool pre_enable;

  ///<summary>リソースURL</summary>
  public string res_url;
  
  // コンストラクタ
  public ResponseData_TitleInit()
  {
    // fileList starts as an empty string rather than null, and pre_enable starts true.
    fileList = string.Empty;
    pre_enable = true;
  }
};
