/*
 * Fills the leader-skill cut-in with the tank leader's character art and the leader skill's name;
 * if the tank or its leader is null, nothing is changed.
 */
using DrariLia;
using UnityEngine;
using LantaTec;

/// <summary>
/// リーダースキルカットイン表示クラス
/// </summary>
public class CutinLeaderSkill : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("キャラテクスチャ")]
	private UITexture m_CharaTexture	= null;

	[SerializeField, DisplayName("スキル名ラベル")]
	private UILabel	m_SkillNameLabel	= null;

	//=============================================================
	// 公開関数
	//=============================================================

	/// <summary>
	/// 戦車データをセット
	/// </summary>
	/// <param name="panzer">戦車データ</param>
	public void SetData(Battle.BattlePanzer panzer)
	{
		if( null != panzer )
		{
			BattleCrewData leader = panzer.leaderChara;
			if( null != leader )
			{
				// テクスチャ

				var textureType = ( panzer.group == Battle.Group.Left ? ECharaTextureType.Right : ECharaTextureType.Left );
				// As in the last-attack cut-in, the character texture faces the side opposite the
				// tank's group.
				AppUtil.ChangeCharaTexture( m_CharaTexture, leader.resource, textureType, leader.resource_type);

				// スキル名

				if( null != leader.leader_skill )
				{
					// The name is written only when a leader skill exists, so otherwise the label
					// keeps its earlier text.
					m_SkillNameLabel.SafeText( leader.leader_skill.name );
				}
			}
		}
	}
}
