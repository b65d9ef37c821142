/*
 * Shows the player's students as a list where a tap leads somewhere different depending on the
 * mode the screen was opened in, and lets the list switch into a sell mode. SetData records the
 * open mode, sets the menu title and the tutorial for that mode, and shows the sell switch only in
 * the catalog mode before handing on to the base SetData. CreateList builds one item per student,
 * and each item carries the mode that is current at build time. A tap either opens the next menu
 * through the FormationScene or falls through to sell selection. The sell reply removes the sold
 * students and shows the new money.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 生徒一覧. 表示モードで押した生徒の行き先が変わる.
/// 一覧: 生徒詳細 / スキル強化: 素材選択 / 覚醒: 素材選択 / 売却: 選んだ生徒をまとめて売る.
/// </summary>
public class CharaCatalogController : FormationCatalogControllerBase<CharaData>, IWindowController
{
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
		ESortTypeParam.ePriceDown, ESortTypeParam.eSkillLvDown,
		ESortTypeParam.eAwakeLvDown, ESortTypeParam.eSchoolUp,
	};

	/// <summary>
	/// The sell switch. SetData shows it only for eCatalog, so only the catalog view offers the
	/// switch into eSell.
	/// </summary>
	[SerializeField, DisplayName("売却切替ボタン(GameObject)")]
	private GameObject m_ObjModeButton;

	/// <summary>
	/// 開いた時のモード (一覧・スキル強化・覚醒).
	/// </summary>
	private CharaCatalogListItem.EDispMode m_OpenMode = CharaCatalogListItem.EDispMode.eCatalog;
	/// <summary>
	/// The mode in effect now: eSell while selling, otherwise m_OpenMode. CreateList and
	/// OnClickButtonListItem read this field, not m_OpenMode.
	/// </summary>
	private CharaCatalogListItem.EDispMode m_DispMode = CharaCatalogListItem.EDispMode.eCatalog;

	protected override ESortTypeParam[] SortTypes { get { return SORT_TYPES; } }
	/// <summary>
	/// The chosen order is read and written through RuntimeData rather than a field of this
	/// component. It is a separate slot from the one the material-select screen uses.
	/// </summary>
	protected override int SortType
	{
		get { return RuntimeData.CharaCatalogSortTypeParam; }
		set { RuntimeData.CharaCatalogSortTypeParam = value; }
	}
	protected override string TextCategory { get { return "Chara"; } }
	protected override int TextBase { get { return 70010; } }

	protected override void SortList()
	{
		m_Adapter.Sort<CharaCatalogListItem.Data>(CharaCatalogListItem.Compare);
	}

	protected override int SellPrice(CharaData data)
	{
		return data.sell_price;
	}

	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ.</param>
	/// <param name="mode">表示モード (eCatalog / eSkillUp / eAwake).</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam, CharaCatalogListItem.EDispMode mode)
	{
		// Kept so that ChangeSellMode(false) can return to the mode the screen opened in.
		m_OpenMode = mode;

		// メニュー名はモードごと.
		switch (mode)
		{
		case CharaCatalogListItem.EDispMode.eSkillUp:
			m_MenuData.text = TextData.GetText("Chara", 71000);
			break;
		case CharaCatalogListItem.EDispMode.eAwake:
			m_MenuData.text = TextData.GetText("Chara", 72000);
			break;
		default:
			m_MenuData.text = TextData.GetText("Chara", 70000);
			break;
		}

		// 売却は一覧からだけ.
		m_ObjModeButton.SafeActive(mode == CharaCatalogListItem.EDispMode.eCatalog);

		// The catalog tutorial is the default. The two branches below swap in the skill-up or
		// awake pair, and any other mode keeps the default.
		int tutorial = TutorialType.CHARACTER_LIST;
		string tutorialName = TutorialName.CHARACTER_LIST;
		if (mode == CharaCatalogListItem.EDispMode.eSkillUp)
		{
			tutorial = TutorialType.CHARACTER_SKILL_UP;
			tutorialName = TutorialName.CHARACTER_SKILL_UP;
		}
		else if (mode == CharaCatalogListItem.EDispMode.eAwake)
		{
			tutorial = TutorialType.CHARACTER_AWAKE;
			tutorialName = TutorialName.CHARACTER_AWAKE;
		}
		SetData(serverData, ctrlParam, tutorial, tutorialName);
	}

	/// <summary>
	/// 売却と開いた時のモードを切り替える.
	/// </summary>
	protected override void ChangeSellMode(bool sell)
	{
		// Leaving sell mode goes back to m_OpenMode. For example, a screen opened in eSkillUp goes
		// eSkillUp, then eSell, then eSkillUp again, not eCatalog.
		m_DispMode = sell ? CharaCatalogListItem.EDispMode.eSell : m_OpenMode;
		ResetSell(sell);
	}

	/// <summary>
	/// リストを作る.
	/// </summary>
	protected override void CreateList()
	{
		// Runs before the items are built, ahead of the awake check in HasAwakeMaterial, which
		// reads IsAffiliationPlatoon on each student.
		SetCharaAffiliationPlatoon();

		// When ClearList returns false, no items are created.
		if (!ClearList(m_ServerData.CharaCount, m_ServerData.LimitChara))
		{
			return;
		}

		CharaData[] charas = m_ServerData.GetCharaArray();
		CharaCatalogListItem.Data[] array = new CharaCatalogListItem.Data[charas.Length];
		// Every item starts unselected with selectNumber 0, uses the same click handler and is
		// stamped with m_DispMode as it is now.
		for (int i = 0; i < charas.Length; i++)
		{
			array[i].mode = m_DispMode;
			array[i].info = CharaCatalogListItem.EDispInfo.eInfo1;
			array[i].data = charas[i];
			array[i].selected = false;
			array[i].selectNumber = 0;
			array[i].onClickFunction = OnClickButtonListItem;
			// Only the awake view gets a show callback, and it disables students that have no
			// usable material.
			if (m_DispMode == CharaCatalogListItem.EDispMode.eAwake)
			{
				array[i].onItemShowFuction = OnItemShowAwake;
			}
		}
		m_Adapter.Create(array, CharaCatalogListItem.Compare);
	}

	/// <summary>
	/// 覚醒: 素材 (同じキャラの他のカード) がいない生徒は選べない.
	/// </summary>
	private CharaCatalogListItem.SettingData OnItemShowAwake(int index, CharaData data)
	{
		// Disabled items get a reason text from the Common category; enabled items get an empty
		// string.
		bool enable = HasAwakeMaterial(data);
		return new CharaCatalogListItem.SettingData(enable, enable ? string.Empty : TextData.GetText("Common", 20017));
	}

	/// <summary>
	/// 覚醒の素材になれる生徒 (同じキャラの、保護も編成もされていない他のカード) がいるか.
	/// </summary>
	private bool HasAwakeMaterial(CharaData data)
	{
		// Scans every owned student each time an item is shown and stops at the first match. For
		// example, card 5 of character 12 is enabled if some other card of character 12 is neither
		// protected nor in a platoon. Card 5 itself never counts, because card_id must differ.
		foreach (CharaData chara in m_ServerData.m_DictChara.Values)
		{
			if (chara.card_id != data.card_id && chara.character_id == data.character_id && !chara.IsProtect && !chara.IsAffiliationPlatoon)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// リストアイテムを押した.
	/// 売却では選択の番号を返す (外す時は -1). それ以外は次の画面を開いて 0 を返す.
	/// </summary>
	private int OnClickButtonListItem(int card_id, bool selected)
	{
		// An unknown card id returns 0 and changes nothing.
		CharaData data = m_ServerData.GetChara(card_id);
		if (data == null)
		{
			return 0;
		}

		FormationScene scene = SceneBase.Instance as FormationScene;
		// Catalog, skill-up and awake each open their menu through the scene and return 0. Any
		// other mode, eSell included, falls through to SelectSell.
		switch (m_DispMode)
		{
		case CharaCatalogListItem.EDispMode.eCatalog:
			m_CtrlParam.SetDetailChara(data, true, (int)CharaDetailInfoController.eButtonType.eTwo);
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaDetail, m_CtrlParam, true, true);
			return 0;

		case CharaCatalogListItem.EDispMode.eSkillUp:
			m_CtrlParam.m_CharaData = data;
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaSkillUp, m_CtrlParam, true, true);
			return 0;

		case CharaCatalogListItem.EDispMode.eAwake:
			m_CtrlParam.m_CharaData = data;
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaAwake, m_CtrlParam, true, true);
			return 0;
		}

		return SelectSell(data, selected);
	}

	#region 通信

	/// <summary>
	/// 通信: 生徒売却.
	/// </summary>
	protected override void RequestSell()
	{
		RequestData_FormationSellChara data = new RequestData_FormationSellChara();
		// Only card ids are sent, in the order of m_SellList.
		data.cardIDArray = m_SellList.ConvertAll(x => x.card_id).ToArray();
		RequestLocked(HttpRequestDefine.FORMATION_SELL_CHARA, data, ResponseSell);
	}

	/// <summary>
	/// 応答: 生徒売却. 売った生徒を消し、所持金を更新する.
	/// </summary>
	private void ResponseSell(HttpMsgPackRequest response)
	{
		ResponseData_FormationSellChara data = GetResponse<ResponseData_FormationSellChara>(response);
		if (data == null)
		{
			return;
		}

		// Removes the ids listed in the server reply, not those in m_SellList, so local data
		// follows the server's answer.
		foreach (int card_id in data.cardIDArray)
		{
			m_ServerData.m_DictChara.Remove(card_id);
		}

		ShowSold(data.game_money, data.sell_price);
	}

	#endregion
}
