using UnityEngine;

/// <summary>
/// Native 연동, 표준 메소드를 제공합니다.
/// </summary>
public class NativeAccessor
{
#if UNITY_ANDROID && !UNITY_EDITOR
	private static AndroidJavaClass accessor = null;

	private static void Initialize()
	{
		if(accessor == null)
		{
			// 네이티브 어댑터 생성
			accessor = new AndroidJavaClass("dw.android.plugin.NativeAccessor");
		}
	}
#endif

	/// <summary>
	/// 앱이 설치 유무를 반환합니다.
	/// </summary>
	/// <param name="schemeName">앱 스키마명</param>
	/// <returns>설치된 경우 true를 반환, 그렇지 않은 경우 false.</returns>
	public static bool IsInstalled(string schemeName)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if(!string.IsNullOrEmpty(schemeName))
		{
			Initialize();
			return accessor.CallStatic<bool>("IsInstalled", schemeName);
		}
#endif
		return false;
	}

	/// <summary>
	/// Bundle ID 로 애플리케이션을 실행합니다.
	/// </summary>
	/// <param name="schemeName">Bundle ID</param>
	/// <returns>Bundle ID에 해당하는 앱이 설치되어있지 않은 경우 false를 반환.</returns>
	public static bool LaunchApplication(string schemeName)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if(!string.IsNullOrEmpty(schemeName))
		{
			Initialize();
			return accessor.CallStatic<bool>("LaunchApplication", schemeName);
		}
#endif
		return false;
	}

	/// <summary>
	/// 지정한 패키지 명의 마켓으로 이동합니다.
	/// </summary>
	/// <param name="schemeName">패키지 명</param>
	public static void OpenStore(string schemeName)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if(!string.IsNullOrEmpty(schemeName))
		{
			Initialize();
			accessor.CallStatic("OpenGooglePlay", schemeName);
		}
#endif
	}

	/// <summary>
	/// Bundle ID을 반환합니다.
	/// </summary>
	public static string GetBundleId()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		return accessor.CallStatic<string>("GetPackageName");
#else
		return string.Empty;
#endif
	}

	/// <summary>
	/// Bundle 버전을 반환합니다.
	/// </summary>
	/// <returns>Bundle 버전을 반환.(3.1.4 형태)</returns>
	public static string GetBundleVersion()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		return accessor.CallStatic<string>("GetVersionName");
#else
		return string.Empty;
#endif
	}

	/// <summary>
	/// App의 Scheme을 반환합니다.
	/// </summary>
	public static string GetScheme()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		return accessor.CallStatic<string>("GetPackageName");
#else
		return string.Empty;
#endif
	}

	/// <summary>
	/// 저장소 마운트 상태를 반환합니다.
	/// </summary>
	/// <returns>외장 저장소가 마운트된 상태라면 true, 그 외의 경우 false을 반환.</returns>
	public static bool IsExternalStorage()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		return accessor.CallStatic<bool>("IsExternalStorage");
#else
		return false;
#endif
    }
    
    /// <summary>
    /// 내부 저장소 전체 용량을 반환합니다.
    /// </summary>
    /// <returns>용량</returns>
    public static long GetInternalStorageTotalSize()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        Initialize();
        return accessor.CallStatic<long>("GetInternalStorageTotalSize");
#else
        return 0;
#endif
    }

    /// <summary>
    /// 외장 저장소 전체 용량을 반환합니다.
    /// </summary>
    /// <returns>용량</returns>
    public static long GetExternalStorageTotalSize()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        Initialize();
        return accessor.CallStatic<long>("GetExternalStorageTotalSize");
#else
        return 0;
#endif
    }

    /// <summary>
    /// 내부 저장소의 여유 공간을 반환합니다.
    /// </summary>
    /// <returns>용량</returns>
    public static long GetInternalStorageFreeSize()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        Initialize();
        return accessor.CallStatic<long>("GetInternalStorageFreeSize");
#else
        return 0;
#endif
    }

    /// <summary>
    /// 외장 저장소의 여유 공간을 반환합니다.
    /// </summary>
    /// <returns>용량</returns>
    public static long GetExternalStorageFreeSize()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        Initialize();
        return accessor.CallStatic<long>("GetExternalStorageFreeSize");
#else
        return 0;
#endif
    }

    /// <summary>
    /// 내장 스토리지 경로
    /// </summary>
    /// <returns>경로</returns>
    public static string GetInternalStoragePath()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        Initialize();
        return accessor.CallStatic<string>("GetInternalStoragePath");
#else
        return "";
#endif
    }


    /// <summary>
    /// 외부 스토리지 경로
    /// </summary>
    /// <returns>경로</returns>
    public static string GetExternalStoragePath()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        Initialize();
        return accessor.CallStatic<string>("GetExternalStoragePath");
#else
        return "";
#endif
    }

	/// <summary>
	/// 핸드폰 바이브레이션.
	/// </summary>
	/// <param name="duration">진동 시간 0.5f</param>
	public static void PlayVibrate(float duration = 0.5f)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		accessor.CallStatic("StartVibrate", duration);
#endif
	}

	/// <summary>
	/// 핸드폰 바이브레이션 중지.
	/// </summary>
	public static void StopVibrate()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		accessor.CallStatic("StopVibrate");
#endif
	}

	/// <summary>
	/// 클립보드 읽기 쓰기.
	/// </summary>
	public static string Clipboard
	{
		get
		{
#if UNITY_ANDROID && !UNITY_EDITOR
			Initialize();
			return accessor.CallStatic<string>("GetClipboard");
#else
			return string.Empty;
#endif
		}

		set
		{
#if UNITY_ANDROID && !UNITY_EDITOR
			Initialize();
			accessor.CallStatic("SetClipboard", value);
#endif
		}
	}

	/// <summary>
	/// 원격 알림 등록.
	/// </summary>
	public static void RegisterForRemoteNotifications()
	{
	}

	/// <summary>
	/// 시스템 로그를 반환합니다.
	/// </summary>
	/// <returns>전체 로그</returns>
	public static string GetSystemLog()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		return accessor.CallStatic<string>("GetLogCat");
#else
		return null;
#endif
	}

	/// <summary>
	/// 네이티브 다이얼로그 열기.(팝업)
	/// </summary>
	/// <param name="targetObjectName">타겟 오브젝트 이름.</param>
	/// <param name="positiveFunctionName">긍정 버튼 액션함수.</param>
	/// <param name="negativeFunctionName">부정 버튼 액션함수.</param>
	/// <param name="title">타이틀.</param>
	/// <param name="message">본문.</param>
	/// <param name="positiveButtonName">긍정 버튼 이름.</param>
	/// <param name="negativeButtonName">부정 버튼 이름.</param>
	public static bool OpenSystemDialog(string targetObjectName, string positiveFunctionName, string negativeFunctionName, string title, string message, string positiveButtonName, string negativeButtonName)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		Initialize();
		accessor.CallStatic("OpenDialog", targetObjectName, positiveFunctionName, negativeFunctionName, title, message, positiveButtonName, negativeButtonName);
		return true;
#else
		return false;
#endif
	}
}
