/*
 * Fills the in-battle pause window from the battle-init response and the shared BattleData state,
 * and handles its retire and settings buttons. SetData writes the stage name, the win and lose
 * conditions and the optional mission text. OnClickRetireButton builds one yes/no dialog on first
 * use and reuses it after that. The dialog's answer goes to OnClickButton, which ends the battle
 * as a retire on Yes. Close shuts that dialog first.
 */
using DrariLia;
using MasterData;
using UnityEngine;
using LantaTec;

/// <summary>
/// 戦闘中のポーズメニュー制御クラス
/// </summary>
public class BattlePauseMenuWindow : WindowBase
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("ステージ名ラベル")]
	private UILabel	m_LabelStageName	= null;

	[SerializeField, DisplayName("勝利条件ラベル")]
	private UILabel	m_LabelWinCondition	= null;

	[SerializeField, DisplayName("敗北条件ラベル1")]
	private UILabel	m_LabelLoseCondition1	= null;

	[SerializeField, DisplayName("敗北条件ラベル2(制限ターン)")]
	private UILabel	m_LabelLoseCondition2	= null;

	[SerializeField, DisplayName("特殊条件ラベル")]
	private UILabel	m_LabelMission		= null;

	[SerializeField, DisplayName("特殊条件表示切り替えオブジェクト")]
	private GameObject	m_ObjMission	= null;

	[SerializeField, DisplayName("リタイアボタン")]
	private UIButton	m_ButtonRetire	= null;

	//=============================================================
	// インスタンス変数
	//=============================================================

	private AppDialog	m_Dialog	= null;

	//=============================================================
	// 公開関数
	//=============================================================

	/// <summary>
	/// HTML応答データから画面情報をセット
	/// </summary>
	/// <param name="data">HTML応答データ</param>
	public void SetData(ResponseData_BattleInit data)
	{
		m_LabelStageName.SafeText(data.stage_name);
		// Win and lose texts are looked up from the current rule cast to int, not from the
		// response data.
		m_LabelWinCondition.SafeText(AppUtil.GetWinRequirement((int)BattleData.currentRule));
		m_LabelLoseCondition1.SafeText(AppUtil.GetLoseRequirement((int)BattleData.currentRule));
		if (null != m_LabelLoseCondition2)
		{
			// The limit-turn line is shown only when a turn limit exists (limitTurn above zero)
			// and the battle is not multiplayer. Its text is still written below even while it is
			// hidden.
			m_LabelLoseCondition2.gameObject.SetActive(0 < BattleData.limitTurn && !BattleData.multiPlay);
			// A lose condition is built locally with type 1 and the limit turn as its value, so
			// the wording comes from AppUtil.GetAddLoseRequirement.
			LantaTec.AddLoseCondition cond = new LantaTec.AddLoseCondition();
			cond.condition_type = 1;
			cond.condition_value = BattleData.limitTurn;
			m_LabelLoseCondition2.SafeText(AppUtil.GetAddLoseRequirement(cond));
		}

		// With no mission data the mission block is hidden and its label is left as is.
		if (null != data.mission_data)
		{
			m_ObjMission.SafeActive(true);
			m_LabelMission.SafeText(data.mission_data.condition_text);
		}
		else
		{
			m_ObjMission.SafeActive(false);
		}

		if (null != m_ButtonRetire)
		{
			// Retiring is disabled during tutorials.
			m_ButtonRetire.isEnabled = !data.is_tutorial;
		}
	}

	//=============================================================
	// WindowBase 実装
	//=============================================================

	public override void Close(bool deleteEnable = false)
	{
		// An open retire dialog is closed first so it does not stay on screen after the pause
		// window closes.
		if( null != m_Dialog && m_Dialog.IsOpen )
		{
			m_Dialog.Close( false );
		}
		base.Close (deleteEnable);
	}

	//=============================================================
	// コールバック用関数
	//=============================================================

	/// <summary>
	/// リタイアボタンが押された時の処理
	/// </summary>
	public void OnClickRetireButton()
	{
		// The dialog is created once and reused on later presses. It is parented under the front
		// camera's Panel child when a camera exists, or has no parent otherwise.
		if (null == m_Dialog)
		{
			var camera = SceneBase.Instance.FrontCamera();
			m_Dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eYesNo,
				"DialogWindowYesNo",
				camera != null ? camera.transform.Find( "Panel" ) : null
			);
		}

		var textId = BattleData.currentRoom == Battle.RoomType.Quest_Single ?
						50501 : 50500;
		m_Dialog.SetData(string.Empty, TextData.GetText( "Battle", textId ), null );
		// The handler is reassigned on every open because OnClickButton clears it after each
		// answer.
		m_Dialog.ButtonFunction = OnClickButton;
		m_Dialog.Open();

	}

	/// <summary>
	/// 設定ボタンが押された時の処理
	/// </summary>
	public void OnClickSetupButton()
	{
		BattleManager.Instance.OpenOptionMenu();
	}

	private void OnClickButton( int result )
	{
		// Clearing the handler first means each opening of the dialog is acted on at most once.
		m_Dialog.ButtonFunction = null;

		if( result == (int)AppDialog.EDialogResult.eYes )
		{
			// Yes reports a Retire result to the BattleScene; any other result does nothing
			// further here.
			var battleCont = SceneBase.Instance as BattleScene;
			battleCont.NotifyBattleFinish(Battle.ResultType.Retire);
		}
	}
}
