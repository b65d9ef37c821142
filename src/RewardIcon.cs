/*
 * Shows one reward as an icon. SetData hides every category group, then turns on and fills only
 * the group that matches the item's category. On its first call it caches the star objects under
 * m_CharaRank, sorted by name, and later calls reuse that cache. A null item leaves the icon
 * active with every group hidden, which gives an empty frame.
 */
using UnityEngine;
using System;

public class RewardIcon : DrariLia.CMNBehaviour
{
	[DisplayName( "親オブジェクト"), SerializeField, BeginGroup( "生徒" )]
	GameObject	m_CharaBase = null;
	[DisplayName( "テクスチャ"), SerializeField]
	UITexture	m_CharaTex = null;
	[DisplayName( "星の親オブジェクト"), SerializeField, EndGroup]
	GameObject	m_CharaRank = null;

    /// <summary>
    /// Star objects under m_CharaRank. The array is built on the first SetData call and kept after
    /// that. Star i is shown when the item's rarity is greater than i.
    /// </summary>
    GameObject[]	m_CharaStartArray = null;

    [DisplayName( "親オブジェクト"), SerializeField, BeginGroup( "戦車魂" )]
	GameObject	m_SoulBase = null;
	[DisplayName( "スプライト"), SerializeField, EndGroup]
	UISprite	m_SoulSpr = null;

	[DisplayName( "親オブジェクト"), SerializeField, BeginGroup( "資金" )]
	GameObject	m_MoneyBase = null;
	[DisplayName( "スプライト"), SerializeField, EndGroup]
	UISprite	m_MoneySpr = null;

	[DisplayName( "親オブジェクト"), SerializeField, BeginGroup( "パーツ" )]
	GameObject	m_PartsBase = null;
	[DisplayName( "アイコン"), SerializeField]
	UITexture	m_PartsTex = null;
    [DisplayName( "ランク"), SerializeField, EndGroup]
    UITexture m_PartsRankTex = null;

    [DisplayName( "親オブジェクト"), SerializeField, BeginGroup( "アイテム" )]
	GameObject	m_ItemBase = null;
	[DisplayName( "テクスチャ"), SerializeField, EndGroup]
	UITexture	m_ItemTex = null;

	[DisplayName( "親オブジェクト"), SerializeField, BeginGroup( "チケット" )]
	GameObject	m_TicketBase = null;
	[DisplayName( "スプライト"), SerializeField, EndGroup]
	UISprite	m_TicketSpr = null;

	[DisplayName( "親オブジェクト"), SerializeField, BeginGroup( "フレンドP" )]
	GameObject	m_FriendBase = null;
	[DisplayName( "スプライト"), SerializeField, EndGroup]
	UISprite	m_FriendSpr = null;

	void	Start()
    {
	}

	void	Update()
    {
	}

	public void	SetData( LantaTec.ItemData _item )
	{
		// The first call reads m_CharaRank's children, so m_CharaRank must be assigned by then.
		if( m_CharaStartArray == null )
		{
			int		iCnt = m_CharaRank.transform.childCount;
			m_CharaStartArray = new GameObject[ iCnt ];
			for( int i = 0; i < iCnt; i++ )
			{
				m_CharaStartArray[ i ] = m_CharaRank.transform.GetChild( i ).gameObject;
			}

			// Stars are ordered by GameObject name, not by their order in the hierarchy. The
			// eChara case fills them in this name order.
			System.Array.Sort( m_CharaStartArray, (a, b) => {return string.Compare( a.name, b.name );} );
		}

		// The root is turned on before the null check, so a null item still shows the icon frame.
		gameObject.SetActive( true );

		// Hiding every group first means a reused icon never keeps the group from the item it
		// showed before.
		if( m_CharaBase != null ) m_CharaBase.SetActive( false );
		if( m_ItemBase != null ) m_ItemBase.SetActive( false );
		if( m_TicketBase != null ) m_TicketBase.SetActive( false );
		if( m_MoneyBase != null ) m_MoneyBase.SetActive( false );
		if( m_SoulBase != null ) m_SoulBase.SetActive( false );
		if( m_PartsBase != null ) m_PartsBase.SetActive( false );
		if( m_FriendBase != null ) m_FriendBase.SetActive( false );

		if( _item == null ) return;

		// A category with no matching case leaves all groups hidden.
		switch( (LantaTec.ItemCategory)_item.category )
		{
			case LantaTec.ItemCategory.eGameMoney:	// ゲーム内通貨
				if( m_MoneyBase != null ) m_MoneyBase.SetActive( true );
				// The sprite name is changed only when resource is non-empty. Otherwise the sprite
				// set by an earlier call stays.
				if( !string.IsNullOrEmpty( _item.resource ) && m_MoneySpr != null ) m_MoneySpr.spriteName = _item.resource;
				break;

			case LantaTec.ItemCategory.eFriendPoint:	// フレンドポイント
				if( m_FriendBase != null ) m_FriendBase.SetActive( true );
				if( !string.IsNullOrEmpty( _item.resource ) && m_FriendSpr != null ) m_FriendSpr.spriteName = _item.resource;
				break;

			// Both stone categories share the same soul group and sprite.
			case LantaTec.ItemCategory.eChargeStone:	// 戦車魂
			case LantaTec.ItemCategory.eFreeStone:	// 戦車魂
				if( m_SoulBase != null ) m_SoulBase.SetActive( true );
				if( !string.IsNullOrEmpty( _item.resource ) && m_SoulSpr != null ) m_SoulSpr.spriteName = _item.resource;
				break;

			case LantaTec.ItemCategory.ePossession:	// アイテム
				if( m_ItemBase != null ) m_ItemBase.SetActive( true );
				if( m_ItemTex != null )
				{
					// Unlike the sprite cases, the resource is passed on even when it is empty.
					AppUtil.ChangeItemTexture( m_ItemTex, _item.resource );
				}
				break;

			case LantaTec.ItemCategory.eGachaTicket:	// ガチャチケット
				if( m_TicketBase != null ) m_TicketBase.SetActive( true );
				if( !string.IsNullOrEmpty( _item.resource ) && m_TicketSpr != null ) m_TicketSpr.spriteName = _item.resource;
				break;

			case LantaTec.ItemCategory.eChara:		// 生徒
				if( m_CharaBase != null ) m_CharaBase.SetActive( true );

				// The character texture is requested as the eFIconL variant, using the item's
				// resource_type.
				AppUtil.ChangeCharaTexture( m_CharaTex, _item.resource, LantaTec.ECharaTextureType.eFIconL, _item.resource_type );

				if( m_CharaStartArray != null )
				{
					for( int i = 0; i < m_CharaStartArray.Length; i++ )
					{
						// Example: with rarity 3 and five stars, stars 0 to 2 are shown and stars
						// 3 and 4 are hidden. With rarity 0, all stars are hidden.
						m_CharaStartArray[ i ].SetActive( _item.rarity > i );
					}
				}
				break;

			case LantaTec.ItemCategory.ePanzerBody:	// 戦車ボディ
			case LantaTec.ItemCategory.ePartsWeapon:	// 戦車パーツ 砲台
			case LantaTec.ItemCategory.ePartsArmor:	// 戦車パーツ 装甲
			case LantaTec.ItemCategory.ePartsDrive:	// 戦車パーツ 駆動
				// The part icon and its rank texture are chosen from category and rarity only. The
				// item's resource string is not used.
				m_PartsBase.SetActive( true );
                AppUtil.ChangePanzerPartsTexture( m_PartsTex, m_PartsRankTex, _item.category, _item.rarity );
                break;
		}
	}
}
