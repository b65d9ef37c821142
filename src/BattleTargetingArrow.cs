/*
 * Draws a growing arrow from an acting tank toward its target for a limited time, then clears
 * itself and fires a finish callback. SetTargeting picks the side's arrow sprite and resets width,
 * alpha and start time. LateUpdate re-aims and widens the arrow each frame until it reaches the
 * target distance or the display interval runs out, and both paths end in Clear. Timing uses real
 * time, so Time.timeScale has no effect; the battle's double and slow flags scale the interval and
 * growth rate instead.
 */
using Battle;
using DrariLia;
using System;
using UnityEngine;
using LantaTec;

/// <summary>
/// ターゲッティング矢印の制御クラス
/// </summary>
public class BattleTargetingArrow : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("ターゲットリングオブジェクト")]
	[DisallowNullOrEmpty]
	private GameObject	m_TargetRing		= null;

	[BeginGroup("矢印")]
	[SerializeField, DisplayName("左軍用")]
	private UISprite	m_LeftArrowSprite	= null;

	[SerializeField, EndGroup, DisplayName("右軍用")]
	private UISprite	m_RightArrowSprite	= null;

	[SerializeField, DisplayName("矢印が伸びるスケールスピード"), FloatClamp(0.0f, 1.0f)]
	private float		m_ScaleSpeed		= 0.4f;

	[SerializeField, DisplayName("矢印のアルファ最大値"), FloatClamp(0.01f, 1.0f)]
	private float		m_ArrowAlphaMax		= 0.75f;

	[SerializeField, DisplayName("矢印が表示されてる最大時間(秒)"), FloatClamp(0.01f)]
	private float		m_ArrowDisplayInterval	= 1.0f;

	//=============================================================
	// インスタンス変数
	//=============================================================

	private BattlePanzer		m_ActorPanzer	= null;
	private BattlePanzer		m_TargetPanzer	= null;
	private UISprite			m_CurrentArrow	= null;
	private float				m_StartTime		= 0.0f;
	private Action				m_FinishCallback= null;

	//=============================================================
	// 内部関数
	//=============================================================

	/// <summary>
	/// 起動時処理
	/// </summary>
	private void Awake()
	{
	}

	/// <summary>
	/// ターゲッティング対象をセットする
	/// </summary>
	/// <param name="actor">アクター</param>
	/// <param name="target">ターゲット</param>
	/// <param name="callback">表示終了時のコールバック</param>
	public void SetTargeting(BattlePanzer actor, BattlePanzer target, Action callback)
	{
		// Clearing first fires any callback still pending from an earlier targeting before the new
		// one is stored.
		Clear();

		gameObject.SetActive(true);

		m_ActorPanzer	= actor;
		m_TargetPanzer	= target;
		switch(m_ActorPanzer.group)
		{
			case Group.Left:
				m_LeftArrowSprite.gameObject.SetActive(true);
				m_RightArrowSprite.gameObject.SetActive(false);
				m_CurrentArrow = m_LeftArrowSprite;
				break;
			case Group.Right:
				m_LeftArrowSprite.gameObject.SetActive(false);
				m_RightArrowSprite.gameObject.SetActive(true);
				m_CurrentArrow = m_RightArrowSprite;
				break;
		}
		// Starting at width 1 and almost zero alpha lets LateUpdate grow the arrow from nothing.
		m_CurrentArrow.width = 1;
		m_CurrentArrow.alpha = 0.001f;
		m_TargetRing.SetActive(false);
		m_StartTime = Time.realtimeSinceStartup;
		m_FinishCallback = callback;
	}

	/// <summary>
	/// 表示クリア
	/// </summary>
	public void Clear()
	{
		// The callback is fired before being nulled, so each targeting reports its end at most
		// once.
		if( null != m_FinishCallback )
		{
			m_FinishCallback();
		}
		m_ActorPanzer	= null;
		m_TargetPanzer	= null;
		m_CurrentArrow	= null;
		m_FinishCallback= null;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 毎Frameの更新処理
	///	※UIの座標は毎Frame更新しないと移動対象の位置が変わったときに
	///	再構築しないと座標が反映されないため、ターゲットが移動することに備えて毎Frame更新処理をする
	/// </summary>
	private void LateUpdate()
	{

		if( null != m_TargetPanzer && null != m_ActorPanzer )
		{
			// Double speed wins over slow when both flags are set. An interval of 1 second becomes
			// 0.5 at double speed and 2 at slow speed, while the growth rate is doubled or halved
			// instead.
			float interval = BattleData.doubleSpeed ? m_ArrowDisplayInterval / 2.0f :
							 BattleData.slowSpeed ? m_ArrowDisplayInterval * 2.0f : m_ArrowDisplayInterval;
			float scaleSpeed = BattleData.doubleSpeed ? m_ScaleSpeed * 2.0f :
							   BattleData.slowSpeed ? m_ScaleSpeed / 2.0f : m_ScaleSpeed;

			float elapsed = Time.realtimeSinceStartup - m_StartTime;
			if( elapsed > interval )
			{
				Clear();
			}
			else if( null != m_CurrentArrow )
			{
				m_CurrentArrow.cachedTransform.position = m_ActorPanzer.transform.position;

				Vector3 dir = m_TargetPanzer.transform.localPosition - m_ActorPanzer.transform.localPosition;
				// Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's z
				// decides whether the rotation goes clockwise or counterclockwise.
				float angle = Vector3.Angle(Vector3.right, dir);
				if (0f > Vector3.Cross(Vector3.right, dir).z)
				{
					angle = -angle;
				}
				m_CurrentArrow.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, angle);

				int width = (int)dir.magnitude; 
				// The display ends once the arrow has reached the truncated target distance, which
				// also covers a target closer than 2 units.
				if( width <= m_CurrentArrow.width )
				{
					Clear();
				}
				else
				{
					int deltaW = width - m_CurrentArrow.width;
					// Each frame adds a fraction of the remaining gap, rounded up. At distance 301
					// from width 1 with speed 0.4, the width goes to 1+120=121, then to
					// 121+72=193.
					m_CurrentArrow.width += Mathf.CeilToInt(deltaW * scaleSpeed);

					float deltaA = m_ArrowAlphaMax - m_CurrentArrow.alpha;
					// Alpha eases toward the maximum the same way: 0.001 + (0.75 - 0.001) * 0.4
					// gives about 0.30 after one frame.
					m_CurrentArrow.alpha += deltaA * scaleSpeed;
				}
			}
		}
	}
}
