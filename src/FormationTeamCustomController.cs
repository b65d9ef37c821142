/*
 * Edits the teams of one platoon on a copy. SetData makes or keeps m_PlatoonTempData, and the
 * list, recommend and lock toggles change that copy. The panzer and character screens opened from
 * here also edit the copy, then return through SetData again. The edit flag in the shared control
 * parameters survives those round trips and enables the decide button. Deciding hands the copy
 * over as m_PlatoonData; going back discards it, asking first when there are edits.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// チーム編成: 小隊の各チームの戦車と搭乗キャラを編集する.
/// 編集は小隊の一時データ (m_PlatoonTempData) に行い、決定で小隊編成 (m_PlatoonData) に戻す.
/// </summary>
public class FormationTeamCustomController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("決定ボタン")]
	private UIButton m_ButtonDecide;

	private FormationScene.FormationServerData m_ServerData;
	private FormationScene.FormationCtrlParam m_CtrlParam;

	private AppDialog m_Dialog;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ (m_PlatoonData: 編集する小隊, m_TeamNo: 最初に見せるチーム).</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		SettingMenu();
		// The header back button is routed to OnClickButtonBack, so unsaved edits can be confirmed
		// before leaving.
		FrontMenu.Instance.Header.ButtonBackFunction = OnClickButtonBack;

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		// 小隊編成から来た時は一時データを作り直す. 戦車・キャラ編成から戻った時は編集中のものを使う.
		if (m_CtrlParam.m_PlatoonData == null)
		{
			// The platoon is fetched by number only when no platoon object was handed in.
			m_CtrlParam.m_PlatoonData = m_ServerData.GetPlatoon(m_CtrlParam.m_PlatoonNo);
		}
		PlatoonData temp = m_CtrlParam.m_PlatoonTempData;
		// The copy is kept only when edits are pending for the same platoon number. Example:
		// returning from the panzer screen with the flag set and temp.No matching platoon 2 keeps
		// the edits. Opening platoon 3 instead copies platoon 3 and clears the flag.
		if (!m_CtrlParam.m_EditTeamFlag || temp == null || m_CtrlParam.m_PlatoonData == null || temp.No != m_CtrlParam.m_PlatoonData.No)
		{
			m_CtrlParam.m_PlatoonTempData = (m_CtrlParam.m_PlatoonData != null) ? CMNUtil.Copy(m_CtrlParam.m_PlatoonData) : null;
			m_CtrlParam.m_EditTeamFlag = false;
		}

		CreateList();

		if (m_ButtonDecide != null)
		{
			m_ButtonDecide.SetEnableAll(m_CtrlParam.m_EditTeamFlag);
		}

	}

	/// <summary>
	/// チームのリストを作る (チーム番号順).
	/// </summary>
	private void CreateList()
	{
		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		PlatoonData platoon = m_CtrlParam.m_PlatoonTempData;
		if (platoon == null || platoon.teamArray == null)
		{
			return;
		}

		TeamData[] teams = AppUtil.GetSortTeamArray(platoon);
		FormationTeamCustomListItem.Data[] array = new FormationTeamCustomListItem.Data[teams.Length];
		int index = 0;
		for (int i = 0; i < teams.Length; i++)
		{
			TeamData team = teams[i];
			array[i].no = team.No;
			array[i].data = team;
			array[i].text = CMNUtil.StrFormat(TextData.GetText("Formation", 60100), new string[] { platoon.No.ToString() });
			array[i].selected = (team.No == m_CtrlParam.m_TeamNo);
			// Each closure captures the team declared inside this loop body, so every item calls
			// back with its own team.
			array[i].onClickButtonPanzer = delegate() { OnClickButtonPanzer(team); };
			array[i].onClickButtonChara = delegate(SeatData seat, CharaData chara) { OnClickButtonChara(team, seat, chara); };
			array[i].onClickButtonAttackRange = delegate() { OnClickButtonAttackRange(team); };
			array[i].onToggleChangeLock = OnToggleChangeLock;
			array[i].onLongPressPanzer = OnLongPressPanzer;
			array[i].onLongPressChara = OnLongPressChara;
			// The scroll index is the position of m_TeamNo in the sorted array, or 0 when no team
			// matches.
			if (array[i].selected)
			{
				index = i;
			}
		}
		m_Adapter.Create(array);
		m_Adapter.Scroll(index);
	}

	/// <summary>
	/// 編集した印 (決定ボタンを有効にする).
	/// </summary>
	private void SetEdit()
	{
		m_CtrlParam.m_EditTeamFlag = true;
		if (m_ButtonDecide != null)
		{
			m_ButtonDecide.SetEnableAll(true);
		}
	}

	#region リストアイテム

	/// <summary>
	/// 戦車を押した: 戦車編成へ.
	/// </summary>
	private void OnClickButtonPanzer(TeamData team)
	{
		// Storing the team number lets the list select and scroll to this team on return.
		m_CtrlParam.m_TeamNo = team.No;
		m_CtrlParam.m_TeamData = team;

		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait((int)FormationScene.EMenu.ePanzerComposition, m_CtrlParam, true, true);
	}

	/// <summary>
	/// 席を押した: キャラ編成へ. 戦車の無いチームの席は選べない.
	/// </summary>
	private void OnClickButtonChara(TeamData team, SeatData seat, CharaData chara)
	{
		// A team without a panzer, or a missing seat, opens nothing. The seat's position_no is
		// cast directly to ESeatType.
		if (team.IsEmpty || seat == null)
		{
			return;
		}
		m_CtrlParam.m_TeamNo = team.No;
		m_CtrlParam.m_TeamData = team;
		m_CtrlParam.m_SeatData = seat;
		m_CtrlParam.m_SeatType = (ESeatType)seat.position_no;
		m_CtrlParam.m_CharaData = chara;

		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaComposition, m_CtrlParam, true, true);
	}

	/// <summary>
	/// 射程を押した.
	/// </summary>
	private void OnClickButtonAttackRange(TeamData team)
	{
		// Teams without a panzer show no attack range.
		if (team.IsEmpty)
		{
			return;
		}
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenAttackRange(team.panzer.data.AttackRange, team.panzer.data.ModelResource);
	}

	/// <summary>
	/// おすすめ編成の固定が変わった.
	/// </summary>
	private void OnToggleChangeLock()
	{
		SetEdit();
	}

	/// <summary>
	/// 戦車長押し: 戦車詳細 (閲覧).
	/// </summary>
	private void OnLongPressPanzer(PanzerData data)
	{
		if (data == null)
		{
			return;
		}
		m_CtrlParam.SetDetailPanzer(data, (int)PanzerDetailInfoController.EDispMode.eBrowse);
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait((int)FormationScene.EMenu.ePanzerDetail, m_CtrlParam, true, true);
	}

	/// <summary>
	/// キャラ長押し: キャラ詳細 (ボタン無し).
	/// </summary>
	private void OnLongPressChara(CharaData data)
	{
		if (data == null)
		{
			return;
		}
		m_CtrlParam.SetDetailChara(data, false, (int)CharaDetailInfoController.eButtonType.eNone);
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaDetail, m_CtrlParam, true, true);
	}

	#endregion

	#region ボタン

	/// <summary>
	/// おすすめ編成: 固定していない席を埋め直す.
	/// </summary>
	public void OnClickButtonRecommend()
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		PlatoonData platoon = m_CtrlParam.m_PlatoonTempData;
		PanzerData[] panzers = m_ServerData.GetPanzerArray();
		CharaData[] charas = m_ServerData.GetCharaArray();

		int error = 0;
		if (platoon == null || platoon.teamArray == null)
		{
			return;
		}
		for (int i = 0; i < platoon.teamArray.Length; i++)
		{
			if (platoon.teamArray[i] == null)
			{
				continue;
			}
			// 隊長チームの戦車不足だけは失敗. 他のチームは空のまま残す.
			int ret = scene.RecommendTeam(platoon, panzers, charas, ref platoon.teamArray[i], true);
			// A result of -2 always stops the loop, while -1 stops it only for the leader team.
			// Example: -1 on a non-leader team leaves that team as it is and moves on; -1 on the
			// leader stops the loop and reports the error.
			if (ret == -2 || (ret == -1 && platoon.teamArray[i].IsLeader))
			{
				error = ret;
				break;
			}
		}

		// Teams filled before a stop stay in the copy, so the list refreshes and counts as edited
		// even when an error dialog follows.
		m_Adapter.Refresh();
		SetEdit();
		SEPlayer.PlayOneShot("formation_change", 1.0f, 1.0f);

		if (error < 0)
		{
			scene.OpenRecommendErrorDialog(error);
		}
	}

	/// <summary>
	/// 決定: 編集した小隊を小隊編成に渡して戻る.
	/// </summary>
	public void OnClickButtonDecide()
	{
		// The edited copy becomes the platoon data and the team edit flag is cleared, so the next
		// SetData starts from a fresh copy. The platoon edit flag is set in the shared parameters.
		m_CtrlParam.m_PlatoonData = m_CtrlParam.m_PlatoonTempData;
		m_CtrlParam.m_PlatoonTempData = null;
		m_CtrlParam.m_EditTeamFlag = false;
		m_CtrlParam.m_EditPlatoonFlag = true;

		// The header back handler is cleared before returning, so it does not stay bound to this
		// screen.
		FrontMenu.Instance.Header.ButtonBackFunction = null;
		SceneBase.Instance.ChangeBackHistory(true);
	}

	/// <summary>
	/// 戻る: 編集中なら破棄してよいか確かめる.
	/// </summary>
	private void OnClickButtonBack()
	{
		if (!m_CtrlParam.m_EditTeamFlag)
		{
			Back();
			return;
		}

		// The confirm dialog is made once and reused. It is placed under the front camera's Panel
		// when a camera exists, and only Yes discards the edits.
		if (m_Dialog == null)
		{
			Camera camera = SceneBase.Instance.FrontCamera();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", camera != null ? camera.transform.Find("Panel") : null);
		}
		m_Dialog.SetData(TextData.GetText("Formation", 60310), TextData.GetText("Formation", 60311), null);
		m_Dialog.ButtonFunction = OnClickDialogButtonBack;
		m_Dialog.Open();
	}

	private void OnClickDialogButtonBack(int result)
	{
		if (result == (int)AppDialog.EButton.Yes)
		{
			Back();
		}
	}

	/// <summary>
	/// 編集を捨てて小隊編成へ戻る.
	/// </summary>
	private void Back()
	{
		m_CtrlParam.m_PlatoonTempData = null;
		m_CtrlParam.m_EditTeamFlag = false;

		FrontMenu.Instance.Header.ButtonBackFunction = null;
		SceneBase.Instance.ChangeBackHistory(true);
	}

	#endregion
}
