/*
 * Fills the attack cut-in shown when a tank is destroyed with the leader's character art, the tank
 * art and the leader's voice line. The Animation reference comes from this object's own component
 * in Awake rather than from the Inspector, so the Animation property returns null until Awake has
 * run.
 */
using DrariLia;
using UnityEngine;
using LantaTec;

/// <summary>
/// 戦車消滅時の攻撃アニメカットイン表示クラス
/// </summary>
public class CutinLastAttack : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("キャラテクスチャ")]
	private UITexture m_CharaTexture	= null;

	[SerializeField, DisplayName("戦車テクスチャ")]
	private UITexture m_PanzerTexture	= null;

	[SerializeField, DisplayName("セリフラベル")]
	private UILabel		m_MessageLabel	= null;

	//=============================================================
	// インスタンス変数
	//=============================================================

	private Animation	m_Animation		= null;

	//=============================================================
	// プロパティ
	//=============================================================

	//---------------------------------------------------------
	// アニメーションインスタンス
	//---------------------------------------------------------
	public UnityEngine.Animation	Animation
	{
		get { return m_Animation; }
	}

	//=============================================================
	// 内部関数
	//=============================================================

	/// <summary>
	/// 起動時処理
	/// </summary>
	private void Awake()
	{
		m_Animation = GetComponent<Animation>();
	}

	//=============================================================
	// 公開関数
	//=============================================================

	/// <summary>
	/// 戦車データをセット
	/// </summary>
	/// <param name="panzer">戦車データ</param>
	/// <param name="voice">音声データ</param>
	public void SetData(Battle.BattlePanzer panzer, BattleVoiceData voice)
	{
		// Nothing is changed when the tank or its leader is null, so the textures and label keep
		// their previous content.
		if( null != panzer )
		{
			BattleCrewData leader = panzer.leaderChara;
			if( null != leader )
			{
				// キャラクター

				var textureType = ( panzer.group == Battle.Group.Left ? ECharaTextureType.Right : ECharaTextureType.Left );
				// The character texture faces the side opposite the tank's group: a Left tank uses
				// the Right character texture and a Right tank the Left one.
				AppUtil.ChangeCharaTexture( m_CharaTexture, leader.resource, textureType, leader.resource_type);

				// 戦車

				var panzerTextureType = ( panzer.group == Battle.Group.Left ? EPanzerTextureType.Left : EPanzerTextureType.Right );
				// Unlike the character texture, the tank texture uses the same side as the tank's
				// group.
				AppUtil.ChangePanzerTexture(m_PanzerTexture, panzer.data.resource, panzerTextureType);

				// Without voice data the label is cleared instead of keeping an older line.
				if( null != voice )
				{
					m_MessageLabel.SafeText( voice.word );
				}
				else
				{
					m_MessageLabel.SafeText( string.Empty);
				}
			}
		}
	}
}
