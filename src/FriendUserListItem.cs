/*
 * Draws one row of a friend-related list from a Data record and passes taps and long presses to
 * callbacks carried in that record. OnItemShow puts back the default textures captured in Awake
 * and fills the name, level and rank labels. It then switches on EDispMode to pick which extra
 * block to show, taking mode-specific values by casting the profile to a subclass. The profile and
 * callbacks it stores are what OnClickButton and OnLongPress later use. CompareFriend and
 * CompareRequest are static comparisons that read the sort choice from RuntimeData and fall back
 * to user_id on ties.
 */
using UnityEngine;

using LantaTec;
using DrariLia;

public class FriendUserListItem : ListItemGeneric<FriendUserListItem.Data>
{
	/// <summary>
	/// Row record given to OnItemShow; mode chooses the layout, and the two callbacks are copied
	/// into the item so its button handlers can reach them.
	/// </summary>
	public struct Data
	{
		public EDispMode mode;
		public FriendProfileData friend;
		public bool is_friend;
		public bool is_request;
		public System.Action<FriendProfileData> onClickFunction;
		public System.Action<FriendProfileData> onLongPressFunction;
	}

	/// <summary>
	/// Each value has its own case in OnItemShow, which decides which of the login, request-time,
	/// friend-marker and point widgets are shown.
	/// </summary>
	public enum EDispMode
	{
		eFriend = 0,
		eFriendSearch,
		eFriendOffer,
		eFriendSelect,
	}
	[SerializeField][DisplayName("ユーザーテクスチャ")]
	private UITexture		m_uiUserTexture;
	
	[SerializeField][DisplayName("ユーザー名")]
	private UILabel		m_uiUserName;
	
	[SerializeField][DisplayName("ユーザーレベル")]
	private UILabel		m_uiUserLevel;
	
	[SerializeField][DisplayName("ユーザーランク")]
	private UILabel		m_uiUserRank;

	[SerializeField][DisplayName("戦車テクスチャ")]
	private UITexture		m_uiPanzerTexture;

	[SerializeField][DisplayName("戦車名")]
	private UILabel		m_uiPanzerName;

	[SerializeField][DisplayName("Newフラグ親")]
	private GameObject		m_objNew;

	[BeginGroup("フレンド情報")]
	[SerializeField][DisplayName("最終ログイン時間親オブジェクト")]
	private GameObject	m_objLastLoginTime;
	[SerializeField][DisplayName("ログイン経過時間")][EndGroup]
	private UILabel		m_uiLoginElapsedTime;
	
	[BeginGroup("申請許可情報")]
	[SerializeField][DisplayName("申請許可可能残り時間親オブジェクト")]
	private GameObject	m_objOfferTime;
	[SerializeField][DisplayName("残り時間")][EndGroup]
	private UILabel		m_uiOfferRemainTime;
	
	[BeginGroup("他人情報")]
	[SerializeField][DisplayName("フレンド表示")]
	private GameObject 	m_objFriend;

	[BeginGroup("友軍")]
	[SerializeField][DisplayName("フレンドポイント")][EndGroup]
	private UILabel 	m_uiPointLabel;

	/// <summary>
	/// Profile of the entry this row currently shows; set by OnItemShow and handed to both
	/// callbacks.
	/// </summary>
	[EndGroup]
	private FriendProfileData				m_FriendData		= null;

	private System.Action<FriendProfileData>	m_ClickButtonFunction	= null;
	private System.Action<FriendProfileData>	m_LongPressFunction	= null;

	/// <summary>
	/// Textures assigned in the inspector, kept so each OnItemShow can reset the row before
	/// applying the entry's own images.
	/// </summary>
	private Texture	m_PanzerDefaultTexture	= null;
	private Texture	m_CharaDefaultTexture	= null;

	//=============================================
	// Functions
	//=============================================
	protected virtual void Awake()
	{
		// Captured only while still unset, so the first texture found on the widget stays the
		// fallback.
		if ( m_uiPanzerTexture != null && m_PanzerDefaultTexture == null )
		{
			m_PanzerDefaultTexture = m_uiPanzerTexture.mainTexture;
		}
		if ( m_uiUserTexture != null && m_CharaDefaultTexture == null )
		{
			m_CharaDefaultTexture = m_uiUserTexture.mainTexture;
		}
	}

