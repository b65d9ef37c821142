/*
 * Plays particle effects from a prefab or a resource path without callers creating or destroying
 * them. Each created effect gets an increasing id, a priority and an alive flag, and is kept in an
 * active list, while idle instances wait, deactivated under a pool object, in stacks keyed by
 * name. CreateEffect reuses a pooled instance of the same name or instantiates a new one, then
 * InitializeEffect parents, places and registers it, pushing out the oldest lowest-priority entry
 * once the cap is reached. LateUpdate returns finished effects to the pool unless the manager is
 * paused.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// パーティクルエフェクト管理
/// 手動で生成/削除せずにエフェクトを利用可能
/// 同エフェクトで未使用の物がある場合は使い回す
/// 生成数の最大値を超えた場合は古いエフェクトを削除する
/// </summary>
public class ParticleEffectManager : DrariLia.CMNBehaviour
{
	/// <summary>
	/// 状態
	/// </summary>
	private enum State
	{
		/// <summary> 再生中 </summary>
		Play = 0,
		/// <summary> 一時停止中 </summary>
		Pause,
	}

	/// <summary>
	/// エフェクトデータ
	/// </summary>
	public class EffectData : IEffectData
	{
		/// <summary> 識別ID </summary>
		private int			m_Id			=  0;
		/// <summary> 優先度 </summary>
		private int			m_Priority		=  0;
		/// <summary> 生存フラグ </summary>
		private bool		m_Alive			= false;
		/// <summary> ループフラグ </summary>
		private bool		m_Loop			= false;
		/// <summary> エフェクト名 </summary>
		private string		m_Name			= null;
		/// <summary> ゲームオブジェクト </summary>
		private GameObject	m_GameObject	= null;
		/// <summary> 生成時のスケール </summary>
		private Vector3		m_OriginalScale;
		/// <summary> パーティクルシステム </summary>
		private ParticleSystem	m_ParticleSystem;

		/// <summary>
		/// Setters exist only as explicit IEffectData members, so outside code reads an effect
		/// through the public properties; IEffectData is protected, so only the manager and its
		/// subclasses can write.
		/// </summary>
		int				IEffectData.id				{ get { return m_Id; }				set { m_Id = value; } }
		int				IEffectData.priority		{ get { return m_Priority; }		set { m_Priority = value; } }
		bool			IEffectData.alive			{ get { return m_Alive; }			set { m_Alive = value; } }
		bool			IEffectData.loop			{ get { return m_Loop; }			set { m_Loop = value; } }
		string			IEffectData.name			{ get { return m_Name; }			set { m_Name = value; } }
		GameObject		IEffectData.gameObject		{ set { m_GameObject = value; } }
		Vector3			IEffectData.originalScale	{ get { return m_OriginalScale; }	set { m_OriginalScale = value; } }
		ParticleSystem	IEffectData.particleSystem	{ get { return m_ParticleSystem; }	set { m_ParticleSystem = value; } }

		/// <summary> ゲームオブジェクト </summary>
		public GameObject gameObject	{ get { return m_GameObject; } }
		/// <summary> 生存フラグ </summary>
		public bool isAlive				{ get { return m_Alive; } }
		/// <summary> ループフラグ </summary>
		public bool isLoop				{ get { return m_Loop; } }

		/// <summary>
		/// 停止・クリア
		/// </summary>
		public void Stop()
		{
			// After Stop and Clear no particles are left, so the next unpaused LateUpdate returns
			// this effect to the pool.
			if (m_Alive)
			{
				if (null != m_ParticleSystem)
				{
					m_ParticleSystem.Stop();
					m_ParticleSystem.Clear();
				}
				m_Alive = false;
			}
		}
	}

	/// <summary>
	/// エフェクトデータ参照インターフェイス
	/// </summary>
	protected interface IEffectData
	{
		int				id				{ get; set; }
		int				priority		{ get; set; }
		bool			alive			{ get; set; }
		bool			loop			{ get; set; }
		string			name			{ get; set; }
		GameObject		gameObject		{ set; }
		Vector3			originalScale	{ get; set; }
		ParticleSystem	particleSystem	{ get; set; }
	}

	/// <summary> エフェクトデータリスト </summary>
	private List<EffectData> m_EffectData;
	/// <summary> 現在の状態 </summary>
	private State m_State;
	/// <summary> 非表示の空きオブジェクト管理用 </summary>
	private Dictionary<string, Stack<EffectData>> m_EffectPool;
	/// <summary> 非表示のオブジェクトを格納しておく親 </summary>
	private Transform m_PoolRoot;

	/// <summary> 同時に出現可能なエフェクト最大数 </summary>
	[DisplayName("同時に出現可能なエフェクト最大数")]
	public int	effectMaxNum			= 20;
	/// <summary> リソース読み込み時のルートパス </summary>
	[DisplayName("リソース読み込み時のルートパス")]
	public string	effectResourceRoot	= "Prefabs/Effect/";

	/// <summary>エフェクト識別IDのシーケンス </summary>
	private int m_SequenceId = 1;

	void Awake()
	{
		// The capacity uses effectMaxNum as it is at Awake; the cap itself is checked against the
		// current field value in InitializeEffect.
		m_EffectData = new List<EffectData>( effectMaxNum );
		m_State = State.Play;

		m_EffectPool = new Dictionary<string, Stack<EffectData>>();
		// Idle instances are reparented under this child of the manager and deactivated.
		GameObject pool = new GameObject( "EffectPool" );
		pool.transform.parent = this.transform;
		m_PoolRoot = pool.transform;
	}

	void LateUpdate()
	{
		// Skipped while paused, so paused effects stay registered. RemoveByEffectAlive pools each
		// finished effect while it decides on its removal.
		if( State.Play == m_State )
		{
			// 終了したエフェクトはLateUpdateでまとめてプールへ戻す
			m_EffectData.RemoveAll( RemoveByEffectAlive );
		}
	}

	/// <summary>
	/// エフェクトの一時停止
	/// </summary>
	public void PauseEffect()
	{
		// The state guard makes a repeated pause or resume a no-op.
		if( m_State == State.Play )
		{
			foreach( EffectData data in m_EffectData )
			{
				( (IEffectData)data ).particleSystem.Pause();
			}
			m_State = State.Pause;
		}
	}

	/// <summary>
	/// エフェクトの再開
	/// </summary>
	public void ResumeEffect()
	{
		if( m_State == State.Pause )
		{
			foreach( EffectData data in m_EffectData )
			{
				( (IEffectData)data ).particleSystem.Play();
			}
			m_State = State.Play;
		}
	}

	/// <summary>
	/// エフェクトの生成(プレハブ)
	/// </summary>
	/// <param name="prefab">エフェクトのプレハブ</param>
	/// <param name="parent">生成した親</param>
	/// <param name="localPos">相対位置</param>
	/// <param name="priority">優先度(最大値を超えた場合はこの値が高いエフェクトが残る。優先度が同じ場合はより古いものから削除していく)</param>
	/// <return>エフェクトデータ(扱いはゲームオブジェクトにAddComponentをしたものと考えてください)</return>
	public EffectData CreateEffect( GameObject prefab, Transform parent, Vector3 localPos, int priority = 0, int layer = -1 )
	{
		// The prefab name is the pool key; the path overload keys by file name only, so same-named
		// prefabs in different folders share one stack.
		string		name     = prefab.name;
		bool		recycle  = true;
		EffectData	data     = GetEffectDataFromPool( name );

		if( null == data )
		{
			IEffectData model	= data = new EffectData();
			model.name				= name;
			model.gameObject		= CMNUtil.InstantiatePrefub( prefab, prefab.name );
			model.originalScale		= data.gameObject.transform.localScale;
			model.particleSystem	= data.gameObject.GetComponentInChildren<ParticleSystem>();
			model.loop				= CheckLoopEffect( data.gameObject );

			// A fresh instance skips the scale reset, reactivation and restart that
			// InitializeEffect applies to recycled ones.
			recycle = false;
		}

		return InitializeEffect( data, recycle, parent, localPos, priority, layer );
	}

	/// <summary>
	/// エフェクトの生成(パス指定)
	/// </summary>
	/// <param name="prefabPath">エフェクトのプレハブのパス</param>
	/// <param name="parent">生成した親</param>
	/// <param name="localPos">相対位置</param>
	/// <param name="priority">優先度(最大値を超えた場合はこの値が高いエフェクトが残る。優先度が同じ場合はより古いものから削除していく)</param>
	/// <return>エフェクトデータ(扱いはゲームオブジェクトにAddComponentをしたものと考えてください)</return>
	public EffectData CreateEffect( string prefabPath, Transform parent, Vector3 localPos, int priority = 0, int layer = -1 )
	{
		string		name     = System.IO.Path.GetFileName( prefabPath );
		bool		recycle  = true;
		EffectData	data     = GetEffectDataFromPool( name );

		if( null == data )
		{
			IEffectData model	= data = new EffectData();
			model.name				= name;
			model.gameObject		= CMNUtil.InstantiatePrefub( effectResourceRoot+prefabPath, System.IO.Path.GetFileName( prefabPath ) );
			model.originalScale		= data.gameObject.transform.localScale;
			model.particleSystem	= data.gameObject.GetComponentInChildren<ParticleSystem>();
			model.loop				= CheckLoopEffect( data.gameObject );

			recycle = false;
		}

		return InitializeEffect( data, recycle, parent, localPos, priority, layer );
	}

	/// <summary>
	/// 生成情報設定
	/// </summary>
	/// <param name="data">エフェクトデータ</param>
	/// <param name="recycle">リサイクルオブジェクト判定</param>
	/// <param name="parent">生成した親</param>
	/// <param name="localPos">相対位置</param>
	/// <param name="priority">優先度</param>
	/// <return>エフェクトデータ</return>
	private EffectData InitializeEffect( EffectData data, bool recycle, Transform parent, Vector3 localPos, int priority, int layer = -1 )
	{
		// 指定がある場合のみレイヤー設定
		if( 0 < layer )
		{
			// Layer 0 and the default -1 both leave the layer unchanged, since the test is 0 <
			// layer.
			data.gameObject.layer = layer;
		}

		// A missing parent gives the caller null instead of an effect.
		if( null == parent )
		{
			CMNDebug.LogWarning( "not assign parent. obj=" + data.gameObject.name );
			return null;
		}

		data.gameObject.transform.parent         = parent;
		data.gameObject.transform.localPosition  = localPos;

		IEffectData	model	= data;

		// プールオブジェクトのリサイクルの場合のみ行う
		if( recycle )
		{
			// Restores the scale captured at creation, then restarts the system from empty so a
			// recycled effect starts like a new one.
			data.gameObject.transform.localScale	= model.originalScale;
			data.gameObject.SetActive( true );
			// 再生前に停止とクリア
			model.particleSystem.Stop();
			model.particleSystem.Clear();
			// 再生
			model.particleSystem.Play();
		}

		// Ids only increase, so a higher id means a newer effect; they feed the sort tie-break and
		// the object name, e.g. id 7 for "Hit" gives "0007_Hit".
		model.id		= m_SequenceId++;
		model.priority	= priority;
		model.alive		= true;

		data.gameObject.name = string.Format( "{0:D4}_{1}", model.id, model.name );

		// 最大値を超えているか
		if( effectMaxNum <= m_EffectData.Count )
		{
			// 削除
			m_EffectData.Sort( SortByPriority );
			// Sorted by priority descending and, within a priority, by id descending, the last
			// entry is the oldest of the lowest priority. With a cap of 2 and entries (priority 1,
			// id 3) and (priority 0, id 4), the id 4 entry is stopped and pooled. The new effect
			// is not yet in the list, so it is always added, even if its priority is the lowest.
			int				toRemoveIndex	= m_EffectData.Count - 1;
			EffectData		toRemove		= m_EffectData[ toRemoveIndex ];
			m_EffectData.RemoveAt( toRemoveIndex );
			( (IEffectData)toRemove ).particleSystem.Stop();
			( (IEffectData)toRemove ).particleSystem.Clear();

			SetEffectDataToPool( toRemove );
		}

		m_EffectData.Add( data );
		return data;
	}

	/// <summary>
	/// 未使用中エフェクトプールから取得
	/// </summary>
	/// <param name="effectName">エフェクト名</param>
	/// <return>プール中のエフェクトデータ</return>
	private EffectData GetEffectDataFromPool( string effectName )
	{
		// プール中のエフェクトを優先
		if( m_EffectPool.ContainsKey( effectName ) )
		{
			// A stack hands back the most recently pooled instance first.
			Stack<EffectData>	pool = m_EffectPool[ effectName ];
			if( 0 < pool.Count )
			{
				return pool.Pop();
			}
		}

		return null;
	}

	/// <summary>
	/// 未使用中エフェクトプールへ格納
	/// </summary>
	/// <param name="data">エフェクトデータ</param>
	private void SetEffectDataToPool( EffectData data )
	{
		// Assigning parent keeps the world transform, which can change localScale, so the saved
		// local scale is put back afterwards.
		Vector3	poolScale = data.gameObject.transform.localScale;
		data.gameObject.transform.parent        = m_PoolRoot;
		data.gameObject.transform.localRotation = Quaternion.identity;
		data.gameObject.transform.localScale    = poolScale;
		data.gameObject.SetActive( false );

		// 未使用のエフェクトを保存しておく
		if( m_EffectPool.ContainsKey( ( (IEffectData)data ).name ) )
		{
			m_EffectPool[ ( (IEffectData)data ).name ].Push( data );
		}
		else
		{
			// The stack for a name is created on its first use.
			Stack<EffectData>	pool = new Stack<EffectData>();
			pool.Push( data );
			m_EffectPool[ ( (IEffectData)data ).name ] = pool;
		}
	}

	/// <summary>
	/// ループエフェクトか検証
	/// </summary>
	/// <param name="go">エフェクトのGameObject</param>
	/// <return>ループエフェクトならtrue</return>
	private bool CheckLoopEffect( GameObject go )
	{
		// An effect counts as looping if any particle system in its hierarchy loops.
		ParticleSystem[]	systems = go.GetComponentsInChildren<ParticleSystem>();
		foreach( ParticleSystem particleSystem in systems )
		{
			if( particleSystem.loop )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// エフェクトのソート用
	/// </summary>
	private int SortByPriority( IEffectData a, IEffectData b )
	{
		// Negative means a comes first: higher priority first, then higher id, so newer before
		// older.
		if( a.priority == b.priority )
		{
			return b.id - a.id;
		}
		return b.priority - a.priority;
	}

	/// <summary>
	/// 終了しているエフェクトを削除検索用
	/// </summary>
	private bool RemoveByEffectAlive( EffectData a )
	{
		// true here means finished and to be removed; an effect without a particle system counts
		// as finished and is pooled on the next pass.
		bool	alive = true;

		if( ( null != ((IEffectData)a).particleSystem ) )
		{
			// パーティクルが生存していない場合に終了判定
			alive = ! ( ((IEffectData)a).particleSystem.IsAlive( true ) );
		}

		if( alive )
		{
			SetEffectDataToPool( a );
		}
		return alive;
	}
}
