using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 秒単位のカウントダウン. 実時間 (Time.realtimeSinceStartup) で数えるので、
/// 非表示で Update が止まっていた間も残り時間は減る.
/// 残りが変わるたびに m_CountEvent、0 になったら m_EndEvent と
/// "OnCountDounEnd" メッセージ (同じオブジェクトへ) を送って止まる.
/// </summary>
public class CountDownTimer : MonoBehaviour
{
	/// <summary>
	/// 終了時に同じオブジェクトへ送るメッセージ名.
	/// </summary>
	public const string END_MESSAGE = "OnCountDounEnd";

	/// <summary>
	/// GetCountString() の既定の書式.
	/// </summary>
	public const string DEFAULT_FORMAT = "hh:mm:ss";

	/// <summary>
	/// 残り秒数が変わったとき.
	/// </summary>
	public Action m_CountEvent;

	/// <summary>
	/// 残りが 0 になったとき.
	/// </summary>
	public Action m_EndEvent;

	// 設定した秒数
	private int m_Count = 0;
	// 設定した時刻 (実時間)
	private float m_StartTime = 0.0f;
	// カウント中か
	private bool m_Active = false;
	// 最後に m_CountEvent で知らせた残り秒数
	private int m_NotifiedCount = -1;
	// GetCountString() の書式
	private string m_Format = DEFAULT_FORMAT;

	/// <summary>
	/// カウント中か.
	/// </summary>
	public bool IsCounting
	{
		get { return m_Active; }
	}

	/// <summary>
	/// カウントを止めて 0 に戻す.
	/// </summary>
	public void Reset()
	{
		m_Active = false;
		m_Count = 0;
		m_StartTime = 0.0f;
		m_NotifiedCount = -1;
		m_Format = DEFAULT_FORMAT;
	}

	/// <summary>
	/// 今から count 秒のカウントダウンを始める.
	/// </summary>
	public void SetCount(int count)
	{
		SetCount(count, string.Empty);
	}

	/// <summary>
	/// 今から count 秒のカウントダウンを始める. format は GetCountString() の書式 (空なら既定).
	/// </summary>
	public void SetCount(int count, string format)
	{
		m_Count = count;
		m_StartTime = Time.realtimeSinceStartup;
		m_Active = true;
		m_NotifiedCount = -1;
		m_Format = string.IsNullOrEmpty(format) ? DEFAULT_FORMAT : format;
	}

	/// <summary>
	/// 残り秒数 (0 以上). 止まっていれば 0.
	/// </summary>
	public int GetCount()
	{
		if (!m_Active)
		{
			return 0;
		}
		int elapsed = (int)(Time.realtimeSinceStartup - m_StartTime);
		return System.Math.Max(0, m_Count - elapsed);
	}

	/// <summary>
	/// 残り時間を SetCount で指定した書式 (既定 "hh:mm:ss") で返す.
	/// </summary>
	public string GetCountString()
	{
		return GetCountString(m_Format);
	}

	/// <summary>
	/// 残り時間を書式で返す. "hh" (時), "mm" (分), "ss" (秒) を置き換える.
	/// 上の単位がない書式では、その分を下の単位にまとめる ("mm:ss" で 1 時間 5 分は "65:00").
	/// </summary>
	public string GetCountString(string format)
	{
		if (string.IsNullOrEmpty(format))
		{
			format = DEFAULT_FORMAT;
		}
		int count = GetCount();
		bool hasHour = format.IndexOf("hh", StringComparison.OrdinalIgnoreCase) >= 0;
		bool hasMinute = format.IndexOf("mm", StringComparison.Ordinal) >= 0;
		int hour = hasHour ? count / 3600 : 0;
		int rest = count - hour * 3600;
		int minute = hasMinute ? rest / 60 : 0;
		int second = rest - minute * 60;

		StringBuilder sb = new StringBuilder(format);
		sb.Replace("hh", hour.ToString("00"));
		sb.Replace("HH", hour.ToString("00"));
		sb.Replace("mm", minute.ToString("00"));
		sb.Replace("ss", second.ToString("00"));
		return sb.ToString();
	}

	void Update()
	{
		if (!m_Active)
		{
			return;
		}
		int count = GetCount();
		if (count != m_NotifiedCount)
		{
			m_NotifiedCount = count;
			if (m_CountEvent != null)
			{
				m_CountEvent();
			}
		}
		// ハンドラから Reset や SetCount し直されていることがある.
		if (!m_Active || GetCount() > 0)
		{
			return;
		}
		// 先に止めておき、終了処理の中で次のカウントを始められるようにする.
		m_Active = false;
		if (m_EndEvent != null)
		{
			m_EndEvent();
		}
		gameObject.SendMessage(END_MESSAGE, SendMessageOptions.DontRequireReceiver);
	}
}
