/*
 * Renders one row of a PvP event ranking list and forwards taps on it. OnItemShow keeps the row's
 * user record and callback in fields. It picks one of five inspector-wired RankingGroup layouts
 * (first, second, third, the local player, or anyone else), activates only that one, and fills its
 * labels and leader icon from the record. OnClickButton later hands the kept record to the kept
 * callback, so it relies on OnItemShow having run for the current row.
 */
using UnityEngine;
using DW;
using LantaTec;

/// <summary>
/// [PVPメニュー]イベントランキングアイテム.
/// </summary>
public class PvpMenuEventRankingItem : ListItemGeneric<PvpMenuEventRankingItem.Data>
{
	#region InspectorFields

	/// <summary>
	/// 1位詳細グループ.
	/// </summary>
	[SerializeField, DisplayName("1位"), EditorReadOnly]
	private RankingGroup m_FirstItem = null;

	/// <summary>
	/// 2位詳細グループ.
	/// </summary>
	[SerializeField, DisplayName("2位"), EditorReadOnly]
	private RankingGroup m_SecondItem = null;

	/// <summary>
	/// 3位詳細グループ.
	/// </summary>
	[SerializeField, DisplayName("3位"), EditorReadOnly]
	private RankingGroup m_ThirdItem = null;

	/// <summary>
	/// 自分詳細グループ.
	/// </summary>
	[SerializeField, DisplayName("自分"), EditorReadOnly]
	private RankingGroup m_MineItem = null;

	/// <summary>
	/// その他詳細グループ.
	/// </summary>
	[SerializeField, DisplayName("その他"), EditorReadOnly]
	private RankingGroup m_NormalItem = null;

	#endregion

	#region PublicVars

	#endregion

	#region PrivateVars

	/// <summary>
	/// ボタンを押した際に叩く関数.
	/// </summary>
	private System.Action<PvSUserData> m_ClickButtonFunction;

	/// <summary>
	/// 自身のユーザーデータ.
	/// </summary>
	private PvSUserData m_Data;

    #endregion

    #region Enum

    #endregion

    /// <summary>
    /// ランキンググループクラス.
    /// </summary>
    [System.Serializable]
	public class RankingGroup
	{
		/// <summary>
		/// 親オブジェクト.
		/// </summary>
		[SerializeField, DisplayName("親オブジェクト"), EditorReadOnly]
		public GameObject m_Obj = null;

		/// <summary>
		/// 順位表示ラベル.
		/// </summary>
		[SerializeField, DisplayName("順位表示用ラベル"), EditorReadOnly]
		public UILabel m_EventRankLabel = null;

		/// <summary>
		/// チームランク表示ラベル.
		/// </summary>
		[SerializeField, DisplayName("チームランク表示用ラベル"), EditorReadOnly]
		public UILabel m_TeamRankLabel = null;

		/// <summary>
		/// ユーザー名表示ラベル.
		/// </summary>
		[SerializeField, DisplayName("ユーザー名表示用ラベル"), EditorReadOnly]
		public UILabel m_UserNameLabel = null;

		/// <summary>
		/// ユーザーレベル表示ラベル.
		/// </summary>
		[SerializeField, DisplayName("ユーザーレベル表示用ラベル"), EditorReadOnly]
		public UILabel m_UserLevelLabel = null;

		/// <summary>
		/// 戦績表示ラベル.
		/// </summary>
		[SerializeField, DisplayName("戦績表示用ラベル"), EditorReadOnly]
		public UILabel m_BattleCountLabel = null;

		/// <summary>
		/// 段位ポイント表示ラベル.
		/// </summary>
		[SerializeField, DisplayName("段位ポイント表示用ラベル"), EditorReadOnly]
		public UILabel m_GradePointLabel = null;

		/// <summary>
		/// キャラクターアイコン表示テクスチャ.
		/// </summary>
		[SerializeField, DisplayName("キャラアイコン表示用テクスチャ"), EditorReadOnly]
		public UITexture m_CharaIconTex = null;

	}

	/// <summary>
	/// [PVPメニュー]イベントランキングアイテムデータ.
	/// </summary>
	public struct Data
	{
		/// <summary>
		/// 自身のユーザーデータ.
		/// </summary>
		public PvSUserData user;

		/// <summary>
		/// ボタンを押した際に叩く関数.
		/// </summary>
		public System.Action<PvSUserData> clickFunc;
	}

