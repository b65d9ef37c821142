/*
 * Shows a marker for a parent panzer, using that panzer's battle texture and a forward arrow that
 * depends on its side. It also reports which hex lies under its local position.
 */
namespace Battle
{
	using UnityEngine;

	// ゴースト戦車
	public class GhostPanzer : DrariLia.CMNBehaviour
	{
		[DisplayName("戦車テクスチャ")]
		[UnityEngine.SerializeField, DisallowNullOrEmpty]
		private UITexture m_PanzerTexture = null;

		[BeginGroup("前向き矢印")]
		[DisplayName("左軍用")]
		[UnityEngine.SerializeField]
		private UISprite m_LeftArrowSprite = null;

		[EndGroup]
		[DisplayName("右軍用")]
		[UnityEngine.SerializeField]
		private UISprite m_RightArrowSprite = null;

		// ゴーストの本体であるプレイヤーキャラ
		[HideInInspector]
		public BattlePanzer m_ParentPanzer = null;

		/// <summary>
		/// 親キャラを指定
		/// </summary>
		public BattlePanzer parent
		{
			get
			{
				return m_ParentPanzer;
			}
			set
			{
				// Setting a parent refreshes the texture and arrows. Setting null leaves the
				// previous visuals unchanged.
				m_ParentPanzer = value;

				// パラメータ反映
				if(null != m_ParentPanzer)
				{
					AppUtil.ChangePanzerTexture(m_PanzerTexture, m_ParentPanzer.data.resource, LantaTec.EPanzerTextureType.eBattle);

					// Only the arrow for the parent's group is shown. Any other group hides both
					// arrows.
					switch(m_ParentPanzer.group)
					{
						case Group.Left:
							m_LeftArrowSprite.gameObject.SetActive(true);
							m_RightArrowSprite.gameObject.SetActive(false);
							break;
						case Group.Right:
							m_LeftArrowSprite.gameObject.SetActive(false);
							m_RightArrowSprite.gameObject.SetActive(true);
							break;
						default:
							m_LeftArrowSprite.gameObject.SetActive(false);
							m_RightArrowSprite.gameObject.SetActive(false);
							break;
					}
				}
			}
		}

		public Vector2i currentPos
		{
			get
			{
				// Converts the local position into hex coordinates through the battle map control.
				return BattleManager.mapControl.GetPos2Hex(transform.localPosition);
			}
		}
	}
}
