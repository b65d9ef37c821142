/*
 * Shows one entry in a PvP list: either an open battle room with its rule, an optional recruit
 * condition and a live remaining-time countdown, or a past battle with its date, friend marker and
 * result icon. OnItemShow fills the widgets from a Data value and stores the row index and click
 * callback, and OnClickButton later passes that index back through the callback. Each item owns a
 * CountDownTimer, created in Awake, whose count events rewrite the remaining-time label. Disable
 * and Enable carry the countdown across hiding by recording the count and real time on hide and
 * subtracting the elapsed whole seconds on show.
 */
using UnityEngine;

public class PvpMenuUserListItem : ListItemGeneric<PvpMenuUserListItem.Data> {
    //=============================================
	// データ
	//=============================================
	public enum EDispMode{
		eRival			= 0,
		eRivalCondition	,	// 募集状態あり
		eLog			,
	}
	/// <summary>
	/// Per-row input: mode picks which child layout is shown, roomData supplies every displayed
	/// value, and onClickFunction receives the row index on click.
	/// </summary>
	public struct Data
	{
		public EDispMode			mode;						//<!表示モード
		public BattleRoomData		roomData;					//<!ルームデータ
		public System.Action<int>	onClickFunction;			//<!ボタンを押した際の挙動
	};

	[SerializeField, DisplayName("ユーザーテクスチャ")]
	private UITexture m_uiUserTexture;
	[SerializeField, DisplayName("ユーザー名")]
	private UILabel m_uiUserName;
	[SerializeField, DisplayName("ユーザーレベル")]
	private UILabel m_uiUserLevel;
	[SerializeField, DisplayName("ユーザーランク")]
	private UILabel m_uiUserRank;

	[SerializeField, BeginGroup("ライバル選択"),DisplayName("ライバル選択親オブジェクト")]
	private GameObject m_objBattle;
	[SerializeField, DisplayName("募集状態")]
	private UILabel m_uiBattleCondition;
	[SerializeField, DisplayName("バトルタイプ")]
	private UILabel m_uiBattleType;
	[SerializeField, EndGroup, DisplayName("残り時間")]
	private UILabel m_uiBattleTime;


	[SerializeField, DisplayName("フレンドオブジェクト"),BeginGroup("対戦履歴")]
	private GameObject m_objFriend;
	[SerializeField, DisplayName("対戦履歴親オブジェクト")]
	private GameObject m_objLog;
	[SerializeField, DisplayName("バトル時間")]
	private UILabel m_uiLogBattleTime;
	[SerializeField, EndGroup, DisplayName("勝敗スプライト")]
	private UISprite m_uiLogResult;

	//------------
	private int itemId;

	private CountDownTimer m_Timer;
	/// <summary>
	/// Timer count captured by Disable; Enable subtracts the hidden time from it and then clears it
	/// to 0.
	/// </summary>
	private int m_DesableCount;

	private System.Action<int> m_ClickButtonFunction;


	/// <summary>
	/// The timer is added and subscribed here, so it already exists when OnItemShow, Enable and
	/// CountUpdate use it.
	/// </summary>
	public void Awake()
	{
		m_Timer = this.gameObject.AddComponent<CountDownTimer>();
		m_Timer.m_CountEvent += CountUpdate;
		m_Timer.m_EndEvent += CountEnd;
	}
	/// <summary>
	/// Removes both handlers so the timer, which lives on the same GameObject, stops calling into
	/// this item.
	/// </summary>
	public void OnDestroy()
	{
		m_Timer.m_CountEvent -= CountUpdate;
		m_Timer.m_EndEvent -= CountEnd;
	}
	/// <summary>
	/// Depends on a preceding Disable having stored the hide time and count. Both are cleared after
	/// use, so the saved values apply only once, and the times are truncated to whole seconds.
	/// </summary>
	public void Enable()
	{
		this.gameObject.SetActive(true);

		int curTime = (int)Time.realtimeSinceStartup;
		int Second = curTime - m_DesableTime;

		m_Timer.Reset();
		// Uses the count saved in Disable, less the seconds spent hidden. E.g. count 250 at
		// disable, hidden 20 s: 250 - 20 = 230.
		m_Timer.SetCount( (m_DesableCount - Second));
		m_DesableTime = -1;
		m_DesableCount = 0;

	}
	/// <summary>
	/// Real time in whole seconds when the item was hidden, or -1 when no hide is pending.
	/// </summary>
	private int m_DesableTime = -1;
	/// <summary>
	/// Hides the item and records the hide time and current count for Enable. The count is read
	/// only when the timer exists.
	/// </summary>
	public void Disable()
	{
		this.gameObject.SetActive(false);

		m_DesableTime = (int)Time.realtimeSinceStartup; 

		if( m_Timer != null)
		{
			m_DesableCount = m_Timer.GetCount();
		}

	}