	//=============================================
	// Override Functions
	//=============================================
	/// 項目表示.
	protected override void OnItemShow( int index, FriendUserListItem.Data item)
	{
		m_FriendData = item.friend;

		// Defaults go back first, so whatever the change calls below leave unchanged shows the
		// default and not the images of the entry this item showed before.
		m_uiUserTexture.mainTexture = m_CharaDefaultTexture;
		m_uiPanzerTexture.mainTexture = m_PanzerDefaultTexture;

		// テクスチャ
		AppUtil.ChangeCharaTexture( m_uiUserTexture, item.friend.leader_resource, LantaTec.ECharaTextureType.eFIconL, item.friend.leader_resource_type );
		AppUtil.ChangePanzerTexture( m_uiPanzerTexture, item.friend.model_resource, LantaTec.EPanzerTextureType.eFullLD );

		// 名前、レベル等
		if ( m_uiUserName != null )
		{
			m_uiUserName.SafeText( item.friend.name );
		}

		if ( m_uiPanzerName != null )
		{
			m_uiPanzerName.SafeText( item.friend.short_name_model );
		}

		if ( m_uiUserLevel != null )
		{
			m_uiUserLevel.SafeText( item.friend.level.ToString() );
		}

		if ( m_uiUserRank != null )
		{
			m_uiUserRank.SafeText( AppUtil.ConvertRankTeam( item.friend.team_rank_param.Rank ) );
		}

		if ( m_uiUserRank != null && m_objNew != null )
		{
			// The New marker shows while is_read is false.
			m_objNew.SetActive( !item.friend.is_read );
		}

		switch( item.mode )
		{
		case EDispMode.eFriend:
			{
				m_objLastLoginTime.SetActive( true );
				m_objOfferTime.SetActive( false );
				// Text 130510 is formatted with the approximate time derived from last_access_sec.
				m_uiLoginElapsedTime.SafeText( CMNUtil.StrFormat( TextData.GetText( "Friend", 130510 ), CMNUtil.StrAboutTime( item.friend.last_access_sec ) ) );
				m_objFriend.SetActive( false );
			}
			break;
		case EDispMode.eFriendSearch:
			{
				m_objLastLoginTime.SetActive( false );
				m_objOfferTime.SetActive( false );

				// Search mode expects a FriendProfileInfoData; the friend marker follows its
				// is_friend flag, and the New marker set above is forced off.
				FriendProfileInfoData temp = item.friend as FriendProfileInfoData;
				if ( temp.is_friend ){
					m_objFriend.SetActive( true );
				}else{
					m_objFriend.SetActive( false );
				}

				m_objNew.SetActive( false );
			}
			break;
		case EDispMode.eFriendOffer:
			{
				m_objLastLoginTime.SetActive( false );
				m_objOfferTime.SetActive( true );

				// The remaining time is written only when the profile is a
				// FriendProfileRequestData; otherwise the label keeps its earlier text.
				FriendProfileRequestData temp = item.friend as FriendProfileRequestData;
				if ( temp != null ){
					m_uiOfferRemainTime.SafeText( CMNUtil.StrFormat( TextData.GetText( "Friend", 130520 ), CMNUtil.StrAboutTime( temp.valid_to_sec ) ) );
				}

				m_objFriend.SetActive( false );
			}
			break;

		case EDispMode.eFriendSelect:
			{
				// Select mode reads a FriendTeamData; the point label is shown only when
				// aquire_friend_point is above 0. The login and request blocks are not touched
				// here, so they keep their earlier state.
				FriendTeamData temp = item.friend as FriendTeamData;
				
				m_uiPointLabel.SafeText( CMNUtil.StrFormat( TextData.GetText( "Quest", 40605 ), temp.aquire_friend_point.ToString() ) );
				m_uiPointLabel.gameObject.SafeActive( temp.aquire_friend_point > 0 );

				m_objFriend.SetActive( temp.is_friend );
			}
			break;
		}

		m_ClickButtonFunction		= item.onClickFunction;
		m_LongPressFunction = item.onLongPressFunction;
	}

	/// 項目非表示.
	protected override void OnItemHide( int index, FriendUserListItem.Data item)
	{
	}

	/// 項目破棄.
	protected override void OnItemRelease( int index, FriendUserListItem.Data item)
	{
	}

