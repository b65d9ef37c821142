namespace Battle
{
	using UnityEngine;

	/// <summary>
	/// 地形効果を表すマス上のアイコン. 効果の種類を色で表す.
	/// </summary>
	public class HexIcon : DrariLia.CMNBehaviour
	{
		/// <summary>
		/// 表示色
		/// </summary>
		public enum EColor
		{
			eYellow,	// 通常
			eBlue,		// 回復
			eRed,		// 強化
		}

		/// <summary>
		/// 色を付けるスプライト
		/// </summary>
		[SerializeField]
		private UISprite m_Sprite;

		/// <summary>
		/// 現在の表示色
		/// </summary>
		private EColor m_Color = EColor.eYellow;

		/// <summary>
		/// 表示色
		/// </summary>
		public EColor color
		{
			get
			{
				return m_Color;
			}
			set
			{
				m_Color = value;
				if (null == m_Sprite)
				{
					m_Sprite = GetComponentInChildren<UISprite>();
				}
				if (null != m_Sprite)
				{
					m_Sprite.color = ToColor(value);
				}
			}
		}

		/// <summary>
		/// 表示色から色の値を求める
		/// </summary>
		public static Color ToColor(EColor eColor)
		{
			switch (eColor)
			{
				case EColor.eBlue:
					return new Color(0.0f, 0.0f, 1.0f, 1.0f);
				case EColor.eRed:
					return new Color(1.0f, 0.0f, 0.0f, 1.0f);
				default:
					return Color.yellow;
			}
		}
	}
}
