//*****************************************
//	TouchEffect
//	タッチエフェクトの表示・更新
//	タッチ時にエフェクトを表示する
//	エフェクトはタッチした座標に表示される
//*****************************************

using System.Collections.Generic;
using UnityEngine;

public class TouchEffect : MonoBehaviour {
	[SerializeField]
	[DisplayName("事前作成数")]
	private int m_InitNum = 5;
	/// <summary>
	/// Holds one particle system per instantiated touch effect; it grows when every entry is still
	/// playing.
	/// </summary>
	private List<ParticleSystem> m_EffectList;
	private bool m_Initialized;

	#region Life_Cycle
	void Start () {
	}
	
	// Update is called once per frame
	void Update()
	{
	    // Touches are ignored until Init has created at least one instance.
	    if (!m_Initialized)
	    {
	        return;
	    }
		if(Input.touchCount > 0) //タッチ数が0ではない
		{
			// Only the first touch, and only when it begins, triggers an effect.
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				Vector3 pos = Input.GetTouch(0).position;
				pos.z = 0;
				
				//タッチの場所にエフェクトを生成
				Vector3 inPos = pos;
				
				var efectObj = GetFreeEffect();
				// Init and GetFreeEffect leave instances inactive, so the system's parent object
				// is activated here before it is moved to the touch point.
				efectObj.gameObject.transform.parent.gameObject.SetActive(true);
				var cam = DrariLia.SceneBase.Instance.UICamera();
                if (cam != null)
                {
                    // Without a UI camera the object is activated but neither moved nor played.
                    efectObj.gameObject.transform.parent.position = cam.ScreenToWorldPoint(inPos);
                    efectObj.Play(true);
                }
			}
		}
	}
	#endregion Life_Cycle

	public void Init()
	{
        if (m_Initialized)
	    {
	        return;
	    }
        
        m_EffectList = new List<ParticleSystem>();
	    for (int i = 0; i < m_InitNum; i++)
	    {
            var obj = CMNUtil.InstantiatePrefub("Prefabs/Common/CmnEffectTouch", "TouchEffect", this.transform);
            if (obj != null)
            {
                obj.transform.localScale = Vector3.one;
                m_EffectList.Add(obj.GetComponentInChildren<ParticleSystem>());
                obj.SetActive(false);
                m_Initialized = true;
            }
            else
            {
                // A failed load stops the loop and clears the flag, so Init can run again and
                // rebuild the list.
                m_Initialized = false;
                break;
            }
        }
	}

	#region Private_Methods
	private ParticleSystem GetFreeEffect()
	{
		for (int i = 0; i < m_EffectList.Count; i++)
		{
			if (!m_EffectList[i].IsAlive(true))
			{
				// The first entry with no live particles is reused.
				return m_EffectList[i];
			}
		}
        var obj = CMNUtil.InstantiatePrefub("Prefabs/Common/CmnEffectTouch", "TouchEffect", this.transform);
        var result = obj.GetComponentInChildren<ParticleSystem>();
	    m_EffectList.Add(result);
	    obj.SetActive(false);
        return result;
	}
	#endregion Private_Methods
}
