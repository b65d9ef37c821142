using DrariLia;

/// <summary>
/// 画像を持つリストアイテムの基礎クラス.
/// 表示された時に m_MainTexture へ画像を読み込み、表示されなくなったら手放す (シーンの使用テクスチャ一覧で管理し、
/// どこでも使われなくなった画像は次の登録時に解放される).
/// </summary>
public abstract class CmnUnloadListItem<T> : ListItemGeneric<T>
{
	/// <summary>
	/// 画像を表示するテクスチャ. 派生クラスが base.Awake の前に設定する.
	/// </summary>
	protected UITexture m_MainTexture = null;

	/// <summary>
	/// 初期化. 読み込むまでは何も表示しない.
	/// </summary>
	protected virtual void Awake()
	{
		if (m_MainTexture != null)
		{
			m_MainTexture.mainTexture = null;
		}
	}

	/// <summary>
	/// 表示時: 画像の読み込みを頼む.
	/// </summary>
	/// <param name="textureFilePath">画像のパス.</param>
	protected void OnItemShowFunc(string textureFilePath)
	{
		SceneBase scene = SceneBase.Instance;
		if (m_MainTexture == null || scene == null || string.IsNullOrEmpty(textureFilePath))
		{
			return;
		}
		scene.ChangeListItemTexture(m_MainTexture, textureFilePath);
	}

	/// <summary>
	/// 非表示時: 画像を外し、使用を取り下げる. 表示時と同じパスを渡す.
	/// </summary>
	/// <param name="textureFilePath">画像のパス.</param>
	protected void OnItemHideFunc(string textureFilePath)
	{
		if (m_MainTexture == null)
		{
			return;
		}
		m_MainTexture.mainTexture = null;
		SceneBase scene = SceneBase.Instance;
		if (scene != null && !string.IsNullOrEmpty(textureFilePath))
		{
			scene.RemoveUseTextureList(m_MainTexture, textureFilePath);
		}
	}
}
