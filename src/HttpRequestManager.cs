/*
 * Sends requests through HttpMsgPackRequest and waits for each one in its own coroutine on a
 * manager object that persists across scenes, so callbacks run on the main loop. The static user
 * id and token are read at send time. A count of requests that want the connection indicator keeps
 * it shown until the last of them finishes. Failed requests may be handed to ErrorFunction instead
 * of their callback.
 */
using System;
using System.Collections;
using UnityEngine;
using DrariLia;

/// <summary>
/// 通信管理.
/// HttpRequestDefine の通信を送り、終わったらメインループ（コルーチン）からコールバックを呼ぶ.
/// 通信はメインループの外で行い、毎フレーム終わったかを見る.
/// </summary>
public class HttpRequestManager : CMNBehaviour<HttpRequestManager>
{
	/// <summary>
	/// Static so they apply to every later Send even before a manager instance exists.
	/// </summary>
	private static uint s_UserId = 0;
	private static string s_AuthToken = string.Empty;

	/// <summary>
	/// 通信失敗時の処理（エラーダイアログを開く側が設定する）.
	/// true を返したらコールバックはその処理に任せる（ダイアログのボタンから呼ばれる）.
	/// 未設定か false ならコールバックをそのまま呼ぶ.
	/// </summary>
	public static Func<HttpMsgPackRequest, Action<HttpMsgPackRequest>, bool> ErrorFunction = null;

	/// <summary>
	/// 通信中表示を出している通信の数.
	/// </summary>
	private int m_ConnectionCount = 0;

	/// <summary>
	/// 通信中表示（NetworkSetting.connectionView から作る）.
	/// </summary>
	private GameObject m_ConnectionView = null;

	//----------------------------------------------------------------
	/// <summary>
	/// 通信で送るユーザーID.
	/// </summary>
	public static uint UserId			{ get { return s_UserId; } set { s_UserId = value; } }
	/// <summary>
	/// 通信で送る認証トークン.
	/// </summary>
	public static string AuthToken		{ get { return s_AuthToken; } set { s_AuthToken = value; } }

	//----------------------------------------------------------------
	/// <summary>
	/// 定義の通信を送る.
	/// </summary>
	/// <param name="request">HttpRequestDefine の項目.</param>
	/// <param name="requestData">リクエストデータ（null なら本文は nil）.</param>
	/// <param name="callback">終わったら成否にかかわらず呼ぶ.</param>
	public static Coroutine Request(HttpRequest request, RequestData_Base requestData, Action<HttpMsgPackRequest> callback)
	{
		return Request(request.Action, requestData, callback, request.IsRetry, request.IsConnectionView);
	}

	/// <summary>
	/// 通信を送る（エラーダイアログの再試行からも）.
	/// </summary>
	/// <param name="actionName">サーバのベースURLからの相対パス.</param>
	/// <param name="requestParams">リクエストデータ.</param>
	/// <param name="requestFunction">終わったら呼ぶ.</param>
	/// <param name="requestRetry">失敗時にエラーダイアログから再試行できるか.</param>
	/// <param name="isConnectionView">通信中表示を出すか.</param>
	public static Coroutine Request(string actionName, object requestParams, Action<HttpMsgPackRequest> requestFunction, bool requestRetry, bool isConnectionView)
	{
		HttpRequestManager manager = GetManager();
		HttpMsgPackRequest request = new HttpMsgPackRequest(actionName, requestParams, requestRetry);
		request.Send(s_UserId, s_AuthToken);
		// Send runs before the coroutine starts, so the transfer is already in flight when the
		// coroutine first resumes.
		return manager.StartCoroutine(manager.yieldRequest(request, requestFunction, isConnectionView));
	}

	/// <summary>
	/// 通信を全て終了させる（コールバックは呼ばない）.
	/// </summary>
	public static void ResetRequest()
	{
		if (instance == null)
		{
			return;
		}
		// Stops only the waiting coroutines; transfers already started are not cancelled, and
		// their results are dropped.
		instance.StopAllCoroutines();
		instance.m_ConnectionCount = 0;
		instance.SetConnectionView(false);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// シーンをまたいで残る管理オブジェクト.
	/// </summary>
	private static HttpRequestManager GetManager()
	{
		// Relies on the base class setting instance when the component is added.
		if (instance == null)
		{
			GameObject obj = new GameObject("HttpRequestManager");
			DontDestroyOnLoad(obj);
			obj.AddComponent<HttpRequestManager>();
		}
		return instance;
	}

	private IEnumerator yieldRequest(HttpMsgPackRequest request, Action<HttpMsgPackRequest> callback, bool isConnectionView)
	{
		if (isConnectionView)
		{
			// Two indicator requests raise the count to 2; when the first ends it drops to 1 and
			// the indicator stays on.
			m_ConnectionCount++;
			SetConnectionView(true);
		}

		// 少なくとも1フレーム待ち、コールバックは必ず次のフレーム以降
		do
		{
			yield return null;
		}
		while (!request.IsDone);

		// Receive is still needed after IsDone, because IsDone only reports completion and does
		// not set ResponseCode.
		request.Receive();

		if (isConnectionView)
		{
			m_ConnectionCount--;
			SetConnectionView(m_ConnectionCount > 0);
		}

		// Successful requests always reach the callback; failures reach it only when ErrorFunction
		// is unset or returns false.
		if (!request.isSuccess && ErrorFunction != null && ErrorFunction(request, callback))
		{
			yield break;
		}

		if (callback != null)
		{
			callback(request);
		}
	}

	private void SetConnectionView(bool active)
	{
		// The indicator is created lazily, only when turning it on with a prefab configured;
		// turning it off before it exists does nothing.
		if (m_ConnectionView == null)
		{
			GameObject prefab = (NetworkSetting.Instance == null) ? null : NetworkSetting.Instance.connectionView;
			if (!active || prefab == null)
			{
				return;
			}
			m_ConnectionView = CMNUtil.InstantiatePrefub(prefab, "ConnectionView", this.transform);
		}
		m_ConnectionView.SetActive(active);
	}
}
