using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Notice Manager
/// </summary>
public class NoticeManager: MonoBehaviour
{
	#region ***** Define *****

	/// <summary>타임아웃 시간.</summary>
	public const float RegisterTimeout = 5.0f;

	/// <summary>GCM 푸시 발송 Data.</summary>
	public class PushData
	{
		/// <summary>SenderId로 발급 받은 단말 레지스터 아이디.</summary>
		public string[] registration_ids;

		/// <summary>세부정보 데이터.</summary>
		public Details data;

		public class Details
		{
			/// <summary>알림 제목.</summary>
			public string title;

			/// <summary>알림 본문.</summary>
			public string text;

			/// <summary>상단 알람창 내용 전체 출력.</summary>
			public string ticker;

			/// <summary>
			/// 발송대상 앱 패키지 Id
			/// - Android는 적용하지 않은 경우에만 대상 기기의 모든 앱으로 발송된다.
			/// </summary>
			public string bundleid;
		}
	}

	#endregion

	#region ***** Properties *****

	/// <summary>서비스 단말 아이디.</summary>
	public static string RegisterId
	{
		get
		{
			return me.registerId;
		}
	}

	/// <summary>단말 인증 여부.</summary>
	public static bool IsRegister
	{
		get
		{
			// 서버에서 발급된 단말 아이디가 없다면 인증 전.
			return RegisterId != null;
		}
	}

	#endregion

	#region ***** Private Variables *****

	private string registerId = null;
	private Action<string> onRegisterDevice = null;
	private int localId = 0;
	private Dictionary<int, object> localData = new Dictionary<int, object>();
	private bool isRegistering = false;

	#endregion

	#region ***** Mono Behaviour Methods *****

	/// <summary>
	/// 초기화.
	/// </summary>
	private static NoticeManager me = null;

	private void Awake()
	{
		me = this;

		Clear();
	}

	private void OnApplicationPause(bool pause)
	{
		if(pause == false)
		{
			Clear();
		}
	}

	#endregion

	#region ***** Public Methods *****

	/// <summary>
	/// Local로컬 푸시 메시지 주기.
	/// </summary>
	/// <param name="title">메시지 제목.</param>
	/// <param name="text">메시지 텍스트.</param>
	/// <param name="ticker">상단 알람창 내용.</param>
	/// <param name="seconds">메시지를 보낼 시간(초).</param>
	public static int SendLocal(string title, string text, string ticker, float seconds)
	{
		int id = me.localId;
		me.localId = (me.localId + 1) % 100;

		Cancel(id);

		object value = null;

#if (UNITY_ANDROID && !UNITY_EDITOR)
        using (AndroidJavaClass accessor = new AndroidJavaClass("dw.android.plugin.NotificationRegister"))
        {
            accessor.CallStatic("ScheduleLocalNotification", id, title, text, ticker, seconds);
        }
#endif

        me.localData.Add(id, value);
		return id;
	}

	/// <summary>
	/// 예약전송 중인 알림을 취소한다.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void Cancel(int id)
	{
		if(me.localData.ContainsKey(id) == false)
		{
			return;
		}

#if (UNITY_ANDROID && !UNITY_EDITOR)
        using (AndroidJavaClass accessor = new AndroidJavaClass("dw.android.plugin.NotificationRegister"))
        {
            accessor.CallStatic("CancelNotification", id);
        }
#endif

		me.localData.Remove(id);
	}

	/// <summary>
	/// 예약전송 중인 로컬 알림을 모두 취소합니다.
	/// </summary>
	public static void Clear()
	{
#if (UNITY_ANDROID && !UNITY_EDITOR)
        {
            using (AndroidJavaClass accessor = new AndroidJavaClass("dw.android.plugin.NotificationRegister"))
            {
                foreach (int id in me.localData.Keys)
                {
                    accessor.CallStatic("CancelNotification", id);
                }

                accessor.CallStatic("ClearAllNotifications");
            }
        }
#endif

		me.localData.Clear();
	}

	/// <summary>
	/// 단말을 등록 합니다.
	/// </summary>
	/// <param name="senderId">SenderId.</param>
	/// <param name="callback">Callback.</param>
	/// <returns></returns>
	public static YieldInstruction RegisterDevice(string senderId, Action<string> callback)
	{
		if(IsRegister)
		{
			return null;
		}

		me.onRegisterDevice = callback;
		return me.StartCoroutine(me.CoroutineRegisterDevice(senderId));
	}

	#endregion

	#region ***** Private Methods *****

	/// <summary>
	/// Register 비동기
	/// </summary>
	/// <param name="senderId">Sender identifier.</param>
	IEnumerator CoroutineRegisterDevice(string senderId)
	{
		// 단말 등록 요청.
		me.isRegistering = true;

#if (UNITY_ANDROID && !UNITY_EDITOR)
        using (AndroidJavaClass gcm = new AndroidJavaClass("dw.android.plugin.NotificationRegister"))
        {
            gcm.CallStatic("Initialize", senderId, me.gameObject.name);
            gcm.CallStatic("RegisterDevice");
        }
#endif

		// Timeout.
		var requestTimeout = false;
		var requestTime = Time.realtimeSinceStartup;

		while(me.isRegistering == true)
		{
			// 타임아웃.
			if(Time.realtimeSinceStartup - requestTime >= RegisterTimeout)
			{
				requestTimeout = true;
				break;
			}

			// 대기.
			yield return 0;
		}

		if(requestTimeout == true)
		{
			CMNDebug.LogWarning("PushNotification deviceToken not found.");
			OnRegisterDevice(null);
		}
	}

	/// <summary>
	/// Register 콜백
	/// </summary>
	/// <param name="registerId">Register id.</param>
	private void OnRegisterDevice(string registerId)
	{
		// 이미 처리 했다면 패스.
		if(me.isRegistering == false)
		{
			return;
		}

		// 리슨 ID가 없거나 Empty라면 비정상으로 판단한다.
		if(string.IsNullOrEmpty(registerId) == true)
		{
			this.registerId = null;

			if(PlayerPrefs.HasKey("NoticeRegisterId") == true)
			{
				PlayerPrefs.DeleteKey("NoticeRegisterId");
			}
		}
		else
		{
			this.registerId = registerId;

			PlayerPrefs.SetString("NoticeRegisterId", this.registerId);
			PlayerPrefs.Save();
		}

		me.isRegistering = false;

		if(onRegisterDevice != null)
		{
			onRegisterDevice(this.registerId);
		}
	}

	#endregion
}
