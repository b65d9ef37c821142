using DrariLia;

/// <summary>
/// ListItemAdapter に並ぶリストアイテムの基礎クラス.
/// アダプターから object で届く表示データを T にして OnItemShow / OnItemHide / OnItemRelease に渡す.
/// </summary>
/// <typeparam name="T">アイテムの表示データ (アダプターに渡した配列の要素の型).</typeparam>
public abstract class ListItemGeneric<T> : CMNBehaviour, IListItem
{
	private ListItemAdapter m_ParentAdapter = null;	// このアイテムを表示しているアダプター
	private int m_ItemIndex = -1;					// 表示中のデータの番号

	/// <summary>
	/// このアイテムを表示しているアダプター (最初の表示までは null).
	/// </summary>
	protected ListItemAdapter parentAdapter
	{
		get { return m_ParentAdapter; }
	}

	/// <summary>
	/// 表示中のデータ. 設定するとアダプターのデータを置き換え、表示し直す.
	/// </summary>
	protected T ItemData
	{
		get { return (T)m_ParentAdapter[m_ItemIndex]; }
		set { m_ParentAdapter[m_ItemIndex] = value; }
	}

	/// <summary>
	/// アイテムが表示された時に呼ばれる.
	/// </summary>
	protected abstract void OnItemShow(int index, T item);

	/// <summary>
	/// アイテムが表示されなくなった時に呼ばれる.
	/// </summary>
	protected abstract void OnItemHide(int index, T item);

	/// <summary>
	/// アイテムのデータが再設定された時に呼ばれる.
	/// </summary>
	protected abstract void OnItemRelease(int index, T item);

	void IListItem.OnItemShow(int index, object data, ListItemAdapter adapter)
	{
		m_ParentAdapter = adapter;
		m_ItemIndex = index;
		OnItemShow(index, (T)data);
	}

	void IListItem.OnItemHide(int index, object data, ListItemAdapter adapter)
	{
		m_ParentAdapter = adapter;
		OnItemHide(index, (T)data);
	}

	void IListItem.OnItemRelease(int index, object data, ListItemAdapter adapter)
	{
		m_ParentAdapter = adapter;
		OnItemRelease(index, (T)data);
	}
}
