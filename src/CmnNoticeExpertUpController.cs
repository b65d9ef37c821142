/*
 * Shows a notice for characters whose expert level rose, one character at a time. The array
 * overload of SetData filters and deduplicates the input into m_CharaList, resets m_Index and
 * shows the first entry. Each OnClickButtonClose then shows the next entry, and after the last one
 * it runs m_FuncButton if set and closes. m_Index always points one past the entry on screen,
 * which is how the single-entry SetData picks the button label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CmnNoticeExpertUpController : WindowBase, IWindowController
{
	[DisplayName("生徒画像")]
	[SerializeField] private UITexture m_TexChara;

	[DisplayName("タイトル")]
	[SerializeField] private UILabel m_LabelTitle;

	[DisplayName("メッセージ")]
	[SerializeField] private UILabel m_LabelMessage;

	[DisplayName("メッセージ(下地)")]
	[SerializeField] private UILabel m_LabelMessageShadow;

	[DisplayName("錬度Lv")]
	[SerializeField] private UILabel m_LabelExpert;

	[DisplayName("錬度Lv(値)")]
	[SerializeField] private UILabel m_LabelExpertValue;

	[SerializeField][DisplayName("固定文言")] private UILabel m_LabelFixedText;

	[SerializeField][DisplayName("ボタン文言")] private UILabel m_LabelButton;



	// コールバック用関数
	Action m_FuncButton = null;

	//キャラリスト
	List<LantaTec.CharaData> m_CharaList = new List<LantaTec.CharaData>();
	//送信位置
	int m_Index = 0;
	// 生徒情報表示
	System.Action<LantaTec.CharaData> m_CharaShowFunc = null;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}


	public void SetData(LantaTec.CharaData data)
	{
		// 生徒画像設定
		AppUtil.ChangeCharaTexture(m_TexChara, data.expert_resource, LantaTec.ECharaTextureType.eFull, data.expert_resource_type);

		// タイトル
		m_LabelTitle.SafeText(DrariLia.TextData.GetText("Common", 25008));

		// メッセージ
		string strMes = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 25009), data.expert_name);
		m_LabelMessage.SafeText(strMes);
		m_LabelMessageShadow.SafeText(strMes);

		// 錬度Lv
		m_LabelExpert.SafeText(DrariLia.TextData.GetText("Common", 25010));


		// 錬度Lv(値)
		string strValue = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 25011), data.expert_level.ToString(), data.expert_level_max.ToString());
		m_LabelExpertValue.SafeText(strValue);

		// 固定文言
		m_LabelFixedText.SafeText(DrariLia.TextData.GetText("Common", 25012));

		//ボタン文言
		if (m_Index >= m_CharaList.Count)
		{
			//最後は閉じる
			m_LabelButton.SafeText(DrariLia.TextData.GetText("System", 10105));
		}
		else
		{
			m_LabelButton.SafeText("次へ");
		}

		//生徒一覧の表示
		if(m_CharaShowFunc != null) m_CharaShowFunc(data);

	}

	public void SetData(LantaTec.CharaData[] array,System.Action<LantaTec.CharaData> _func)
	{
		m_CharaShowFunc = _func;

		int itemSize = array != null ? array.Length : 0;

		Dictionary<int, LantaTec.CharaData> characterDic = new Dictionary<int, LantaTec.CharaData>();

		m_CharaList.Clear();

		for (int i = 0; i < itemSize; i++)
		{
			//すでに登録済みの生徒はスルー
			if (array[i].expert_level > array[i].expert_level_before && array[i].expert_level > 1 && array[i].expert_level_before > 0 && !characterDic.ContainsKey(array[i].character_id))
			{
				characterDic.Add(array[i].character_id, array[i]);
				m_CharaList.Add((array[i]));

			}

		}

		characterDic.Clear();

		//送信位置をリセット
		m_Index = 0;

		// The post-increment leaves m_Index at 1 after the first entry is shown. An empty list
		// hides the window without opening it.
		LantaTec.CharaData data = m_CharaList.Count > 0 ? m_CharaList[m_Index++] : null;
		if (data != null)
		{
			SetData(data);
			Open();
		}
		else
		{
			Disable();
		}


	}
    /// <summary>
    /// ボタン関数
    /// </summary>

	public void OnClickButtonClose()
	{


		LantaTec.CharaData data = null;

		if (m_CharaList.Count > 0 && m_Index < m_CharaList.Count)
		{
			data = m_CharaList[m_Index++];
		}

		if (data != null)
		{
			SetData(data);
			return;
		}


		// This is reached only when no entries remain, so the callback runs once, just before the
		// window closes.
		if (m_FuncButton != null)
		{
			m_FuncButton();
		}

		Close();
	}
}
