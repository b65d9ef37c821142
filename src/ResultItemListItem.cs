/*
 * Fills one row of the dropped-item list. OnItemShow picks a container sprite by rarity, shows the
 * reward icon and short name, and hands the row's callbacks to its ResultOpenDropItem so its
 * opening animation can coordinate with the other rows. CreateRewardIcon replaces the icon
 * reference with the RewardIcon on a LinkPrefab-created object.
 */
using UnityEngine;
using System;
using DrariLia;

public class ResultItemListItem : ListItemGeneric<ResultItemListItem.Data>
{
	/// <summary>
	/// Per-row data: the dropped item and the callbacks handed to the open-animation component.
	/// </summary>
	public struct Data
	{
		public LantaTec.DropItemData itemData;
		public Func<ResultOpenDropItem, bool> registerFunc;
		public Func<ResultOpenDropItem, bool> checkNextFunc;
		public Func<ResultOpenDropItem, bool> waitFunc;
		public Func<ResultOpenDropItem, bool> openNextFunc;
		public Func<ResultOpenDropItem, bool> endFunc;
	}

	[SerializeField, DisplayName( "RewardIcon" )]
	private RewardIcon m_RewardIcon;

	[SerializeField, DisplayName( "アイテム名表示用ラベル" )]
	private UILabel m_ItemNameLabel;

	[SerializeField, DisplayName( "開封アニメーション制御" )]
	private ResultOpenDropItem m_AnimCtrl;

	[SerializeField, DisplayName( "スプライト" ), BeginGroup( "コンテナ" )]
	private UISprite m_sprite;
	[SerializeField, DisplayName( "スプライト名(レア度の低い順)" ), EndGroup]
	private string[] m_SpriteNameList;

	protected override void OnItemShow( int index, Data item )
	{
		// Rarity is 1-based: rarity 2 selects m_SpriteNameList[1]. A rarity of 0, or one past the
		// end of the list, keeps the current sprite.
		if( item.itemData.container_rarity > 0 && m_SpriteNameList.Length > ( item.itemData.container_rarity - 1 ) )
		{
			m_sprite.spriteName = m_SpriteNameList[item.itemData.container_rarity - 1];
		}

		// The callbacks are reassigned on every show, so a reused row follows its new item.
		m_AnimCtrl.RegisterFunc = item.registerFunc;
		m_AnimCtrl.CheckNextFunc = item.checkNextFunc;
		m_AnimCtrl.WaitFunc = item.waitFunc;
		m_AnimCtrl.OpenNextFunc = item.openNextFunc;

		m_RewardIcon.SetData( item.itemData );
		m_ItemNameLabel.text = item.itemData.short_name;
	}

	protected override void OnItemHide( int index, Data item )
	{
	}

	protected override void OnItemRelease( int index, Data item )
	{
	}

	private void OnClick()
	{
	}

	/// <summary>
	/// RewardIcon作成
	/// </summary>
	/// <param name="param"></param>
	public void CreateRewardIcon( LinkPrefab.SendParam param )
	{
		m_RewardIcon = param.gmo.GetComponent<RewardIcon>();
	}
}
