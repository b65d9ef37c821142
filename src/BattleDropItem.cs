/*
 * Shows a drop container's rarity by setting one of three configured sprite names on a sprite. The
 * rarity property is write-only, and it does nothing when no sprite is assigned.
 */
using UnityEngine;

public class BattleDropItem : DrariLia.CMNBehaviour
{
	[SerializeField]
	[DisplayName("コンテナスプライト")]
	UISprite	m_RaritySprite;

	[CallFunction("DrawSelectSpriteName", false)][DisplayName("金コンテナスプライト名")][SerializeField] string	m_RareASpriteName	= string.Empty;
	[CallFunction("DrawSelectSpriteName", false)][DisplayName("銀コンテナスプライト名")][SerializeField] string	m_RareBSpriteName	= string.Empty;
	[CallFunction("DrawSelectSpriteName", false)][DisplayName("銅コンテナスプライト名")][SerializeField] string	m_RareCSpriteName	= string.Empty;

	public int		rarity
	{
		set
		{
			if ( null != m_RaritySprite )
			{
				string	spritename = string.Empty;
				switch( value )
				{
				case 3:	spritename	= m_RareASpriteName;	break;
				case 2:	spritename	= m_RareBSpriteName;	break;
				// 3 and 2 select the A and B names. 1 and every other value, including 0 and
				// negatives, fall back to the C name.
				case 1:	default:	spritename	= m_RareCSpriteName;	break;
				}
				m_RaritySprite.spriteName	= spritename;
			}
		}
	}
}
