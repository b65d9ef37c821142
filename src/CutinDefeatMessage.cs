/*
 * Shows a destroyed tank's last line. Left and right character icons are registered through
 * NotifyCreateCharaIcon as their linked prefabs are created. SetData then shows only the icon for
 * the tank's side, passes it the tank and voice data, and writes the voice line into the message
 * label, or clears it to empty when there is no voice. Icons that were never registered are
 * skipped.
 */
using DrariLia;
using UnityEngine;
using MasterData;
using Battle;

/// <summary>
/// 戦車消滅時の最後のセリフカットイン表示クラス
/// </summary>
public class CutinDefeatMessage : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("セリフラベル")]
	private UILabel	m_LabelMessage		= null;

	[SerializeField, DisplayName("アニメーションインスタンス")]
	private UnityEngine.Animation	m_Animation	= null;

	//=============================================================
	// インスタンス変数
	//=============================================================

	private BattleCharaIcon	m_CharaIconLeft		= null;
	private BattleCharaIcon	m_CharaIconRight	= null;

	//=============================================================
	// プロパティ
	//=============================================================

	//---------------------------------------------------------
	// アニメーションインスタンス
	//---------------------------------------------------------
	public UnityEngine.Animation	animation
	{
		get { return m_Animation; }
	}

	//=============================================================
	// 公開関数
	//=============================================================

	/// <summary>
	/// キャラアイコン生成通知
	/// </summary>
	/// <param name="param">通知パラメータ</param>
	public void NotifyCreateCharaIcon(LinkPrefab.SendParam param)
	{
		// The number identifies the slot: 1 is the left icon and 2 the right; any other number is
		// logged and ignored.
		switch(param.number)
		{
			case 1:
				// The icon is found in the linked object's children; if SetData runs before this
				// registration, no icon is shown on that side.
				m_CharaIconLeft = param.gmo.GetComponentInChildren<BattleCharaIcon>();
				break;
			case 2:
				m_CharaIconRight= param.gmo.GetComponentInChildren<BattleCharaIcon>();
				break;
			default:
				CMNDebug.LogWarning("unknown number=" + param.number);
				break;
		}
	}

	/// <summary>
	/// 戦車データをセット
	/// </summary>
	/// <param name="panzer">戦車データ</param>
	/// <param name="voice">音声データ</param>
	public void SetData(BattlePanzer panzer, BattleVoiceData voice)
	{
		// リーダーのセリフを表示する
		if( Group.Left == panzer.group )
		{
			if( null != m_CharaIconLeft )
			{
				m_CharaIconLeft.gameObject.SetActive(true);
				m_CharaIconLeft.SetParentPanzer(panzer, voice);
			}
			if( null != m_CharaIconRight )
			{
				m_CharaIconRight.gameObject.SetActive(false);
			}
		}
		else
		{
			// Every group other than Left lands here and uses the right icon.
			if( null != m_CharaIconLeft )
			{
				m_CharaIconLeft.gameObject.SetActive(false);
			}
			if( null != m_CharaIconRight )
			{
				m_CharaIconRight.gameObject.SetActive(true);
				m_CharaIconRight.SetParentPanzer(panzer, voice);
			}
		}

		// 音声データのセリフを表示する
		m_LabelMessage.SafeText(null != voice ? voice.word : string.Empty);
	}
}
