/*
 * Shows one character card in a list and fills its name, level, image, five parameter groups,
 * rarity, two skill groups, a condition label and a protect toggle from a CharaData. The parent
 * adapter drives it through OnItemShow and OnItemHide, passing a Data struct with the display
 * mode, selection state and two callbacks. SetData decides per mode whether the button is enabled
 * and which condition message is shown. A click asks the caller's callback, whose return value
 * selects the item with a number or deselects it and renumbers the others. Two static comparers
 * order Data rows by the sort type stored in RuntimeData.
 */
using UnityEngine;

using System;

using LantaTec;

/// <summary>
/// 生徒一覧リスト用のスクリプト
/// </summary>
public class CharaCatalogListItem : CmnUnloadListItem<CharaCatalogListItem.Data>
{
	/// <summary>
	/// 情報データ
	/// </summary>
	public class SettingData
	{
		/// <summary>
		/// 選択可能
		/// </summary>
		public bool enable;
		/// <summary>
		/// 表示テキスト
		/// </summary>
		public string text;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SettingData(bool _enable, string _text)
		{
			enable = _enable;
			text = _text;
		}
	}

	/// <summary>
	/// グループラベルのパラメータ構造体
	/// </summary>
	[System.Serializable]
	public struct GroupLabelStatus
	{
		/// <summary>
		/// タイトル
		/// </summary>
		[DisplayName("タイトル")]
		public UILabel m_LabelTitle;
		/// <summary>
		/// 値
		/// </summary>
		[DisplayName("値")]
		public UILabel m_LabelValue;

