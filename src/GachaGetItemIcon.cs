/*
 * Gacha result icon: SetData shows a card's image, New marker, level and rarity and keeps the
 * card, so OnClickButton can pass it to the callback.
 */
using System;
using UnityEngine;
using LantaTec;
using DrariLia;

public class GachaGetItemIcon : CMNBehaviour {

	[SerializeField]
	[DisplayName("Tex")]
	private UITexture m_TexIcon = null;

	[SerializeField]
	[DisplayName("Newアイコン")]
	private GameObject m_ObjeNewIcon = null;

	[SerializeField]
	[DisplayName("レベル")]
	private UILabel m_LabelLevel = null;

	[SerializeField]
	[DisplayName("レアリティ")]
	private CharaRarity m_CharaRariy = null;

	public int index = 0;
	private Action<CharaData> m_ClickButtonFunction = null;
	private CharaData m_CharaData = null;

	public void Enable()
	{
		base.gameObject.SafeActive( true );
	}

	public void Disable()
	{
		base.gameObject.SafeActive( false );
	}

	public void SetData( GachaResultData data, Action<CharaData> function )
	{
		m_ClickButtonFunction = function;

		// With no card the callback is still stored but the widgets keep earlier content, and a
		// click passes the previously kept card or null.
		if ( data != null && data.card != null ){
			 
			m_CharaData = data.card;
			AppUtil.ChangeCharaTexture( m_TexIcon, m_CharaData, ECharaTextureType.eFIconL );
			m_ObjeNewIcon.SafeActive( m_CharaData.IsNewRegistration );

			m_LabelLevel.SafeText( "Lv." + m_CharaData.level );

			if ( m_CharaRariy != null ){
				m_CharaRariy.SetRarity( m_CharaData.rarity );
			}
		}
	}

	public void OnClickButton()
	{
		if ( m_ClickButtonFunction != null ){
			m_ClickButtonFunction( m_CharaData );
		}
	}
}
