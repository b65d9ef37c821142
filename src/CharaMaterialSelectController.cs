/*
 * Lets the player pick material students for the student in m_CtrlParam.m_CharaData, asks the
 * server to run a skill-up or an awakening, and then moves to the matching movie scene. SetData
 * refreshes that target from m_DictChara, clears the picks, and rebuilds the labels and the
 * candidate list. Each tap changes m_SelectList and calls UpdateInfo. UpdateInfo recomputes the
 * count, exp, cost and decide button, and in skill-up mode sends a preview request numbered by
 * m_PreviewNo, so only the newest reply reaches m_LabelAfter. A Yes in the confirm dialog sends
 * the locked request. Its reply updates the target, removes the used materials and changes scene.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// 育成素材の選択: スキル強化なら素材にする生徒を複数、覚醒なら同じキャラの生徒を一人選んで実行し、演出シーンへ移る.
/// 育成する生徒は制御パラメータの m_CharaData.
/// </summary>
public class CharaMaterialSelectController : FormationListControllerBase, IWindowController
{
	/// <summary>
	/// スキル強化で一度に使える素材の数.
	/// </summary>
	public const int SKILL_UP_MATERIAL_MAX = 10;

	/// <summary>
	/// 並び順の選択肢.
	/// </summary>
	private static readonly ESortTypeParam[] SORT_TYPES =
	{
		ESortTypeParam.eDateDown, ESortTypeParam.eDateUp,
		ESortTypeParam.eRankDown, ESortTypeParam.eRankUp,
		ESortTypeParam.eLevelDown, ESortTypeParam.eLevelUp,
		ESortTypeParam.eAttackDown, ESortTypeParam.eEvadeDown,
		ESortTypeParam.eHitDown, ESortTypeParam.eDefenseDown,
		ESortTypeParam.eLoadSpeedDown, ESortTypeParam.eUniqueIDUp,
	};

	[SerializeField, DisplayName("育成する生徒の画像")]
	private UITexture m_TexChara;

	[SerializeField, DisplayName("生徒名")]
	private UILabel m_LabelName;

	[SerializeField, DisplayName("スキル(覚醒)の現在値")]
	private UILabel m_LabelNow;

	[SerializeField, DisplayName("実行後の値")]
	private UILabel m_LabelAfter;

	[SerializeField, DisplayName("選択数")]
	private UILabel m_LabelSelectNum;

	[SerializeField, DisplayName("獲得経験値")]
	private UILabel m_LabelExp;

	[SerializeField, DisplayName("費用")]
	private UILabel m_LabelCost;

	[SerializeField, DisplayName("決定ボタン")]
	private UIButton m_ButtonDecide;

	/// <summary>
	/// Only eAwake is tested (through IsAwake); any other value behaves as skill-up.
	/// </summary>
	private CharaCatalogListItem.EDispMode m_Mode = CharaCatalogListItem.EDispMode.eSkillUp;

	/// <summary>
	/// 育成する生徒.
	/// </summary>
	private CharaData m_SrcChara;

	/// <summary>
	/// 選んだ素材 (選んだ順).
	/// </summary>
	private List<CharaData> m_SelectList = new List<CharaData>();

	/// <summary>
	/// スキル強化の結果予測の要求番号 (古い応答を捨てる).
	/// </summary>
	private int m_PreviewNo = 0;

	/// <summary>
	/// Passed by ref to AppDialog.OpenReused on every decide tap.
	/// </summary>
	private AppDialog m_DialogConfirm;
	private AppDialog m_DialogError;

	protected override ESortTypeParam[] SortTypes { get { return SORT_TYPES; } }
	/// <summary>
	/// Kept through RuntimeData in a slot separate from the one the catalog screen uses.
	/// </summary>
	protected override int SortType
	{
		get { return RuntimeData.CharaMaterialSortTypeParam; }
		set { RuntimeData.CharaMaterialSortTypeParam = value; }
	}

	protected override void SortList()
	{
		m_Adapter.Sort<CharaCatalogListItem.Data>(CharaCatalogListItem.CompareMaterial);
	}

	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ (m_CharaData が育成する生徒).</param>
	/// <param name="mode">eSkillUp: スキル強化 / eAwake: 覚醒.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam, CharaCatalogListItem.EDispMode mode)
	{
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;
		m_Mode = mode;

		m_MenuData.text = TextData.GetText("Chara", IsAwake ? 72000 : 71000);
		SettingMenu();

		// 育成する生徒は最新のデータで.
		m_SrcChara = m_CtrlParam.m_CharaData;
		// Swaps the passed student for the m_DictChara entry with the same card_id and writes it
		// back to m_CtrlParam. ResponseSkillUp then changes the object held in the dictionary. If
		// the card is missing, the passed object is used as it is.
		if (m_SrcChara != null && m_ServerData.m_DictChara.ContainsKey(m_SrcChara.card_id))
		{
			m_SrcChara = m_ServerData.m_DictChara[m_SrcChara.card_id];
			m_CtrlParam.m_CharaData = m_SrcChara;
		}

		// Picks never carry over. Raising m_PreviewNo makes any preview reply still in flight be
		// dropped.
		m_SelectList.Clear();
		m_PreviewNo++;

		// Order matters: platoon flags first, then the target labels, then the candidate list, and
		// last UpdateInfo, which needs m_SrcChara and the cleared selection.
		SetCharaAffiliationPlatoon();
		SetSourceInfo();
		CreateList();
		UpdateInfo();

		ShowSortType();
	}

	/// <summary>
	/// 覚醒か.
	/// </summary>
	private bool IsAwake
	{
		get { return m_Mode == CharaCatalogListItem.EDispMode.eAwake; }
	}

	/// <summary>
	/// 一度に選べる素材の数.
	/// </summary>
	private int MaterialMax
	{
		// Awakening takes exactly one material; skill-up takes up to SKILL_UP_MATERIAL_MAX (10).
		get { return IsAwake ? 1 : SKILL_UP_MATERIAL_MAX; }
	}

	/// <summary>
	/// 育成する生徒の表示.
	/// </summary>
	private void SetSourceInfo()
	{
		if (m_SrcChara == null)
		{
			return;
		}
		m_LabelName.SafeText(m_SrcChara.name);
		AppUtil.ChangeCharaTexture(m_TexChara, m_SrcChara, ECharaTextureType.eFIconL);
		if (IsAwake)
		{
			// Shows the current and maximum awake level, for example 2/5.
			m_LabelNow.SafeText(m_SrcChara.AwakeLevel + "/" + m_SrcChara.AwakeLevelMax);
		}
		else if (m_SrcChara.TeamSkill != null)
		{
			// The skill line is written only when TeamSkill is set; otherwise m_LabelNow keeps its
			// previous text.
			m_LabelNow.SafeText(m_SrcChara.TeamSkill.Name + " Lv" + m_SrcChara.team_skill_level + "/" + m_SrcChara.TeamSkill.max_level);
		}
	}

	/// <summary>
	/// 素材の候補のリストを作る. 覚醒では同じキャラのカードだけ.
	/// </summary>
	private void CreateList()
	{
		// Returns before clearing, so nothing changes when no adapter exists.
		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		List<CharaData> list = new List<CharaData>();
		// With no target, no candidates are collected and the empty message is shown.
		if (m_SrcChara != null)
		{
			foreach (CharaData chara in m_ServerData.m_DictChara.Values)
			{
				if (chara.card_id == m_SrcChara.card_id)
				{
					continue;
				}
				// Awakening keeps only cards of the target's character_id; skill-up accepts every
				// other card. Protected and platoon cards are not filtered here.
				if (IsAwake && chara.character_id != m_SrcChara.character_id)
				{
					continue;
				}
				list.Add(chara);
			}
		}

		// An empty list shows the mode's empty text and returns without calling Create.
		if (list.Count == 0)
		{
			m_ObjNothing.SafeActive(true);
			m_LabelNothing.SafeText(TextData.GetText("Chara", IsAwake ? 72010 : 71010));
			return;
		}
		m_ObjNothing.SafeActive(false);

		CharaCatalogListItem.Data[] array = new CharaCatalogListItem.Data[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i].mode = CharaCatalogListItem.EDispMode.eDestination;
			array[i].info = CharaCatalogListItem.EDispInfo.eInfo1;
			array[i].data = list[i];
			array[i].selected = false;
			array[i].selectNumber = 0;
			array[i].onClickFunction = OnClickButtonListItem;
			array[i].onItemShowFuction = OnItemShow;
		}
		m_Adapter.Create(array, CharaCatalogListItem.CompareMaterial);
	}

	/// <summary>
	/// 素材に選べるか: 上限まで選んだら選んでいないものは選べない (保護・編成中はアイテムが弾く).
	/// </summary>
	private CharaCatalogListItem.SettingData OnItemShow(int index, CharaData data)
	{
		// Enabled while fewer than MaterialMax are picked; the check does not look at data. For
		// example, with 10 skill-up picks every row reports disabled.
		bool enable = m_SelectList.Count < MaterialMax;
		return new CharaCatalogListItem.SettingData(enable, enable ? string.Empty : TextData.GetText("Common", 20014));
	}

	/// <summary>
	/// 素材を押した: 選んだら選択の番号、外したら -1 を返す.
	/// </summary>
	private int OnClickButtonListItem(int card_id, bool selected)
	{
		// An unknown card id returns 0 and changes nothing.
		CharaData data = m_ServerData.GetChara(card_id);
		if (data == null)
		{
			return 0;
		}

		int number = 0;
		if (selected)
		{
			// Adding needs free room, no duplicate, and a card that is neither protected nor in a
			// platoon. The returned number is the pick order, so a third pick returns 3. A refused
			// add returns 0.
			if (m_SelectList.Count < MaterialMax && !m_SelectList.Contains(data) && !data.IsProtect && !data.IsAffiliationPlatoon)
			{
				m_SelectList.Add(data);
				number = m_SelectList.Count;
			}
		}
		else if (m_SelectList.Remove(data))
		{
			// Returns -1 only when the card really was in the list.
			number = -1;
		}

		// When nothing changed (0), the labels, the preview request and the list refresh are all
		// skipped.
		if (number != 0)
		{
			UpdateInfo();
			// 上限に達した・外れたで選べるものが変わる.
			m_Adapter.Refresh();
		}
		return number;
	}

	/// <summary>
	/// 獲得経験値 (はめ合わせ: 同じキャラの素材は倍率がかかる).
	/// </summary>
	private int GetSkillExp()
	{
		// Adds ProvideSkillExp for each pick, times SkillExpSameCharaRatio when the pick shares
		// the target's character_id, else times 1. For example, with a ratio of 1.5, picks worth
		// 100 (same character) and 40 give 150 + 40 = 190.
		float exp = 0f;
		foreach (CharaData data in m_SelectList)
		{
			float ratio = (m_SrcChara != null && data.character_id == m_SrcChara.character_id) ? m_ServerData.SkillExpSameCharaRatio : 1f;
			exp += data.ProvideSkillExp * ratio;
		}
		// Truncates once, on the total, toward zero.
		return (int)exp;
	}

	/// <summary>
	/// スキル強化の費用 (素材一人ごとに育成する生徒の強化費用).
	/// </summary>
	private int GetCost()
	{
		if (IsAwake || m_SrcChara == null)
		{
			return 0;
		}
		// Each pick costs the target's SkillPowerUpCost. For example, 500 with 3 picks gives 1500.
		return m_SrcChara.SkillPowerUpCost * m_SelectList.Count;
	}

	/// <summary>
	/// 選択数・経験値・費用・予測と決定ボタン.
	/// </summary>
	private void UpdateInfo()
	{
		// For example, 3/10 in skill-up or 0/1 in awakening.
		m_LabelSelectNum.SafeText(m_SelectList.Count + "/" + MaterialMax);
		m_LabelExp.SafeText(IsAwake ? string.Empty : GetSkillExp().ToString());
		m_LabelCost.SafeText(IsAwake ? string.Empty : GetCost().ToString());

		// The base rule is a target plus at least one pick. The checks below rely on && so that a
		// null m_SrcChara is never read.
		bool enable = m_SrcChara != null && m_SelectList.Count > 0;
		if (IsAwake)
		{
			enable = enable && !m_SrcChara.IsLimitAwake;
			// Previews the next awake level. For example, 2/5 shows 3/5.
			m_LabelAfter.SafeText((m_SrcChara != null && m_SelectList.Count > 0) ? (m_SrcChara.AwakeLevel + 1) + "/" + m_SrcChara.AwakeLevelMax : string.Empty);
		}
		else
		{
			enable = enable && m_SrcChara.TeamSkill != null && !m_SrcChara.TeamSkill.IsLimitLevel;
			// Cleared here; only ResponseSkillUpPreview fills it in again.
			m_LabelAfter.SafeText(string.Empty);
			if (enable)
			{
				// A preview is sent on every change that leaves the button enabled.
				RequestSkillUpPreview();
			}
		}
		if (m_ButtonDecide != null)
		{
			m_ButtonDecide.SetEnableAll(enable);
		}
	}

	#region ボタン

	/// <summary>
	/// 決定: 確認してから実行する. スキル強化はお金が足りなければ知らせる.
	/// </summary>
	public void OnClickButtonDecide()
	{
		if (m_SrcChara == null || m_SelectList.Count == 0)
		{
			return;
		}

		// The awake confirmation names the target and the single material.
		if (IsAwake)
		{
			AppDialog.OpenReused(ref m_DialogConfirm, "DialogCharaMaterial", AppDialog.EDialogType.eYesNo, TextData.GetText("Chara", 72020),
				CMNUtil.StrFormat(TextData.GetText("Chara", 72021), new string[] { m_SrcChara.name, m_SelectList[0].name }), OnClickDialogButtonDecide);
			return;
		}

		int cost = GetCost();
		UserParamData user = FrontMenu.GetUserParam();
		// A missing user param counts as not enough money. For example, a cost of 1500 with 1200
		// money opens the error dialog, which has no callback.
		if (user == null || user.game_money < cost)
		{
			AppDialog.OpenReused(ref m_DialogError, "DialogCharaMaterial", AppDialog.EDialogType.eOk, TextData.GetText("Chara", 71020),
				CMNUtil.StrFormat(TextData.GetText("Chara", 71022), new string[] { cost.ToString() }), null);
			return;
		}
		AppDialog.OpenReused(ref m_DialogConfirm, "DialogCharaMaterial", AppDialog.EDialogType.eYesNo, TextData.GetText("Chara", 71020),
			CMNUtil.StrFormat(TextData.GetText("Chara", 71021), new string[] { m_SelectList.Count.ToString(), cost.ToString() }), OnClickDialogButtonDecide);
	}

	private void OnClickDialogButtonDecide(int result)
	{
		// Any result other than Yes does nothing.
		if (result != (int)AppDialog.EButton.Yes)
		{
			return;
		}
		if (IsAwake)
		{
			RequestAwake();
		}
		else
		{
			RequestSkillUp();
		}
	}

	#endregion

	#region 通信

	/// <summary>
	/// 通信: スキル強化の結果予測.
	/// </summary>
	private void RequestSkillUpPreview()
	{
		// The pre-increment captures this request's own number. A later request or SetData raises
		// m_PreviewNo, and then this reply no longer matches. The requested exp is the current exp
		// plus the gain, for example 300 + 190 = 490.
		int no = ++m_PreviewNo;
		RequestData_FormationSkillUpPreview data = new RequestData_FormationSkillUpPreview();
		data.skill_id = m_SrcChara.TeamSkill.skill_id;
		data.skill_exp = m_SrcChara.team_skill_exp + GetSkillExp();
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_SKILLUP_PREVIEW, data, delegate(HttpMsgPackRequest response) { ResponseSkillUpPreview(no, response); });
	}

	/// <summary>
	/// 応答: スキル強化の結果予測. 最後に送った要求の応答だけ出す.
	/// </summary>
	private void ResponseSkillUpPreview(int no, HttpMsgPackRequest response)
	{
		// Stale or failed replies leave m_LabelAfter as it is.
		if (no != m_PreviewNo || !response.isSuccess)
		{
			return;
		}
		ResponseData_FormationSkillUpPreview data = response.GetResponseData<ResponseData_FormationSkillUpPreview>();
		if (data != null && data.isSuccess && data.result != null)
		{
			m_LabelAfter.SafeText("Lv" + data.result.level);
		}
	}

	/// <summary>
	/// 通信: スキル強化.
	/// </summary>
	private void RequestSkillUp()
	{
		RequestData_FormationSkillUp data = new RequestData_FormationSkillUp();
		data.srcCardID = m_SrcChara.card_id;
		data.dstCardIDArray = m_SelectList.ConvertAll(x => x.card_id).ToArray();
		RequestLocked(HttpRequestDefine.FORMATION_SKILLUP, data, ResponseSkillUp);
	}

	/// <summary>
	/// 応答: スキル強化. 結果を制御パラメータに残し、生徒を更新して素材を消し、スキル強化演出へ.
	/// </summary>
	private void ResponseSkillUp(HttpMsgPackRequest response)
	{
		ResponseData_FormationSkillUp data = GetResponse<ResponseData_FormationSkillUp>(response);
		if (data == null)
		{
			return;
		}

		// Computed before RemoveMaterials clears m_SelectList; after that, GetCost would return 0.
		int cost = GetCost();

		// 強化前の値を残してから更新.
		m_CtrlParam.SetSkillUpResult(m_SrcChara, m_SrcChara.team_skill_level, m_SrcChara.team_skill_exp, data.level_data);
		// Overwritten only after SetSkillUpResult has captured the old level and exp.
		m_SrcChara.team_skill_level = data.skill_level;
		m_SrcChara.team_skill_exp = data.skill_exp;
		// The exp range is updated only when the reply carries level_data.
		if (data.level_data != null)
		{
			m_SrcChara.team_skill_exp_from = data.level_data.exp_from;
			m_SrcChara.team_skill_exp_to = data.level_data.exp_to;
		}
		if (m_SrcChara.team_skill != null)
		{
			m_SrcChara.team_skill.level = data.skill_level;
			// An empty description keeps the old text.
			if (!string.IsNullOrEmpty(data.description))
			{
				m_SrcChara.team_skill.description = data.description;
			}
		}

		RemoveMaterials(data.dstCardIDArray);

		UserInfoController user = FrontMenu.GetUserParamController();
		if (user != null)
		{
			// Deducts the cost computed before the materials were removed.
			user.UseMoney(cost, true);
		}

		ChangeMovieScene(SceneName.CharaSkillUpMovie, data.voice);
	}

	/// <summary>
	/// 通信: 覚醒.
	/// </summary>
	private void RequestAwake()
	{
		RequestData_FormationAwake data = new RequestData_FormationAwake();
		data.srcCardID = m_SrcChara.card_id;
		// Awakening uses the first and only pick.
		data.dstCardID = m_SelectList[0].card_id;
		RequestLocked(HttpRequestDefine.FORMATION_AWAKE, data, ResponseAwake);
	}

	/// <summary>
	/// 応答: 覚醒. 覚醒後の生徒に置き換えて素材を消し、覚醒演出へ.
	/// </summary>
	private void ResponseAwake(HttpMsgPackRequest response)
	{
		ResponseData_FormationAwake data = GetResponse<ResponseData_FormationAwake>(response);
		// A reply without resultChara stops here, and nothing is changed.
		if (data == null || data.resultChara == null)
		{
			return;
		}

		m_CtrlParam.m_BeforeLevelMax = data.level_max;
		m_CtrlParam.m_CharaData = data.resultChara;
		// The whole CharaData object is replaced in the dictionary, in m_CharaData, and in
		// m_DetailChara when that shows the same card, so holders of those references see the new
		// object.
		m_ServerData.m_DictChara[data.resultChara.card_id] = data.resultChara;
		if (m_CtrlParam.m_DetailChara != null && m_CtrlParam.m_DetailChara.card_id == data.resultChara.card_id)
		{
			m_CtrlParam.m_DetailChara = data.resultChara;
		}

		RemoveMaterials(new int[] { data.dstCardID });

		ChangeMovieScene(SceneName.CharaAwakeMovie, data.voice);
	}

	/// <summary>
	/// 使った素材を演出用に残して所持から消す.
	/// </summary>
	private void RemoveMaterials(int[] cardIDArray)
	{
		// The copy is taken before Clear, so the movie still has the used materials.
		m_CtrlParam.m_DstCharaList = new List<CharaData>(m_SelectList);
		// Null ids remove nothing from the dictionary, but the picks are still cleared.
		if (cardIDArray != null)
		{
			foreach (int card_id in cardIDArray)
			{
				m_ServerData.m_DictChara.Remove(card_id);
			}
		}
		m_SelectList.Clear();
	}

	/// <summary>
	/// 演出シーンへ (演出の後は結果のメニューで編成に戻る). 履歴には残さない.
	/// </summary>
	private void ChangeMovieScene(string sceneName, SceneVoiceData voice)
	{
		m_CtrlParam.m_MovieVoice = new VoiceDataGroup();
		m_CtrlParam.m_MovieVoice.voice_data = voice;

		FormationScene scene = SceneBase.Instance as FormationScene;
		// The shared m_CtrlParam, carrying the results set above, travels as the scene param.
		scene.ChangeScene(sceneName, new AppScene.SceneParam(0, m_CtrlParam), true, false);
	}

	#endregion
}
