using UnityEngine;
using DrariLia;

/// <summary>
/// プレハブ再利用クラス.
/// </summary>
public class PrefabReuse : MonoBehaviour
{
	/// <summary>
	/// InstanceID保存用.
	/// </summary>
	private int id;
	/// <summary>
	/// Gets the identifier.
	/// </summary>
	/// <value>The identifier.</value>
	public int Id{get{return id;}}

	/// <summary>
	/// 破棄かどうかの判定用.
	/// </summary>
	private bool isDestroy;

	/// <summary>
	/// Gets a value indicating whether this <see cref="PrefabReuse"/> is destroy.
	/// </summary>
	/// <value><c>true</c> if is destroy; otherwise, <c>false</c>.</value>
	public bool IsDestroy{get{return isDestroy;}}

	/// <summary>
	/// 対象のゲームオブジェクトの取得したビヘビア.
	/// </summary>
	private CMNBehaviour[] behaviour;

	/// <summary>
	/// 対象のゲームオブジェクトの取得したパーティクル.
	/// </summary>
	private ParticleSystem[] particles;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Resets the state on Awake; particles is not reset, so the first Resume collects the
		// particle systems.
		id = 0;
		isDestroy = false;
		behaviour = null;
	}

	/// <summary>
	/// プレハブを再利用用の設定.
	/// </summary>
	/// <param name="prefab">Prefab.</param>
	public void Resume(GameObject prefab)
	{
		isDestroy = false;
		gameObject.SetActive(true);
		
		id = prefab.GetInstanceID();
		
		// On the first Resume the particle systems and behaviours are only collected; later
		// Resumes replay them and send Start.
		if(particles == null){
			particles = GetComponentsInChildren<ParticleSystem>(true);
		}else{
			foreach(ParticleSystem ps in particles){
				if(ps.playOnAwake){
					// Play(false) restarts only this system, not its children, because every child
					// system is already in the list.
					ps.Play(false);
				}
			}
		}
		
		if(behaviour == null){
			behaviour = GetComponentsInChildren<CMNBehaviour>(true);
		}else{
			foreach(CMNBehaviour cb in behaviour){
				cb.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Prepares to suspend.
	/// </summary>
	public void PreSuspend()
	{
		isDestroy = true;
		
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 再利用できる様に値のリセットなどを実行.
	/// </summary>
	public void Suspend()
	{
		// Throws if Suspend is called before any Resume, because particles is still null then.
		foreach(ParticleSystem ps in particles){
			ps.Clear(false);
		}
	}
}
