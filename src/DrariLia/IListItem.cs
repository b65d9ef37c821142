namespace DrariLia
{
	/// <summary>
	/// ListItemAdapter が表示するリストアイテム.
	/// </summary>
	public interface IListItem
	{
		/// <summary>
		/// アイテムが表示された時に呼ばれる.
		/// </summary>
		void OnItemShow(int index, object data, ListItemAdapter adapter);

		/// <summary>
		/// アイテムが表示されなくなった時に呼ばれる.
		/// </summary>
		void OnItemHide(int index, object data, ListItemAdapter adapter);

		/// <summary>
		/// アイテムのデータが再設定された時に呼ばれる.
		/// </summary>
		void OnItemRelease(int index, object data, ListItemAdapter adapter);
	}
}
