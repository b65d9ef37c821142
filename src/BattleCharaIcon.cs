/*
 * Drives one panzer's icon on the battle map. SetParentPanzer binds the icon to a panzer: it moves
 * the damage-event subscription, shows the frame sprite for the panzer's group and loads a
 * character texture. Clicks and long presses are routed to the map camera, the selection or the
 * detail menu, depending on focus mode and operation phase. Awake caches the Animation component,
 * which Update and the damage handler both need.
 */
using UnityEngine;

public class BattleCharaIcon : DrariLia.CMNBehaviour
{
	[DisallowNullOrEmpty]
	[SerializeField]
	[DisplayName("キャラテクスチャ")]
	UITexture		m_CharaTexture;

	Battle.BattlePanzer	m_ParentPanzer;
	public Battle.BattlePanzer	parentPanzer		{	get { return m_ParentPanzer; } }

	[BeginGroup("Parameter")]
		[DisplayName("当たり判定半径")]
		public float hitRadius = 24.0f;

		[DisallowNullOrEmpty]
		[SerializeField]
		[DisplayName("自軍ティアドロップ")]
		UISprite	m_LeftFrameSprite;
		[DisallowNullOrEmpty]
		[SerializeField]
		[DisplayName("敵軍ティアドロップ")]
		UISprite	m_RightFrameSprite;

		public float				sqrMagnitude;
		public Vector3		targetLocalPos;
		public Vector2		velocity;

		public float		iconTargetSpeedScale	= 0.8f;
	[EndGroup]
	public float		moveSpeedScale	= 0.4f;

	bool	m_FocusEnabled;
	public bool					colliderEnabled
	{
		get { return m_FocusEnabled; }
		set	{
			m_FocusEnabled = value;
		}
	}

	[DisallowNullOrEmpty]
	[SerializeField]
	[DisplayName("回転対象のTransform")]
	Transform	m_RotateRoot;

	public float	rotate
	{
		get { if ( null != m_RotateRoot ) { return m_RotateRoot.localRotation.eulerAngles.z; } return 0.0f; }
		set { if ( null != m_RotateRoot ) { m_RotateRoot.localRotation	= Quaternion.Euler(0,0,value); } }
	}

	Animation	m_Animation;

	void	Awake() {
		m_Animation		= GetComponent<Animation>();
	}


	/// <summary>
	/// The old panzer is unsubscribed before the new one is stored, so a rebound icon stops
	/// reacting to its previous panzer's damage. Passing null only unbinds and leaves the sprites
	/// and texture as they were. The voice's target crew takes precedence, and the panzer's leader
	/// is the fallback.
	/// </summary>
	public void		SetParentPanzer(Battle.BattlePanzer panzer, BattleVoiceData voice = null)
	{
		if ( null != m_ParentPanzer ) {
			m_ParentPanzer.onDamageEvent	-= this.OnDamageParentPanzer;
		}

		m_ParentPanzer	= panzer;
		if ( null != m_ParentPanzer ) {
			m_ParentPanzer.onDamageEvent	+= this.OnDamageParentPanzer;
			if ( Battle.Group.Left == m_ParentPanzer.group ) {
				m_LeftFrameSprite.enabled	= true;
				m_RightFrameSprite.enabled	= false;
			}
			else if ( Battle.Group.Right == m_ParentPanzer.group ) {
				m_LeftFrameSprite.enabled	= false;
				m_RightFrameSprite.enabled	= true;
			}
			BattleCrewData crew = null;
			if( voice != null )
			{
				crew = voice .target_crew;
			}
			if( crew == null )
				crew = m_ParentPanzer.leaderChara;
			if ( null != crew ) {
				AppUtil.ChangeCharaTexture(m_CharaTexture, crew.resource, LantaTec.ECharaTextureType.eFIconL, crew.resource_type);
			}
		}
	}

	void	Update()
	{
		// While the animation plays, the texture widget is marked changed every frame so that it
		// is redrawn.
		if ( m_Animation.isPlaying && null != m_CharaTexture ) {
			m_CharaTexture.MarkAsChanged();
		}
	}

	void	OnClick()
	{
		// Focus mode takes priority and pans the map to the panzer. In the operation phase, an
		// operable panzer toggles the selection, and any other panzer receives the click itself.
		if ( m_FocusEnabled ) {
			BattleManager.mapControl.SetMoving(m_ParentPanzer.transform.localPosition, 8.0f);
		}else if ( BattleManager.isOperationPhase && m_ParentPanzer.operationEnabled ) {
			if ( m_ParentPanzer.selected ) {
				BattleManager.selection	= null;
			}else{
				BattleManager.selection	= m_ParentPanzer;
			}
		}else if( BattleManager.isOperationPhase && m_ParentPanzer.operationEnabled == false )
		{
			m_ParentPanzer.SendMessage( "OnClick" );
		}
	}

	void	OnLongPress()
	{
		if ( m_FocusEnabled ) {
			BattleManager.mapControl.SetMoving(m_ParentPanzer.transform.localPosition, 8.0f);
		}else if ( BattleManager.isOperationPhase && m_ParentPanzer.operationEnabled ) {
			BattleManager.Instance.OpenPanzerDetailMenu(m_ParentPanzer);
		}
	}

	void	OnDamageParentPanzer(Battle.BattlePanzer target, Battle.BattlePanzer attacker)
	{
		if ( target == m_ParentPanzer ) {
			if ( !m_Animation.isPlaying ) {
				int l	= target.parameter.currentLife;
				int max	= target.parameter.maxLife;
				// This starts only when the animation is idle. For example, with life 30 of 100
				// the rate is 30, so it plays if halfDamageRate is above 30.
				if ( (float)l / (float)max * 100.0f < target.halfDamageRate) {
					m_Animation.Play();
				}
			}
		}
	}
}
