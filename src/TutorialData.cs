/*
 * Request and response payloads for updating a tutorial step and creating a tutorial room. Of the
 * four classes, only the step request and the room response add fields to their base; the room
 * response adds a battle ID.
 */
using UnityEngine;
using CrypGame;

//=============================================================================
/// <summary>
/// リクエスト（チュートリアルステップ更新）
/// </summary>
[System.Serializable]
public class RequestData_TutorialUpdateStep : RequestData_Base
{
  /// <summary>
  /// tutorial_type is the only field this request adds, and its matching response adds none.
  /// </summary>
  public int tutorial_type;
};

/// <summary>
/// レスポンス（チュートリアルステップ更新）
/// </summary>
[System.Serializable]
public class ResponseData_TutorialUpdateStep : ResponseData_Base
{
};
//=============================================================================
/// <summary>
/// リクエスト（チュートリアル作成）
/// </summary>
[System.Serializable]
public class RequestData_TutorialCreateRoom : RequestData_Base
{
};

/// <summary>
/// レスポンス（チュートリアル作成）
/// </summary>
[System.Serializable]
public class ResponseData_TutorialCreateRoom : ResponseData_Base
{
  // バトルID
  public int battle_id;
};