	/// <summary>
	/// アイテムの表示.
	/// </summary>
	/// <param name="index">インデックス番号.</param>
	/// <param name="item">アイテムデータ.</param>
	protected override void OnItemShow(int index, Data item)
	{
		// Both fields are assigned before the null check, so a row with no user still replaces the
		// record and callback that OnClickButton will use.
		this.m_Data = item.user;
		this.m_ClickButtonFunction = item.clickFunc;

		// With no user, nothing below runs, so the groups and labels stay as they were.
		if (this.m_Data == null)
		{
			return;
		}

		// Every group is hidden first, so exactly one is visible after the choice below, whatever
		// the row showed before.
		this.m_FirstItem.m_Obj.SafeActive(false);
		this.m_SecondItem.m_Obj.SafeActive(false);
		this.m_ThirdItem.m_Obj.SafeActive(false);
		this.m_MineItem.m_Obj.SafeActive(false);
		this.m_NormalItem.m_Obj.SafeActive(false);

		RankingGroup useItem;

		// Positions 1 to 3 are tested before the user id. A local player ranked 2nd therefore gets
		// m_SecondItem, not m_MineItem, and a matching RuntimeData.UserId only selects m_MineItem
		// from position 4 on.
		if (this.m_Data.ranking_position == 1)
		{
			useItem = this.m_FirstItem;
		}
		else if (this.m_Data.ranking_position == 2)
		{
			useItem = this.m_SecondItem;
		}
		else if (this.m_Data.ranking_position == 3)
		{
			useItem = this.m_ThirdItem;
		}
		else if (this.m_Data.user_id == RuntimeData.UserId)
		{
			useItem = this.m_MineItem;
		}
		else
		{
			useItem = this.m_NormalItem;
		}

		useItem.m_Obj.SafeActive(true);

		// The ranking position is the template's only argument, and the ranking reward row uses
		// the same template key for single-rank brackets.
		string eventRankStr = CMNUtil.StrFormat(
			DrariLia.TextData.GetText("PvpMenu", 181310),
			new[] { this.m_Data.ranking_position.ToString() });

		// TeamRank is shown exactly as given, with no template applied.
		string teamRankStr = this.m_Data.TeamRank;

		string userLevelStr = CMNUtil.StrFormat(
			DrariLia.TextData.GetText("PvpMenu", 181311),
			new[] { this.m_Data.level.ToString() });


		// This template takes two values in this order: total battle count first, then the win
		// count.
		string battleCountStr = CMNUtil.StrFormat(
			DrariLia.TextData.GetText("PvpMenu", 181312),
			new[] { this.m_Data.battle_count.ToString(), this.m_Data.battle_count_win.ToString() });

		string gradePointStr = CMNUtil.StrFormat(
			DrariLia.TextData.GetText("PvpMenu", 181313),
			new[] { this.m_Data.point.ToString() });

		// All text goes only to the chosen group, so labels in the hidden groups keep whatever
		// they held before.
		useItem.m_EventRankLabel.SafeText(eventRankStr);
		useItem.m_TeamRankLabel.SafeText(teamRankStr);
		useItem.m_UserNameLabel.SafeText(this.m_Data.name);
		useItem.m_UserLevelLabel.SafeText(userLevelStr);
		useItem.m_BattleCountLabel.SafeText(battleCountStr);
		useItem.m_GradePointLabel.SafeText(gradePointStr);
		// The icon is loaded from the leader's resource id and resource type, using the eFIconL
		// texture type.
		AppUtil.ChangeCharaTexture(
			useItem.m_CharaIconTex,
			this.m_Data.leader_resource,
			ECharaTextureType.eFIconL,
			this.m_Data.leader_resource_type);

	}

	/// <summary>
	/// 非表示.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="item">アイテム.</param>
	protected override void OnItemHide(int index, Data item)
	{

	}

	/// <summary>
	///  アイテムが無くなった時に毎回通る関数.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="item">アイテム.</param>
	protected override void OnItemRelease(int index, Data item)
	{

	}

	/// <summary>
	/// ボタン押下時の挙動.
	/// </summary>
	public void OnClickButton()
	{
		// Without a callback, a tap does nothing. With one, the callback receives the user record
		// stored by the last OnItemShow, which may be null.
		if (this.m_ClickButtonFunction != null)
		{
			this.m_ClickButtonFunction.Invoke(this.m_Data);
		}
	}

}
