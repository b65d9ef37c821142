/*
 * Turns a placeholder object into an instance of a prefab. In Awake it either builds the instance
 * at once or passes itself to ancestors through "AwakeLinkPrefab" so that they can call Create
 * later. Create gets the prefab from the field or loads it by prefabName, and places the clone as
 * a sibling at this object's transform. It can copy this object's other components onto the clone
 * and then sends the configured message with a SendParam. It can also hide and destroy the
 * placeholder, and m_Loaded stops a second build.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using System.Reflection;

/// <summary>
/// リンクプレハブ.
/// </summary>
public class LinkPrefab : MonoBehaviour
{
	/// <summary>
	/// Payload passed to the target method: the created instance and this component's number.
	/// </summary>
	public struct SendParam
	{
		public GameObject gmo;
		public int number;
	}

    /// <summary>
    /// リンク先の作成した時に使用.
    /// </summary>
    [DisplayName("プレハブ")]
    public GameObject prefab;

    /// <summary>
    /// リンク先プレハブ作成後、メッセージを送る相手.
    /// </summary>
    [DisplayName("生成後にメッセージを送るターゲット")]
    public GameObject target;

    /// <summary>
    /// リンク先プレハブ作成後、呼び出すメソッド名.
    /// </summary>
    [DisplayName("Method")]
    public string functionName;

    /// <summary>
    /// 作成したかのフラグ.
    /// </summary>
    private bool m_Loaded;

    /// <summary>
    /// 起動時にリンクするかのフラグ.
    /// </summary>
    [DisplayName("起動時にリンクするか")]
    public bool m_LinkAwake = true;
    /// <summary>
    /// リンクするプレハブ名.
    /// </summary>
    [DragAndDrop(DragAndDropAttribute.GetType.FilePath, "Assets/Application/Resources/", ".prefab")]
    [DisplayName("プレハブ名")]
    public string prefabName = string.Empty;

    /// <summary>
    /// リンク先を生成後に自分を削除するかのフラグ.
    /// </summary>
    [DisplayName("リンク後に自身を削除する")]
    public bool m_DestroySelfEnable = true;

    /// <summary>
    /// リンク先の名前につける番号指定.
    /// </summary>
    [DisplayName("連番")]
    public int number = -1;

    /// <summary>
    /// コンポーネントを移動する際に使用.
    /// </summary>
    [SerializeField]
    [DisplayName("コンポーネントの移動")]
    private bool moveComponents = true;

    /// <summary>
    /// リンクしたか取得.
    /// </summary>
    public bool loaded { get { return m_Loaded; } }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	void Awake()
	{
        // When linking is deferred, components on this object and its parents receive this
        // LinkPrefab and can call Create; having no receiver is not an error.
        if (m_LinkAwake)
        {
            Create();
        }else
        {
            gameObject.SendMessageUpwards("AwakeLinkPrefab", this, SendMessageOptions.DontRequireReceiver);
        }
	}

	/// <summary>
	/// プレハブの生成処理.
	/// </summary>
	/// <returns>The create.</returns>
	public GameObject Create()
	{
		// An assigned prefab takes priority; the load result is stored back into prefab so later
		// calls skip loading. An empty prefabName with no prefab returns null before anything is
		// created.
		if(null == prefab)
		{
			if(string.IsNullOrEmpty (prefabName))
			{
				return null;
			}
			prefab = CMNResources.Load (prefabName) as GameObject;
        }

		// After the first build, calls return the prefab reference instead of making another
		// instance.
		if(m_Loaded)
		{
			return prefab;
		}
		GameObject newObject = null;

		int pos = 0;
		GameObject load_object = prefab as GameObject;
		newObject = (GameObject)Instantiate(load_object);

		//親に対して移動
		bool attach_move = true;
		
		//位置情報をOBJ生成位置に変更する処理
		//プレハブに記述時期は名前を2桁の数字で記述する
		string prefixNumber = string.Empty;
		if(number >= 0)
		{
			// The number becomes a two-digit prefix, e.g. 3 gives "03_Enemy" and 12 gives
			// "12_Enemy"; the default -1 adds no prefix.
			prefixNumber = string.Format("{0:D2}_", number);
		}

		newObject.name = prefixNumber + load_object.name;
		newObject.SetLayer(gameObject.layer);

		if(attach_move)//親に対して移動
		{
			// The clone becomes a sibling with this object's world position and rotation; scales
			// multiply per axis, e.g. placeholder (2,2,1) times prefab (1,0.5,1) gives (2,1,1).
			Vector3 scale = newObject.transform.localScale;
			newObject.transform.parent = this.transform.parent;
			newObject.transform.position = this.transform.position;
            newObject.transform.localScale = Vector3.Scale(this.transform.localScale, scale);
            newObject.transform.rotation = this.transform.rotation;
        }else
		{
			Vector3 position = Vector3.zero;
			
			Vector3 scale = newObject.transform.localScale;
			
			newObject.transform.parent = this.transform;
			newObject.transform.localPosition = position;
			newObject.transform.localScale = scale;
		}

        // Components are moved before Send, so the receiver already sees them on the new object.
        if (moveComponents)
        {
            MoveComponents(this.gameObject, newObject);
        }

        Send(newObject);
        pos++;

		//リンク先を生成後に自分を削除するか
		if(m_DestroySelfEnable)
		{
			// Deactivating first hides the placeholder at once, because Destroy only takes effect
			// at the end of the frame.
			this.gameObject.SetActive(false);
			Destroy(this.gameObject);
		}

		m_Loaded = true;//すでに生成はした

		return newObject;
	}

	/// <summary>
	/// Send the specified gmo.
	/// </summary>
	/// <param name="gmo">Gmo.</param>
	void Send(GameObject gmo)
	{
		//メッセージを送らない
		if(string.IsNullOrEmpty(functionName))
		{
			return;
		}

		//メッセージの送り先が特に決まっていない場合はリンク先に送る
		if(target == null)
		{
			// The fallback is written into the field, so it stays as the target afterwards.
			target = gmo;
		}

		//送るパラメータをセットする
		SendParam param = new SendParam();
		param.gmo = gmo;
		param.number = number;
		
		target.SendMessage(functionName, param, SendMessageOptions.DontRequireReceiver);
		
	}

    /// <summary>
    /// コンポーネントを移動する.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    void MoveComponents(GameObject from, GameObject to)
    {
        var components = from.GetComponents (typeof(Component));
        for(int i = 0; i < components.Length; i++){
			// Transform and LinkPrefab components are skipped and stay on the placeholder.
			if(components[i] as Transform != null || components[i] as LinkPrefab != null){
				continue;
			}
			
			System.Type type = components[i].GetType();
			// This is a shallow field copy: reference fields end up shared, and properties and
			// inherited private fields are not copied.
			Component new_component = to.AddComponent(type);
			
			
			FieldInfo[] fieldInfo = type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

			foreach(FieldInfo targetField in fieldInfo)
			{
				targetField.SetValue(new_component, targetField.GetValue(components[i]) );
			}
			// Outside play mode the originals are kept, so the placeholder keeps its components.
			if(Application.isPlaying)
			{
				Destroy (components[i]);
			}
		}
    }
    
    /// <summary>
    /// Prefabの名前を取得する.
    /// </summary>
    /// <returns></returns>
    public string GetPrefabName()
    {
        if(null != prefab){
            return prefab.name;
        }
        // Everything up to the last slash is stripped, e.g. "UI/Dialog/Popup" gives "Popup".
        return Regex.Replace (prefabName, @"^.*/", string.Empty);
    }
}