	public void OnClickButton()
	{
		// Without a callback the tap does nothing.
		if ( m_ClickButtonFunction != null )
		{
			m_ClickButtonFunction( m_FriendData );
		}
	}

	public void OnLongPress()
	{
		if ( m_LongPressFunction != null )
		{
			m_LongPressFunction( m_FriendData );
		}
	}

	/// <summary>
	/// Login and entry sorts are ascending, level and rank descending, and ties compare user_id in
	/// that same direction. Example: level sort, x level 10 and y level 5, increase is false and 10
	/// &gt; 5 returns -1, so x comes first; levels 7 and 7 with user_id 3 and 8 return +1, so user
	/// 8 comes first.
	/// </summary>
	public static int CompareFriend( Data x, Data y )
	{
		// If either row has no profile the result is -1 whichever side it is on.
		if ( x.friend == null || y.friend == null ){
			return -1;
		}

		int xValue =0;
		int yValue =0;

		// A sort type not listed below leaves both values 0, so the order falls to ascending
		// user_id.
		ESortTypeFriend sortType = (ESortTypeFriend)RuntimeData.FriendListSortTypeParam;
		bool increase = true;

		switch ( sortType )
		{
		case ESortTypeFriend.eLogin:
			xValue = x.friend.last_access_sec;
			yValue = y.friend.last_access_sec;
			break;
		case ESortTypeFriend.eEntry:
			xValue = x.friend.friend_sec;
			yValue = y.friend.friend_sec;
			break;
		case ESortTypeFriend.eLevel:
			xValue = x.friend.level;
			yValue = y.friend.level;
			increase = false;
			break;
		case ESortTypeFriend.eRank:
			xValue = x.friend.team_rank_param.Rank;
			yValue = y.friend.team_rank_param.Rank;
			increase = false;
			break;
		}

		if ( xValue == yValue ){
			xValue = x.friend.user_id;
			yValue = y.friend.user_id;
		}

		if ( increase ){
			if ( xValue < yValue ){
				return -1;
			}
			else if ( xValue > yValue ){
				return +1;
			}
		}else{
			if ( xValue < yValue ){
				return +1;
			}
			else if ( xValue > yValue ){
				return -1;
			}
		}

		return 0;
	}

	/// <summary>
	/// Both rows must hold FriendProfileRequestData. eEntry and eLimit both compare valid_to_sec,
	/// eEntry descending and eLimit ascending: with 100 and 300, eLimit puts 100 first and eEntry
	/// puts 300 first.
	/// </summary>
	public static int CompareRequest( Data x, Data y )
	{
		FriendProfileRequestData xData = x.friend as FriendProfileRequestData;
		FriendProfileRequestData yData = y.friend as FriendProfileRequestData;

		if ( xData == null || yData == null ){
			return -1;
		}

		int xValue =0;
		int yValue =0;

		// Uses its own sort setting, separate from the friend list's.
		ESortTypeFriendRequest sortType = (ESortTypeFriendRequest)RuntimeData.FriendListSortTypeRequest;
		bool increase = true;

		switch ( sortType )
		{
		case ESortTypeFriendRequest.eEntry:
			xValue = xData.valid_to_sec;
			yValue = yData.valid_to_sec;
			increase = false;
			break;
		case ESortTypeFriendRequest.eLimit:
			xValue = xData.valid_to_sec;
			yValue = yData.valid_to_sec;
			break;
		case ESortTypeFriendRequest.eLogin:
			xValue = x.friend.last_access_sec;
			yValue = y.friend.last_access_sec;
			break;
		case ESortTypeFriendRequest.eLevel:
			xValue = x.friend.level;
			yValue = y.friend.level;
			increase = false;
			break;
		case ESortTypeFriendRequest.eRank:
			xValue = x.friend.team_rank_param.Rank;
			yValue = y.friend.team_rank_param.Rank;
			increase = false;
			break;
		}

		if ( xValue == yValue ){
			xValue = x.friend.user_id;
			yValue = y.friend.user_id;
		}

		if ( increase ){
			if ( xValue < yValue ){
				return -1;
			}
			else if ( xValue > yValue ){
				return +1;
			}
		}else{
			if ( xValue < yValue ){
				return +1;
			}
			else if ( xValue > yValue ){
				return -1;
			}
		}


		return 0;
	}
}
