/*
 * Shows the first rarity child sprites found at Awake and hides the rest; for example, rarity 3
 * with 5 sprites shows indices 0 to 2 and hides 3 and 4.
 */
using UnityEngine;

public class CharaRarity : DrariLia.CMNBehaviour
{
	private UISprite[] m_SpriteArray;

	void Awake()
	{
		m_SpriteArray = this.gameObject.GetComponentsInChildren<UISprite>();
	}

	public void SetRarity(int rarity)
	{
		int max = m_SpriteArray.Length;
		int i = 0;
		for (; i < rarity && i < max; ++i)
		{
			m_SpriteArray[i].gameObject.SetActive(true);
		}
		for (; i < max; ++i)
		{
			m_SpriteArray[i].gameObject.SetActive(false);
		}
	}
}