		/// <summary>
		/// データ設定
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="value">値</param>
		public void SetData(string title, int value)
		{
			// The value is shown with a plain int ToString, so 1200 appears as "1200" with no
			// grouping.
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value.ToString());
		}
	}

	/// <summary>
	/// グループラベルのスキル構造体
	/// </summary>
	[System.Serializable]
	public struct GroupLabelSkill
	{
		/// <summary>
		/// 名称
		/// </summary>
		[DisplayName("名称")]
		public UILabel m_LabelName;
		/// <summary>
		/// 効果
		/// </summary>
		[DisplayName("効果")]
		public UILabel m_LabelEffect;
		/// <summary>
		/// レベル
		/// </summary>
		[DisplayName("レベル")]
		public UILabel m_LabelLevel;

		/// <summary>
		/// データ設定
		/// </summary>
		/// <param name="data">スキルデータ</param>
		public void SetData(SkillData data)
		{
			// A missing skill shows dashes in every label, level included, so the labels don't
			// keep text from the previously shown data.
			if (data == null)
			{
				m_LabelName.SafeText("-");
				m_LabelEffect.SafeText("-");

				string level = "Lv(-/-)";
				m_LabelLevel.SafeText(level);
			}
			else
			{
				m_LabelName.SafeText(data.Name);
				m_LabelEffect.SafeText(data.Description);

				// {0:D} prints a plain integer, so level 3 of max 10 gives "Lv(3/10)".
				string level = string.Format("Lv({0:D}/{1:D})", data.level, data.max_level);
				m_LabelLevel.SafeText(level);
			}
		}
	}

	/// <summary>
	/// The display mode of the list; SetData uses it to decide whether the selection cursor may
	/// show and whether the button and protect toggle take input.
	/// </summary>
	public enum EDispMode : int
	{
		eCatalog = 0,
		eSell,
		eSkillUp,
		eAwake,
		eSource,
		eDestination,
	}

	/// <summary>
	/// Indexes into m_ObjInfoArray; eMax is the count and the array size, and ChangeDispInfo
	/// activates only the entry whose index matches.
	/// </summary>
	public enum EDispInfo : int
	{
		eInfo1 = 0,
		eInfo2,
		eMax,
	}

	/// <summary>
	/// Row data kept in the parent adapter; it is a struct, so each change must be written back
	/// through parentAdapter[i] or ItemData, as the methods below do.
	/// </summary>
	public struct Data
	{
		public EDispMode mode;
		public EDispInfo info;
		public SettingData setting;
		public bool selected;
		/// <summary>
		/// Order in which this row was selected: OnItemShow shows 0 as 1, OnClickButton sets -1 on
		/// deselect and ChangeDispMode resets it to 0.
		/// </summary>
		public int selectNumber;
		/// <summary>
		/// 読み込むデータ
		/// </summary>
		public CharaData data;
		/// <summary>
		/// 操作時に呼ばれるコールバック関数
		/// 1番目の引数：int -> キャラID（クリックされた時のみ使用する）
		/// 2番目の引数・ bool -> BindData.selectedの値
		/// </summary>
		public Func<int, bool, int> onClickFunction;
		/// <summary>
		/// アイテム表示時に呼ばれるコールバック関数
		/// 1番目の引数：index    -> リストのインデックス番号
		/// 2番目の引数 ：CharaData -> 表示に使うデータ
		/// </summary>
		public Func<int, CharaData, SettingData> onItemShowFuction;
	}

	/// <summary>
	/// Adapter index of the row this item last showed, set in OnItemShow; SelectedItem uses it to
	/// tell this row from the others.
	/// </summary>
	private int itemId = 0;

	/// <summary>
	/// 選択カーソル
	/// </summary>
	[DisplayName("選択カーソル")]
	[SerializeField]
	private GameObject m_ObjSelect = null;
	/// <summary>
	/// 選択カーソルのラベル
	/// </summary>
	private UILabel m_LabelSelect = null;
	/// <summary>
	/// リストアイテムボタン
	/// </summary>
	[SerializeField]
	private UIButton m_ButtonListItem = null;
	/// <summary>
	/// 生徒名
	/// </summary>
	[DisplayName("生徒名")]
	[SerializeField]
	private UILabel m_LabelName = null;
	/// <summary>
	/// 生徒レベル
	/// </summary>
	[DisplayName("生徒レベル")]
	[SerializeField]
	private UILabel m_LabelLevel = null;
	/// <summary>
	/// 生徒画像
	/// </summary>
	[DisplayName("生徒画像")]
	[SerializeField]
	private UITexture m_TexChara = null;
	/// <summary>
	/// 車長
	/// </summary>
	[DisplayName("車長")]
	[SerializeField, BeginGroup("パラメータ")]
	private GroupLabelStatus m_GroupAttack = new GroupLabelStatus();
	/// <summary>
	/// 操縦手
	/// </summary>
	[DisplayName("操縦手")]
	[SerializeField]
	private GroupLabelStatus m_GroupDefence = new GroupLabelStatus();
	/// <summary>
	/// 通信手
	/// </summary>
	[DisplayName("通信手")]
	[SerializeField]
	private GroupLabelStatus m_GroupEvade = new GroupLabelStatus();
	/// <summary>
	/// 砲手
	/// </summary>
	[DisplayName("砲手")]
	[SerializeField]
	private GroupLabelStatus m_GroupHit = new GroupLabelStatus();
	/// <summary>
	/// 装填手
	/// </summary>
	[DisplayName("装填手")]
	[SerializeField]
	private GroupLabelStatus m_GroupLoadSpeed = new GroupLabelStatus();
	/// <summary>
	/// レア度
	/// </summary>
	[DisplayName("レア度")]
	[SerializeField, EndGroup]
	private CharaRarity m_Rarity = null;
	/// <summary>
	/// チームスキル
	/// </summary>
	[DisplayName("チームスキル")]
	[SerializeField, BeginGroup("スキル")]
	private GroupLabelSkill m_GroupTeam = new GroupLabelSkill();
	/// <summary>
	/// 隊長スキル
	/// </summary>
	[DisplayName("隊長スキル")]
	[SerializeField, EndGroup]
	private GroupLabelSkill m_GroupLeader = new GroupLabelSkill();
	/// <summary>
	/// 状態
	/// </summary>
	[DisplayName("状態")]
	[SerializeField]
	private GameObject m_ObjCondition = null;
	/// <summary>
	/// 表示情報(GameObject)
	/// </summary>
	[DisplayName("表示情報(GameObject)")]
	[SerializeField]
	private GameObject[] m_ObjInfoArray = new GameObject[(int)EDispInfo.eMax];
	/// <summary>
	/// 状態ラベル
	/// </summary>
	private UILabel m_LabelCondition = null;
	/// <summary>
	/// 保護ボタン
	/// </summary>
	[DisplayName("保護ボタン")]
	[SerializeField]
	private ProtectButton m_Protect = null;
	/// <summary>
	/// 表示モード
	/// </summary>
	private EDispMode m_DispMode = EDispMode.eCatalog;
	/// <summary>
	/// 表示中のデータ
	/// </summary>
	private CharaData m_CharaData = null;

	/// <summary>
	/// クリックボタンに呼ばれる関数
	/// </summary>
	private Func<int, bool, int> m_ClickButtonFunction = null;

	/// <summary>
	/// 初期化時に呼ばれる関数
	/// </summary>
	protected override void Awake()
	{
		// Shows the first info panel by default until OnItemShow applies the row's own info.
		ChangeDispInfo((int)EDispInfo.eInfo1);

		if (m_ObjSelect != null)
		{
			// The cursor's label receives the selection number in OnItemShow.
			m_LabelSelect = m_ObjSelect.GetComponentInChildren<UILabel>();
		}
		if (m_ObjCondition != null)
		{
			// Activated first because Unity's GetComponentInChildren returns only components on
			// active objects; SetData hides the object again.
			m_ObjCondition.SafeActive(true);
			m_LabelCondition = m_ObjCondition.GetComponentInChildren<UILabel>();
		}

		// The character texture is given to the base class before base.Awake runs, so it is
		// already assigned when the base initialises.
		m_MainTexture = m_TexChara;

		// 基底クラスの初期化
		base.Awake();
	}

	/// <summary>
	/// データを設定する
	/// </summary>
	/// <param name="chara">キャラデータ</param>
	public void SetData(CharaData chara, EDispMode mode, bool selected = false, SettingData setting = null)
	{
		// The mode is kept so OnToggleValueChange can run SetData again with the same mode.
		m_DispMode = mode;
		// In catalog, skill-up and awake modes the cursor never shows, whatever the caller passed.
		switch (m_DispMode)
		{
			case EDispMode.eCatalog:
			case EDispMode.eSkillUp:
			case EDispMode.eAwake:
				selected = false;
				break;
		}

        // The cursor is updated before the null check, so a null chara still changes the cursor
        // but leaves every other label as it was.
        m_ObjSelect.SafeActive(selected);

		if (chara == null)
		{
			return;
		}

        m_CharaData = chara;

		m_LabelName.SafeText(m_CharaData.name);

		// Level 12 of LevelMax 50 gives "Lv 12/50".
		string level = "Lv " + m_CharaData.Level + "/" + m_CharaData.LevelMax;
		m_LabelLevel.SafeText(level);

		string path = AppUtil.GetPathCharaTexture(m_CharaData.resource, ECharaTextureType.eFull, m_CharaData.resource_type);
		// OnItemHide rebuilds this same path from the row data, so show and hide receive matching
		// values.
		this.OnItemShowFunc(path);

		m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21300), m_CharaData.Attack);
		m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21304), m_CharaData.Defense);
		m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21301), m_CharaData.Evade);
		m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21302), m_CharaData.Hit);
		m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21303), m_CharaData.LoadSpeed);

		m_Rarity.SetRarity(m_CharaData.rarity);

		m_GroupTeam.SetData(m_CharaData.TeamSkill);
		m_GroupLeader.SetData(m_CharaData.LeaderSkill);

		// 表示状態変更
		m_ObjCondition.SafeActive(false);

		if (m_Protect != null)
		{
			// The toggle mirrors IsProtect; in sell and source modes its collider is off, so it
			// takes no touches.
			m_Protect.Value = m_CharaData.IsProtect;

			m_Protect.SetData(m_CharaData.category, m_CharaData.card_id, OnToggleValueChange);
			if (m_DispMode == EDispMode.eSell || m_DispMode == EDispMode.eSource)
			{
				m_Protect.ColliderEnabled = false;
			}
			else
			{
				m_Protect.ColliderEnabled = true;
			}
		}

		// The button and its collider are re-enabled on every call, because an earlier call in
		// source mode may have turned them off on this same item.
		if (m_ButtonListItem != null)
		{
			m_ButtonListItem.enabled = true;
			BoxCollider listCollider = m_ButtonListItem.GetComponent<BoxCollider>();
			if (listCollider != null)
			{
				listCollider.enabled = true;
			}
			m_ButtonListItem.isEnabled = true;

			// 選択処理を無効化する場合
			if (m_DispMode == EDispMode.eCatalog)
			{
			}
			else if (m_DispMode == EDispMode.eSource)
			{
				// In source mode the button script and collider are off, so the row can't be
				// clicked, while isEnabled stays true.
				m_ButtonListItem.enabled = false;
				BoxCollider collider = m_ButtonListItem.GetComponent<BoxCollider>();
				if (collider != null)
				{
					collider.enabled = false;
				}
			}
			else
			{
				// Each remaining mode picks a condition message and whether the button is enabled;
				// an empty message means none.
				string msg = string.Empty;
				bool enable = true;
				switch (m_DispMode)
				{
					// This enable = false only takes effect below when a message is found or a
					// setting is given.
					case EDispMode.eSell:
						{
							// 選択不可
							enable = false;
						}
						break;
					case EDispMode.eSkillUp:
						{
							// A null team skill is checked first, so IsLimitLevel is read only on
							// an existing skill.
							if (m_CharaData.TeamSkill == null)
							{
								msg = DrariLia.TextData.GetText("Common", 20011);
								enable = false;
							}
							else if (m_CharaData.TeamSkill.IsLimitLevel)
							{
								msg = DrariLia.TextData.GetText("Common", 20012);
								enable = false;
							}
						}
						break;
					case EDispMode.eAwake:
						{
							// The awake limit takes precedence over the caller's setting.
							if (m_CharaData.IsLimitAwake)
							{
								msg = DrariLia.TextData.GetText("Common", 20016);
								enable = false;
							}
							else if (setting != null)
							{
								msg = setting.text;
								enable = setting.enable;
							}
						}
						break;

					case EDispMode.eDestination:
						{
							// An already selected row stays enabled even when setting.enable is
							// false; with no setting the row is disabled.
							if (setting != null)
							{
								msg = setting.text;
								enable = setting.enable || selected;
							}
							else
							{
								enable = false;
							}
						}
						break;
				}

				// A mode message wins; otherwise the protect message, then the platoon message, is
				// used, and only in destination mode do these also disable the button.
				if (string.IsNullOrEmpty(msg))
				{
					if (m_CharaData.IsProtect)
					{
						msg = DrariLia.TextData.GetText("Common", 20008);
						if (m_DispMode == EDispMode.eDestination)
						{
							enable = false;
						}
					}
					else if (m_CharaData.IsAffiliationPlatoon)
					{
						msg = DrariLia.TextData.GetText("Common", 20010);
						if (m_DispMode == EDispMode.eDestination)
						{
							enable = false;
						}
					}
				}

				// For example, skill-up mode with a null team skill shows that message and
				// disables the button.
				if (!string.IsNullOrEmpty(msg))
				{
					m_ObjCondition.SafeActive(true);
					m_LabelCondition.SafeText(msg);

					m_ButtonListItem.isEnabled = enable;
				}
				else if (setting != null)
				{
					m_ButtonListItem.isEnabled = enable;
				}
			}
		}
	}

	/// <summary>
	/// 表示時に呼ばれる
	/// </summary>
	/// <param name="index"></param>
	/// <param name="item"></param>
	protected override void OnItemShow(int index, Data item)
	{
		// Index and click callback are stored for OnClickButton and SelectedItem.
		itemId = index;
		m_ClickButtonFunction = item.onClickFunction;

		if (item.onItemShowFuction != null)
		{
			// item is a struct copy, so the returned setting changes only this call's data, not
			// the row stored in the adapter.
			item.setting = item.onItemShowFuction(index, item.data);
		}

		SetData(item.data, item.mode, item.selected, item.setting);

		if (item.selected)
		{
			// A number of 0 is shown as 1; number 3 is formatted into the Common text as "3".
			int number = (item.selectNumber == 0) ? 1 : item.selectNumber;
			string nextStr = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007), new string[] { number.ToString() });
			m_LabelSelect.SafeText(nextStr);
		}

		// The info panel is switched after SetData, so the row's info overrides the default set in
		// Awake.
		ChangeDispInfo((int)item.info);
	}

	/// <summary>
	/// 非表示時に呼ばれる
	/// </summary>
	/// <param name="index"></param>
	/// <param name="item"></param>
	protected override void OnItemHide(int index, Data item)
	{
		// Builds the path from item.data the same way SetData does, so item.data must not be null
		// here.
		string path = AppUtil.GetPathCharaTexture(item.data.resource, ECharaTextureType.eFull, item.data.resource_type);
		this.OnItemHideFunc(path);
	}

	/// <summary>
	/// リリース時に呼ばれる
	/// </summary>
	/// <param name="index"></param>
	/// <param name="item"></param>
	protected override void OnItemRelease(int index, Data item)
	{
	}

	/// <summary>
	/// 選択中のアイテムを変更する
	/// </summary>
	/// <param name="selected"></param>
	private void SelectedItem(bool selected)
	{
		// Sets this row's selected flag and clears it on every other row, writing each struct copy
		// back into the adapter.
		for (int i = 0, count = parentAdapter.ItemCount; i < count; ++i)
		{
			Data itemData = (Data)parentAdapter[i];
            if (i == itemId)
            {
				itemData.selected = selected;
			}
			else
			{
				itemData.selected = false;
			}
			parentAdapter[i] = itemData;
		}
	}

	/// <summary>
	/// ボタンを押した時のクリック処理
	/// </summary>
	public void OnClickButton()
	{
		if (m_ClickButtonFunction != null)
		{
			if (ItemData.data != null)
			{
				int charaId = ItemData.data.card_id;
				// The callback gets the card id and the requested state, the inverse of the
				// current one; a negative return deselects, a positive one is the new select
				// number, and zero changes nothing.
				int value = m_ClickButtonFunction(charaId, !ItemData.selected);

				Data item = this.ItemData;
				if (value < 0)
				{
					// 外れる場合

					// 外れた番号以下の選択番号を再設定
					for (int i = 0, count = parentAdapter.ItemCount; i < count; ++i)
					{
						Data itemData = (Data)parentAdapter[i];
						if (itemData.selected)
						{
							if (itemData.selectNumber > item.selectNumber)
							{
								itemData.selectNumber = itemData.selectNumber - 1;
								parentAdapter[i] = itemData;
							}
						}
					}

					// The row is written back with number -1, which the renumbering above treats
					// as below every selected row.
					item.selected = false;
					item.selectNumber = -1;
					this.ItemData = item;
				}
				else if (value > 0)
				{
					// A positive value toggles selected and stores the callback's number.
					item.selected = !item.selected;
					item.selectNumber = value;
					this.ItemData = item;
				}
			}
		}
	}

	/// <summary>
	/// ソート用の比較
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public static int Compare(Data x, Data y)
	{
		// A null data on either side returns -1 without looking at any key.
		if (x.data == null || y.data == null)
		{
			return -1;
		}

		int keyX = 0;
		int keyY = 0;

		// The sort type is read on every call, so a new value in RuntimeData takes effect at the
		// next sort.
		ESortTypeParam sortType = (ESortTypeParam)RuntimeData.CharaCatalogSortTypeParam;
		bool isSortUp = true;

		switch (sortType)
		{
			case ESortTypeParam.eDateUp:
			case ESortTypeParam.eDateDown:
				{
					keyX = x.data.card_id;
					keyY = y.data.card_id;
					// Here isSortUp is true for eDateDown, whereas the other pairs ascend for
					// their Up value, so eDateDown orders by ascending card_id.
					isSortUp = (sortType == ESortTypeParam.eDateDown);
				}
				break;

			case ESortTypeParam.eRankUp:
			case ESortTypeParam.eRankDown:
				{
					keyX = x.data.rarity;
					keyY = y.data.rarity;
					isSortUp = (sortType == ESortTypeParam.eRankUp);
				}
				break;

			case ESortTypeParam.eLevelUp:
			case ESortTypeParam.eLevelDown:
				{
					keyX = x.data.Level;
					keyY = y.data.Level;
					isSortUp = (sortType == ESortTypeParam.eLevelUp);
				}
				break;

			case ESortTypeParam.eAttackUp:
			case ESortTypeParam.eAttackDown:
				{
					keyX = x.data.Attack;
					keyY = y.data.Attack;
					isSortUp = (sortType == ESortTypeParam.eAttackUp);
				}
				break;

			case ESortTypeParam.eEvadeUp:
			case ESortTypeParam.eEvadeDown:
				{
					keyX = x.data.Evade;
					keyY = y.data.Evade;
					isSortUp = (sortType == ESortTypeParam.eEvadeUp);
				}
				break;

			case ESortTypeParam.eHitUp:
			case ESortTypeParam.eHitDown:
				{
					keyX = x.data.Hit;
					keyY = y.data.Hit;
					isSortUp = (sortType == ESortTypeParam.eHitUp);
				}
				break;

			case ESortTypeParam.eDefenseUp:
			case ESortTypeParam.eDefenseDown:
				{
					keyX = x.data.Defense;
					keyY = y.data.Defense;
					isSortUp = (sortType == ESortTypeParam.eDefenseUp);
				}
				break;

			case ESortTypeParam.eLoadSpeedUp:
			case ESortTypeParam.eLoadSpeedDown:
				{
					keyX = x.data.LoadSpeed;
					keyY = y.data.LoadSpeed;
					isSortUp = (sortType == ESortTypeParam.eLoadSpeedUp);
				}
				break;

			case ESortTypeParam.eUniqueIDUp:
			case ESortTypeParam.eUniqueIDDown:
				{
					keyX = x.data.character_id;
					keyY = y.data.character_id;
					isSortUp = (sortType == ESortTypeParam.eUniqueIDUp);
				}
				break;

			case ESortTypeParam.ePriceUp:
			case ESortTypeParam.ePriceDown:
				{
					keyX = x.data.sell_price;
					keyY = y.data.sell_price;
					isSortUp = (sortType == ESortTypeParam.ePriceUp);
				}
				break;

			case ESortTypeParam.eSkillLvUp:
			case ESortTypeParam.eSkillLvDown:
				{
					// A character without a team skill gets -1, so it falls below any real skill
					// level.
					if (x.data.TeamSkill != null)
					{
						keyX = x.data.team_skill_level;
					}
					else
					{
						keyX = -1;
					}

					if (y.data.TeamSkill != null)
					{
						keyY = y.data.team_skill_level;
					}
					else
					{
						keyY = -1;
					}
					isSortUp = (sortType == ESortTypeParam.eSkillLvUp);
				}
				break;

			case ESortTypeParam.eAwakeLvUp:
			case ESortTypeParam.eAwakeLvDown:
				{
					// A character whose AwakeLevelMax is 0 gets -1 and falls below any awaken
					// step.
					if (x.data.AwakeLevelMax > 0)
					{
						keyX = x.data.awaken_step;
					}
					else
					{
						keyX = -1;
					}

					if (y.data.AwakeLevelMax > 0)
					{
						keyY = y.data.awaken_step;
					}
					else
					{
						keyY = -1;
					}
					isSortUp = (sortType == ESortTypeParam.eAwakeLvUp);
				}
				break;

            case ESortTypeParam.eSchoolUp:
            case ESortTypeParam.eSchoolDown:
                {
                    keyX = x.data.school_id;
                    keyY = y.data.school_id;
                    isSortUp = (sortType == ESortTypeParam.eSchoolUp);
                }
                break;
		}

		// Ties fall back to item_id in the same direction, then to card_id always descending; a
		// sort type not handled above leaves both keys 0 and goes straight to this fallback.
		if (keyX == keyY)
		{
			keyX = x.data.item_id;
			keyY = y.data.item_id;

			if (keyX == keyY)
			{
				keyX = x.data.card_id;
				keyY = y.data.card_id;
				isSortUp = false;
			}
		}

		// Ascending returns -1 when x is smaller; descending returns 1, so x = 10 and y = 20 on
		// card_id puts 20 first.
		if (isSortUp)
		{
			if (keyX < keyY)
			{
				return -1;
			}
			else if (keyX > keyY)
			{
				return 1;
			}
		}
		else
		{
			if (keyX < keyY)
			{
				return 1;
			}
			else if (keyX > keyY)
			{
				return -1;
			}
		}

		return 0;
	}

	/// <summary>
	/// ソート用の比較(育成素材)
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public static int CompareMaterial(Data x, Data y)
	{
		// Same rules as Compare, but the sort type comes from CharaMaterialSortTypeParam, and the
		// price, skill, awake and school types have no case, so they sort only by the fallback
		// keys.
		if (x.data == null || y.data == null)
		{
			return -1;
		}

		int keyX = 0;
		int keyY = 0;

        ESortTypeParam sortType = (ESortTypeParam)RuntimeData.CharaMaterialSortTypeParam;
		bool isSortUp = true;

		switch (sortType)
		{
			case ESortTypeParam.eDateUp:
			case ESortTypeParam.eDateDown:
				{
					keyX = x.data.card_id;
					keyY = y.data.card_id;
					isSortUp = (sortType == ESortTypeParam.eDateDown);
				}
				break;

			case ESortTypeParam.eRankUp:
			case ESortTypeParam.eRankDown:
				{
					keyX = x.data.rarity;
					keyY = y.data.rarity;
					isSortUp = (sortType == ESortTypeParam.eRankUp);
				}
				break;

			case ESortTypeParam.eLevelUp:
			case ESortTypeParam.eLevelDown:
				{
					keyX = x.data.Level;
					keyY = y.data.Level;
					isSortUp = (sortType == ESortTypeParam.eLevelUp);
				}
				break;

			case ESortTypeParam.eAttackUp:
			case ESortTypeParam.eAttackDown:
				{
					keyX = x.data.Attack;
					keyY = y.data.Attack;
					isSortUp = (sortType == ESortTypeParam.eAttackUp);
				}
				break;

			case ESortTypeParam.eEvadeUp:
			case ESortTypeParam.eEvadeDown:
				{
					keyX = x.data.Evade;
					keyY = y.data.Evade;
					isSortUp = (sortType == ESortTypeParam.eEvadeUp);
				}
				break;

			case ESortTypeParam.eHitUp:
			case ESortTypeParam.eHitDown:
				{
					keyX = x.data.Hit;
					keyY = y.data.Hit;
					isSortUp = (sortType == ESortTypeParam.eHitUp);
				}
				break;

			case ESortTypeParam.eDefenseUp:
			case ESortTypeParam.eDefenseDown:
				{
					keyX = x.data.Defense;
					keyY = y.data.Defense;
					isSortUp = (sortType == ESortTypeParam.eDefenseUp);
				}
				break;

			case ESortTypeParam.eLoadSpeedUp:
			case ESortTypeParam.eLoadSpeedDown:
				{
					keyX = x.data.LoadSpeed;
					keyY = y.data.LoadSpeed;
					isSortUp = (sortType == ESortTypeParam.eLoadSpeedUp);
				}
				break;

			case ESortTypeParam.eUniqueIDUp:
			case ESortTypeParam.eUniqueIDDown:
				{
					keyX = x.data.character_id;
					keyY = y.data.character_id;
					isSortUp = (sortType == ESortTypeParam.eUniqueIDUp);
				}
				break;
		}

		if (keyX == keyY)
		{
			keyX = x.data.item_id;
			keyY = y.data.item_id;

			if (keyX == keyY)
			{
				keyX = x.data.card_id;
				keyY = y.data.card_id;
				isSortUp = false;
			}
		}

		if (isSortUp)
		{
			if (keyX < keyY)
			{
				return -1;
			}
			else if (keyX > keyY)
			{
				return 1;
			}
		}
		else
		{
			if (keyX < keyY)
			{
				return 1;
			}
			else if (keyX > keyY)
			{
				return -1;
			}
		}

		return 0;
	}

	/// <summary>
	/// 表示モード変更
	/// </summary>
	/// <param name="mode"></param>
	private void ChangeDispMode(EDispMode mode)
	{
		// Setting the current mode again does nothing; a new mode is written to every row,
		// clearing selection and setting numbers to 0.
		if (m_DispMode == mode)
		{
			return;
		}

		m_DispMode = mode;

		for (int i = 0, count = parentAdapter.ItemCount; i < count; ++i)
		{
			Data itemData = (Data)parentAdapter[i];
			itemData.mode = mode;
			itemData.selected = false;
			itemData.selectNumber = 0;
			parentAdapter[i] = itemData;
		}
	}

	/// <summary>
	/// 表示情報変更
	/// </summary>
	/// <param name="info"></param>
	public void ChangeDispInfo(int info)
	{
		// Only the entry equal to info is activated; a value such as eMax hides them all, and the
		// array needs at least eMax entries.
		if (m_ObjInfoArray != null)
		{
			for (int i = 0; i < (int)EDispInfo.eMax; ++i)
			{
				m_ObjInfoArray[i].SafeActive(i == info);
			}
		}
	}

	/// <summary>
	/// 保護ボタンの値が変わったときに呼ばれる関数
	/// </summary>
	/// <param name="value"></param>
	public void OnToggleValueChange(bool value)
	{
		// The change is written into the CharaData object this item shows.
		if (m_CharaData != null)
		{
			m_CharaData.IsProtect = value;
		}

		// SetData runs again so the protect message and button state follow the new value; with a
		// null m_CharaData it only updates the cursor.
		SetData(m_CharaData, m_DispMode, ItemData.selected, ItemData.setting);

		if (ItemData.selected)
		{
			// For a selected row, the click path asks the callback to deselect it, because
			// OnClickButton passes the inverse of selected.
			OnClickButton();
		}
	}
}