	/// <summary>
	/// アイテムを表示
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		itemId = index;

		AppUtil.ChangeCharaTexture(m_uiUserTexture, item.roomData.owner_profile.leader_resource, LantaTec.ECharaTextureType.eFIconL, item.roomData.owner_profile.leader_resource_type);
		m_uiUserName.SafeText(item.roomData.owner_profile.name);
		m_uiUserLevel.SafeText(item.roomData.owner_profile.level.ToString());
		m_uiUserRank.SafeText(item.roomData.owner_profile.TeamRank);

		// Reset runs in every mode, but only the rival modes then load a new count.
		m_Timer.Reset();

		PvpMenuUserListItem.EDispMode mode = item.mode;
		switch (mode)
		{
			case EDispMode.eRival:
			case EDispMode.eRivalCondition:
				{
					m_objBattle.SetActive(true);
					m_objLog.SetActive(false);

					// A rule_type of 1 selects one battle-type text, and any other value selects
					// the other.
					m_uiBattleType.SafeText(DrariLia.TextData.GetText("PvpMenu", ((item.roomData.rule_type == 1)? 180310:180300) ));

					if (mode == EDispMode.eRivalCondition)
					{
						// The recruit text id is a base id offset by recruit_type - 1; e.g.
						// recruit_type 3 reads base + 2.
						m_uiBattleCondition.SafeText(DrariLia.TextData.GetText("PvpMenu", (180400 + (item.roomData.recruit_type - 1)) ));
						m_uiBattleCondition.gameObject.SetActive(true);
					}
					else
					{
						m_uiBattleCondition.gameObject.SetActive(false);
					}
					//--------------時間---
					m_Timer.SetCount(item.roomData.left_time);

					// The label is written here so it shows left_time at once, and CountUpdate
					// rewrites it from the timer's count afterwards.
					m_uiBattleTime.SafeText(CMNUtil.StrDateTimeMS(item.roomData.left_time));
				}
				break;
			case EDispMode.eLog:
				{
					m_objBattle.SetActive(false);
					m_objLog.SetActive(true);
					if (item.roomData.register) {
						m_objFriend.gameObject.SetActive(true);
					}
					else {
						m_objFriend.gameObject.SetActive(false);
					}
					m_uiLogBattleTime.SafeText(CMNUtil.StrDateYMD_Local(item.roomData.play_date_timestamp) + "\n" + CMNUtil.StrDateTimeHM_Local(item.roomData.play_date_timestamp));
					// Result 1 shows the win sprite, 0 and 3 the lose sprite, and 2 the draw
					// sprite. Any other value leaves the sprite from an earlier show.
					switch(item.roomData.result){
						case 1:
							m_uiLogResult.spriteName = "mrk_icon_win";
							break;
						case 0:
						case 3:
							m_uiLogResult.spriteName = "mrk_icon_lose";
							break;
						case 2:
							m_uiLogResult.spriteName = "mrk_icon_draw";
							break;
					}
				}
				break;
		}
		// The callback is replaced on every show, so a recycled row reports clicks to the newest
		// Data.
		m_ClickButtonFunction = item.onClickFunction;
	}

	/// <summary>
	/// Handler for the timer's count event, formatting the timer's current count into the room's
	/// time label.
	/// </summary>
	private void CountUpdate()
	{
		m_uiBattleTime.SafeText(CMNUtil.StrDateTimeMS(m_Timer.GetCount()));
	}
	private void CountEnd()
	{

	}

	/// <summary>
	/// アイテムを非表示
	/// </summary>
	protected override void OnItemHide(int index, Data item)
	{
	}
	/// <summary>
	/// アイテムの内容を破棄
	/// </summary>
	protected override void OnItemRelease(int index, Data item) {
	}


    //==============================================================
    // イベントインターフェース
    //==============================================================
	public void OnClickButton()
	{
		// A click before any OnItemShow, or with a null onClickFunction, does nothing.
		if (m_ClickButtonFunction != null)
		{
			m_ClickButtonFunction(itemId);
		}
	}

}
