/*
 * Runs the gacha screen as two menus, a page list and a result view, placed around a separate
 * movie scene. Start reads or creates a shared control parameter, fetches the gacha list, card and
 * tank counts and a top voice from the server, then opens the requested menu. Pressing a page
 * opens a reusable confirmation dialog whose decision calls RequestPlay. Its response records the
 * prizes in the control parameter and changes to the movie scene, which later reopens this scene
 * on the result menu with the same parameter. From the result, retry reopens the dialog for the
 * same gacha and return goes back to the page list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// ガチャシーン.
/// トップでガチャのページを並べ、押したガチャを確認ダイアログ (GachaWindowAccept) から引いて演出シーンへ移る.
/// 演出の後は結果のメニューで戻り、当たったもの (戦車・生徒の詳細か生徒の一覧) からもう一度引くかトップへ戻る.
/// </summary>
public class GachaScene : AppScene
{
	/// <summary>
	/// メニュー (演出シーンは結果を eResult で開く).
	/// </summary>
	public enum EMenu
	{
		eTop = 0,		// トップ (ページ一覧)
		eResult,		// 結果
	}

	/// <summary>
	/// ガチャ制御パラメータ (演出シーンへ渡して結果で戻ってくる).
	/// </summary>
	[Serializable]
	public class GachaCtrlParam : CtrlParam
	{
		public HttpMsgPackRequest m_Response;			// 最後の応答
		public int m_GachaGroupId;						// 引いたガチャグループ
		public GachaData.Gacha m_Gacha;					// 引いたガチャ
		public EGachaCategory m_GachaCategory;			// 引いたガチャの種別
		public int m_TutorialType;						// 引いた時のチュートリアルタイプ
		public GachaResultData[] m_PrizeArray;			// 当たったもの
		public GachaResultData[] m_BonusArray;			// ボーナス
		public SceneVoiceData m_CharaVoice;				// 演出のボイス
		public VoiceDataGroup m_TopVoice;				// トップのボイス
		public bool m_PlayTopVoice;						// トップのボイスを鳴らすか
	}

	/// <summary>
	/// サーバーデータ.
	/// </summary>
	public class GachaServerData
	{
		public GachaData[] m_GachaList;					// ガチャのページ
		public CardManageData m_CardManage;				// 生徒の所持数
		public TankManageData m_TankManage;				// 戦車の所持数
		public SceneVoiceData topVoiceData;				// トップのボイス
	}

	/// <summary>
	/// 結果の生徒アイコンのプレハブ.
	/// </summary>
	public const string RESULT_ICON_PREFAB = PREFAB_DIR + "Gacha/GachaButtonGetChrIcon";

	[SerializeField, DisplayName("ヘッダーのメニュー名")]
	private MenuTitle m_MenuTitle = new MenuTitle(string.Empty);

	[SerializeField, DisplayName("トップ(GameObject)"), BeginGroup("トップ")]
	private GameObject m_ObjTop;

	[SerializeField, DisplayName("ページ(ListItemAdapter)")]
	private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("台詞"), EndGroup]
	private UILabel m_LabelVoiceWord;

	[SerializeField, DisplayName("結果(GameObject)"), BeginGroup("結果")]
	private GameObject m_ObjResult;

	[SerializeField, DisplayName("生徒アイコンの並び")]
	private UIGrid m_GridResult;

	[SerializeField, DisplayName("もう一度引くボタン")]
	private UIButton m_ButtonRetry;

	[SerializeField, DisplayName("戻るボタン"), EndGroup]
	private UIButton m_ButtonReturn;

	[HideInInspector]
	public GachaCtrlParam m_CtrlParam;
	[HideInInspector]
	public GachaServerData m_ServerData = new GachaServerData();

	private GachaAcceptController m_CtrlAccept;
	private CharaDetailInfoController m_CtrlCharaDetail;
	private PanzerDetailInfoController m_CtrlPanzerDetail;
	private List<GachaGetItemIcon> m_ResultIcons = new List<GachaGetItemIcon>();

	/// <summary>
	/// 結果で見せている戦車の番号.
	/// </summary>
	private int m_ResultPanzerIndex = 0;

	protected override void Awake()
	{
		base.Awake();

		if (m_ButtonRetry != null)
		{
			EventDelegate.Set(m_ButtonRetry.onClick, OnClickButtonRetry);
		}
		if (m_ButtonReturn != null)
		{
			EventDelegate.Set(m_ButtonReturn.onClick, OnClickButtonReturn);
		}
	}

	protected override void Start()
	{
		base.Start();
		CMNDebug.Log("Gacha Start");

		// 演出シーンで隠したヘッダー・フッターを戻す.
		FrontMenu.SwitchDisplayHeader(true, true);
		FrontMenu.SwitchDisplayFooter(true, true);

		m_MenuId = GetSceneParamMenuId();
		// Reuses the control parameter carried by the scene parameter, so the draw and prizes set
		// before the movie scene are visible here; a newly created one is stored back so later
		// scene changes carry it.
		m_CtrlParam = GetSceneParamCtrl() as GachaCtrlParam;
		if (m_CtrlParam == null)
		{
			m_CtrlParam = new GachaCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		// History is recorded only when the scene was not entered by going back.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	protected IEnumerator Create(bool historyEnable = true)
	{
		// RequestInit raises m_requestCheck and ResponseInit lowers it whether the request
		// succeeds or fails, keeping the counter balanced around this wait.
		RequestInit();
		yield return StartCoroutine(RequestWait());

		AppSystem.Instance.ShowLoading(false);

		yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));

		// トップのボイス (演出から戻った時は鳴らさない).
		m_CtrlParam.m_PlayTopVoice = false;
		// PlayTopVoice becomes true only when the voice list loaded and the top menu is the one
		// opening.
		if (m_ServerData.topVoiceData != null && !string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource))
		{
			yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_ServerData.topVoiceData.list_resource, ECharaVoiceType.eCommon, gameObject, false));
			CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
			if (voice_list != null)
			{
				m_CtrlParam.m_TopVoice = new VoiceDataGroup();
				m_CtrlParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
				m_CtrlParam.m_TopVoice.voice_list = voice_list;
				m_CtrlParam.m_PlayTopVoice = (m_MenuId == (int)EMenu.eTop);
			}
		}

		OpenMenu(m_MenuId, m_CtrlParam, historyEnable);

		AppSystem.Instance.HideLoading(false);

		StartCoroutine(AfterStart());
	}

	private void FinishLoadBGM(SoundData data)
	{
		BGMPlayer.Play(data, true, 1f, 1f);
	}

	#region メニュー

	public override void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
	{
		base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
		FrontMenu.Instance.Header.Title = m_MenuTitle.Text;

		switch ((EMenu)menuId)
		{
		case EMenu.eTop:
			OpenTop();
			break;
		case EMenu.eResult:
			OpenResult();
			break;
		}
		// Cleared after every open, so the top voice plays at most once per Create; a later return
		// to the top shows the line without replaying it.
		m_CtrlParam.m_PlayTopVoice = false;
	}

	public override void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
	{
		OpenMenu(menuId, m_CtrlParam, historyEnable, closeEnable);
	}

	public override void CloseMenu(SceneParam prm)
	{
		base.CloseMenu(prm);

		// Both menu roots are hidden on close; OpenTop and ShowResultList reactivate the one they
		// need.
		m_ObjTop.SafeActive(false);
		m_ObjResult.SafeActive(false);
	}

	/// <summary>
	/// トップ: ガチャのページを並べる.
	/// </summary>
	private void OpenTop()
	{
		m_ObjTop.SafeActive(true);

		if (m_Adapter != null)
		{
			// The list is rebuilt on every open, so it reflects the latest m_GachaList; with no
			// pages it stays empty.
			m_Adapter.Clear();
			GachaData[] list = m_ServerData.m_GachaList;
			int count = (list != null) ? list.Length : 0;
			if (count > 0)
			{
				GachaPageListItem.Data[] array = new GachaPageListItem.Data[count];
				for (int i = 0; i < count; i++)
				{
					// The item id is the page's index in m_GachaList, which GetPageButton relies
					// on when it asks the adapter for object i; only the first page starts
					// selected.
					array[i].id = i;
					array[i].selected = (i == 0);
					array[i].data1 = list[i];
					array[i].onClickButton = OnClickButtonGacha;
				}
				m_Adapter.Create(array);
			}
		}

		VoiceDataGroup voice = m_CtrlParam.m_TopVoice;
		m_LabelVoiceWord.SafeText((voice != null && voice.voice_data != null) ? voice.voice_data.word : string.Empty);
		if (m_CtrlParam.m_PlayTopVoice && voice != null && voice.voice_list != null)
		{
			voice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eGachaTop, voice.voice_data.voice_resource, true, 1f);
		}

		// 強制チュートリアル中はガチャの説明から. そのページの引くボタンに矢印.
		if (GetForcedTutorialType(EGachaCategory.eChara) > 0)
		{
			// The character tutorial takes precedence; the tank tutorial below is checked only
			// when none is pending for characters.
			StartCoroutine(yieldPlayForcedTutorial(TutorialName.FORCED_CHARA_GACHA, GetPageButton(EGachaCategory.eChara)));
		}
		else if (GetForcedTutorialType(EGachaCategory.ePanzer) > 0)
		{
			StartCoroutine(yieldPlayForcedTutorial(TutorialName.FORCED_PANZER_GACHA, GetPageButton(EGachaCategory.ePanzer)));
		}
	}

	/// <summary>
	/// 結果: 戦車なら一台ずつ戦車詳細、生徒一人なら生徒詳細、複数なら生徒の一覧.
	/// </summary>
	private void OpenResult()
	{
		GachaResultData[] prizes = m_CtrlParam.m_PrizeArray;
		// With no prizes, such as after OnClickButtonReturn cleared them, the result menu falls
		// back to the page list.
		if (prizes == null || prizes.Length == 0)
		{
			OpenTop();
			return;
		}

		// Any tank among the prizes sends the whole result to the tank detail sequence; card
		// prizes from the same draw are not shown there.
		if (GetPrizePanzers().Count > 0)
		{
			m_ResultPanzerIndex = 0;
			ShowResultPanzer();
		}
		else
		{
			List<GachaResultData> cards = new List<GachaResultData>();
			foreach (GachaResultData prize in prizes)
			{
				if (prize != null && prize.card != null)
				{
					cards.Add(prize);
				}
			}
			// Exactly one card opens its detail directly; zero or several cards go to the icon
			// list, so an empty card set shows an empty list.
			if (cards.Count == 1)
			{
				ShowResultChara(cards[0].card);
			}
			else
			{
				ShowResultList(cards);
			}
		}

		// 強制チュートリアルはここまでで済み (サーバーは引いた時に済みにしている).
		if (m_CtrlParam.m_TutorialType > 0)
		{
			// The type is cleared before the coroutine starts, so reopening the result menu does
			// not run the finishing tutorial again.
			int tutorialType = m_CtrlParam.m_TutorialType;
			m_CtrlParam.m_TutorialType = 0;
			StartCoroutine(yieldFinishTutorial(tutorialType));
		}
	}

	/// <summary>
	/// 当たった戦車.
	/// </summary>
	private List<PanzerData> GetPrizePanzers()
	{
		List<PanzerData> list = new List<PanzerData>();
		if (m_CtrlParam.m_PrizeArray != null)
		{
			foreach (GachaResultData prize in m_CtrlParam.m_PrizeArray)
			{
				if (prize != null && prize.tank != null)
				{
					list.Add(prize.tank);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 結果の戦車 (m_ResultPanzerIndex 番目) を戦車詳細で見せる. 戻るで次の戦車、最後ならトップへ.
	/// </summary>
	private void ShowResultPanzer()
	{
		// The tank list is rebuilt on each call and indexed by m_ResultPanzerIndex, which
		// OpenResult resets to 0 and OnClickButtonNextPanzer calls here only while the index is
		// below the count.
		List<PanzerData> panzers = GetPrizePanzers();
		if (m_CtrlPanzerDetail == null)
		{
			GameObject obj = GetLinkPrefab("CmnPanzerDetailInfo").Create();
			m_CtrlPanzerDetail = obj.GetComponent<PanzerDetailInfoController>();
		}
		m_CtrlPanzerDetail.Open();
		m_CtrlPanzerDetail.SetData(panzers[m_ResultPanzerIndex], PanzerDetailInfoController.EDispMode.eGacha, true);
		// In this view, retry draws again and the return button steps to the next tank rather than
		// leaving the result.
		m_CtrlPanzerDetail.ButtonGachaRetryFunc = OnClickButtonRetry;
		m_CtrlPanzerDetail.ButtonGachaReturnFunc = OnClickButtonNextPanzer;
		AddMenu(m_CtrlPanzerDetail);
	}

	/// <summary>
	/// 結果の生徒一人を生徒詳細で見せる (もう一度引く・戻る).
	/// </summary>
	private void ShowResultChara(CharaData card)
	{
		CharaDetailInfoController ctrl = OpenCharaDetail(card, CharaDetailInfoController.eButtonType.eGacha);
		ctrl.TwoGachaButtonLText = TextData.GetText("Gacha", 170100);
		ctrl.TwoGachaButtonRText = TextData.GetText("Gacha", 170101);
		ctrl.TwoGachaButtonLFunc = OnClickButtonRetry;
		ctrl.TwoGachaButtonRFunc = OnClickButtonReturn;
	}

	/// <summary>
	/// 結果の生徒を並べる. アイコンを押すとその生徒の詳細.
	/// </summary>
	private void ShowResultList(List<GachaResultData> cards)
	{
		m_ObjResult.SafeActive(true);

		// Icons from an earlier result are destroyed before new ones are made, so the grid holds
		// only the current cards.
		foreach (GachaGetItemIcon icon in m_ResultIcons)
		{
			if (icon != null)
			{
				Destroy(icon.gameObject);
			}
		}
		m_ResultIcons.Clear();

		// Without a grid, the icons go directly under the result root and no reposition is done.
		Transform parent = (m_GridResult != null) ? m_GridResult.transform : m_ObjResult.transform;
		for (int i = 0; i < cards.Count; i++)
		{
			GameObject obj = CMNUtil.InstantiatePrefub(RESULT_ICON_PREFAB, "Icon" + i, parent);
			GachaGetItemIcon icon = (obj != null) ? obj.GetComponent<GachaGetItemIcon>() : null;
			// If the prefab or its component is missing, that card is skipped; later icons keep
			// their card index i, so m_ResultIcons can be shorter than the card list.
			if (icon == null)
			{
				continue;
			}
			icon.index = i;
			icon.SetData(cards[i], OnClickResultIcon);
			UIButton button = obj.GetComponent<UIButton>();
			if (button != null)
			{
				EventDelegate.Set(button.onClick, icon.OnClickButton);
			}
			m_ResultIcons.Add(icon);
		}
		if (m_GridResult != null)
		{
			m_GridResult.Reposition();
		}
	}

	/// <summary>
	/// 結果の生徒アイコンを押した: 一覧を隠して詳細 (閉じるで一覧へ).
	/// </summary>
	private void OnClickResultIcon(CharaData card)
	{
		if (card == null)
		{
			return;
		}
		// The list is hidden while the detail is shown and restored by OnClickButtonCloseDetail,
		// whose single button replaces the retry and return pair.
		m_ObjResult.SafeActive(false);
		CharaDetailInfoController ctrl = OpenCharaDetail(card, CharaDetailInfoController.eButtonType.eOne);
		ctrl.OneButtonText = TextData.GetText("System", 10115);
		ctrl.OneButtonFunc = OnClickButtonCloseDetail;
	}

	private void OnClickButtonCloseDetail()
	{
		m_CtrlCharaDetail.Close();
		m_ObjResult.SafeActive(true);
	}

	/// <summary>
	/// 生徒詳細を開く (初回に作って使い回す).
	/// </summary>
	private CharaDetailInfoController OpenCharaDetail(CharaData card, CharaDetailInfoController.eButtonType type)
	{
		if (m_CtrlCharaDetail == null)
		{
			GameObject obj = GetLinkPrefab("CmnChrDetailInfo").Create();
			m_CtrlCharaDetail = obj.GetComponent<CharaDetailInfoController>();
		}
		m_CtrlCharaDetail.Open();
		m_CtrlCharaDetail.SetData(card, type, false);
		AddMenu(m_CtrlCharaDetail);
		return m_CtrlCharaDetail;
	}

	#endregion

	#region ボタン

	/// <summary>
	/// ページのガチャを押した: 確認ダイアログを開く.
	/// </summary>
	private void OnClickButtonGacha(int gachaGroupId, GachaData.Gacha gacha, EGachaCategory gachaCategory)
	{
		if (IsLockInput || gacha == null || gacha.available_button == null)
		{
			return;
		}
		OpenAccept(gachaGroupId, gacha, gachaCategory);
	}

	/// <summary>
	/// 確認ダイアログ (初回に作って使い回す).
	/// </summary>
	private void OpenAccept(int gachaGroupId, GachaData.Gacha gacha, EGachaCategory gachaCategory)
	{
		if (m_CtrlAccept == null)
		{
			GameObject obj = GetLinkPrefab("GachaWindowAccept").Create();
			m_CtrlAccept = obj.GetComponent<GachaAcceptController>();
		}
		// The tutorial type is set before SetData and recomputed on every open, retries included.
		m_CtrlAccept.TutorialType = GetForcedTutorialType(gachaCategory);
		m_CtrlAccept.SetData(gachaGroupId, gacha, gachaCategory);
		// A new half-transparent black background is created under the dialog's parent on each
		// open.
		m_CtrlAccept.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), m_CtrlAccept.transform.parent.gameObject);
		m_CtrlAccept.Open();
		// 強制チュートリアル中は決定に矢印.
		if (m_CtrlAccept.TutorialType > 0)
		{
			// The tank draw explanation is chosen only for the tank tutorial type; any other
			// positive type uses the character one.
			string name = (m_CtrlAccept.TutorialType == TutorialType.FORCED_GACHA_PANZER) ? TutorialName.FORCED_PANZER_GACHA_DRAW : TutorialName.FORCED_CHARA_GACHA_DRAW;
			StartCoroutine(yieldPlayForcedTutorial(name, m_CtrlAccept.ObjButtonDecide));
		}
	}

	/// <summary>
	/// 確認ダイアログを閉じる (引かなかった時).
	/// </summary>
	private void CloseAccept()
	{
		if (m_CtrlAccept != null)
		{
			m_CtrlAccept.Close(false);
		}
	}

	/// <summary>
	/// もう一度引く: 同じガチャ (最新の所持数のもの) の確認ダイアログ.
	/// </summary>
	private void OnClickButtonRetry()
	{
		// Looks the gacha up again by group and id in the current server list rather than reusing
		// m_Gacha; with no stored gacha the id is 0. If nothing matches, the result is left and
		// the page list opens.
		GachaData.Gacha gacha = FindGacha(m_CtrlParam.m_GachaGroupId, m_CtrlParam.m_Gacha != null ? m_CtrlParam.m_Gacha.gacha_id : 0);
		if (gacha == null)
		{
			OnClickButtonReturn();
			return;
		}
		OpenAccept(m_CtrlParam.m_GachaGroupId, gacha, m_CtrlParam.m_GachaCategory);
	}

	/// <summary>
	/// 戻る: トップへ (履歴は増やさない).
	/// </summary>
	private void OnClickButtonReturn()
	{
		// Clearing the prizes makes any later open of the result menu fall back to the page list.
		m_CtrlParam.m_PrizeArray = null;
		OpenMenuAnimWait((int)EMenu.eTop, null, false, true);
	}

	/// <summary>
	/// 戦車の結果の戻る: 次の戦車、最後ならトップへ.
	/// </summary>
	private void OnClickButtonNextPanzer()
	{
		// With three tanks the index runs 0, 1, 2; the next press makes it 3, which is not below
		// 3, so the page list opens.
		m_ResultPanzerIndex++;
		if (m_ResultPanzerIndex < GetPrizePanzers().Count)
		{
			ShowResultPanzer();
		}
		else
		{
			OnClickButtonReturn();
		}
	}

	/// <summary>
	/// ページのガチャを探す (無ければ null).
	/// </summary>
	private GachaData.Gacha FindGacha(int gachaGroupId, int gachaId)
	{
		if (m_ServerData.m_GachaList == null)
		{
			return null;
		}
		foreach (GachaData data in m_ServerData.m_GachaList)
		{
			// Only entries of the given group are searched, and the first gacha with a matching id
			// is returned.
			if (data == null || data.gacha_group_id != gachaGroupId || data.gacha == null)
			{
				continue;
			}
			foreach (GachaData.Gacha gacha in data.gacha)
			{
				if (gacha != null && gacha.gacha_id == gachaId)
				{
					return gacha;
				}
			}
		}
		return null;
	}

	#endregion

	#region チュートリアル

	/// <summary>
	/// このガチャで進める強制チュートリアル (無ければ 0).
	/// </summary>
	private static int GetForcedTutorialType(EGachaCategory category)
	{
		// No forced gacha tutorial applies once the overall forced tutorial is finished.
		if (!AppUtil.IsNeedTutorial(TutorialType.FORCED_FINISH_ALL))
		{
			return 0;
		}
		if (category == EGachaCategory.eChara && AppUtil.IsNeedTutorial(TutorialType.FORCED_GACHA_CHARA))
		{
			return TutorialType.FORCED_GACHA_CHARA;
		}
		if (category == EGachaCategory.ePanzer && AppUtil.IsNeedTutorial(TutorialType.FORCED_GACHA_PANZER))
		{
			return TutorialType.FORCED_GACHA_PANZER;
		}
		return 0;
	}

	/// <summary>
	/// その種別のページの最初のボタン (無ければ null).
	/// </summary>
	private GameObject GetPageButton(EGachaCategory category)
	{
		GachaData[] list = m_ServerData.m_GachaList;
		for (int i = 0; list != null && i < list.Length; i++)
		{
			if (list[i] != null && list[i].category == category)
			{
				// Uses the page index as the adapter index, matching the ids assigned in OpenTop.
				return m_Adapter.GetObject(i).GetComponentInChildren<UIButton>().gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// 強制チュートリアルの説明を出してから、押させるボタンに矢印を出す.
	/// </summary>
	private IEnumerator yieldPlayForcedTutorial(string name, GameObject target)
	{
		TutorialManager mng = TutorialManager.Load();
		yield return StartCoroutine(mng.Play(name));
		// The arrow appears only after the explanation coroutine has finished.
		mng.DisplayClickArrow(target);
	}

	/// <summary>
	/// 結果の説明を出してからチュートリアルを済みにする.
	/// </summary>
	private IEnumerator yieldFinishTutorial(int tutorialType)
	{
		string name = (tutorialType == TutorialType.FORCED_GACHA_PANZER) ? TutorialName.FORCED_PANZER_GACHA_RESULT : TutorialName.FORCED_CHARA_GACHA_RESULT;
		yield return StartCoroutine(TutorialManager.Load().Play(name));
		// The tutorial is marked finished only after the result explanation has played.
		AppUtil.TutorialFinish(tutorialType, false);
	}

	#endregion

	#region 通信

	/// <summary>
	/// 通信: ガチャ初期化.
	/// </summary>
	private void RequestInit()
	{
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.GACHA_INIT, null, ResponseInit);
	}

	/// <summary>
	/// 応答: ガチャ初期化.
	/// </summary>
	private void ResponseInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_GachaInit data = response.GetResponseData<ResponseData_GachaInit>();
			if (data != null)
			{
				m_ServerData.m_GachaList = data.gachaList;
				m_ServerData.m_CardManage = data.card_manage;
				m_ServerData.m_TankManage = data.tank_manage;
				m_ServerData.topVoiceData = data.voice;
			}
		}
		// The response is stored and the counter lowered whether or not the request succeeded, so
		// the increment in RequestInit is always undone; on failure the earlier server data is
		// kept.
		m_CtrlParam.m_Response = response;
		m_requestCheck--;
	}

	/// <summary>
	/// ガチャを引く (確認ダイアログの決定から).
	/// 所持数が上限を超えるならダイアログで知らせて引かない. 当たれば演出シーンへ.
	/// </summary>
	/// <param name="gachaGroupId">ガチャグループID.</param>
	/// <param name="gacha">ガチャ (今押せるボタンで引く).</param>
	/// <param name="gachaCategory">ガチャ種別.</param>
	/// <param name="tutorialType">チュートリアルタイプ (無ければ 0).</param>
	public void RequestPlay(int gachaGroupId, GachaData.Gacha gacha, EGachaCategory gachaCategory, int tutorialType)
	{
		GachaData.Gacha.GachaButton button = gacha.available_button;
		// At least one item is counted even when play_count is 0, though the request below sends
		// play_count unchanged. For example, 98 tanks with a limit of 100 and a play count of 10
		// gives a check of 108 against 100.
		int count = System.Math.Max(button.play_count, 1);

		NumMax cardNum = null;
		NumMax panzerNum = null;
		// Tank draws check the tank count and every other category checks the card count; with no
		// count data for that kind, null is passed for it.
		if (gachaCategory == EGachaCategory.ePanzer && m_ServerData.m_TankManage != null)
		{
			panzerNum = new NumMax(m_ServerData.m_TankManage.tank_num + count, m_ServerData.m_TankManage.tank_num_max);
		}
		else if (gachaCategory != EGachaCategory.ePanzer && m_ServerData.m_CardManage != null)
		{
			cardNum = new NumMax(m_ServerData.m_CardManage.card_num + count, m_ServerData.m_CardManage.card_num_max);
		}
		// When the check returns true, the dialog is closed and no request is sent.
		if (AppUtil.CheckNumOver(null, cardNum, panzerNum, null, false, AppDialog.EDialogType.eYesNo))
		{
			CloseAccept();
			return;
		}

		// The selection is stored before sending, so ResponsePlay, retry and the result menu use
		// the gacha actually drawn.
		m_CtrlParam.m_GachaGroupId = gachaGroupId;
		m_CtrlParam.m_Gacha = gacha;
		m_CtrlParam.m_GachaCategory = gachaCategory;
		m_CtrlParam.m_TutorialType = tutorialType;

		// Input stays locked and the loading indicator stays shown until ResponsePlay undoes both.
		LockInput();
		AppSystem.Instance.ShowLoading(false);

		RequestData_GachaPlay data = new RequestData_GachaPlay();
		data.gacha_group_id = gachaGroupId;
		data.gacha_id = gacha.gacha_id;
		data.button_id = button.button_id;
		data.play_count = button.play_count;
		data.tutorial_type = tutorialType;
		HttpRequestManager.Request(HttpRequestDefine.GACHA_PLAY, data, ResponsePlay);
	}

	/// <summary>
	/// 応答: ガチャを引く. 払った分を所持から引き、当たったものを持って演出シーンへ.
	/// </summary>
	private void ResponsePlay(HttpMsgPackRequest response)
	{
		AppSystem.Instance.HideLoading(false);
		// Loading and the input lock are released first, for failed responses as well.
		UnLockInput();
		m_CtrlParam.m_Response = response;

		ResponseData_GachaPlay data = response.isSuccess ? response.GetResponseData<ResponseData_GachaPlay>() : null;
		// A failed request, a failed result or an empty prize list closes the dialog and keeps
		// this scene.
		if (data == null || !data.isSuccess || data.prizeArray == null || data.prizeArray.Length == 0)
		{
			CloseAccept();
			return;
		}

		m_CtrlParam.m_PrizeArray = data.prizeArray;
		m_CtrlParam.m_BonusArray = data.bonusArray;
		m_CtrlParam.m_CharaVoice = data.voice;

		// 払った分をヘッダーの表示から引く.
		GachaData.Gacha.GachaButton button = m_CtrlParam.m_Gacha.available_button;
		UserInfoController user = FrontMenu.GetUserParamController();
		if (user != null && button.item != null)
		{
			// The header is charged locally from the button's cost: game money through UseMoney
			// and the three stone categories through UsePanzerSoul. Other cost categories leave
			// the header unchanged.
			switch ((ItemCategory)button.item.category)
			{
			case ItemCategory.eGameMoney:
				user.UseMoney(button.num);
				break;
			case ItemCategory.eBasseStone:
			case ItemCategory.eChargeStone:
			case ItemCategory.eFreeStone:
				user.UsePanzerSoul(button.num);
				break;
			}
		}

		// 演出の後は結果のメニューで戻ってくる. 演出は履歴に残さない.
		ChangeScene(SceneName.GachaMovie, new SceneParam((int)EMenu.eResult, m_CtrlParam), true, false);
	}

	#endregion
}
