namespace DrariLia.Extensions
{
	/// <summary>
	/// int の拡張.
	/// 演出シーン (AppScene 派生) の中では MenuId が今のメニュー ID (int) のプロパティを指すので、
	/// そこから `MenuId.CHARA_AWAKE` と書いて編成へ戻るときのメニュー ID を取れるようにする.
	/// 値は受け手に関係なく DrariLia.Network.MenuId のもの.
	/// </summary>
	public static class Int32Extensions
	{
		extension(int self)
		{
			/// <summary>
			/// キャラ覚醒の演出から編成へ戻るときのメニュー ID.
			/// </summary>
			public int CHARA_AWAKE
			{
				get { return (int)DrariLia.Network.MenuId.CHARA_AWAKE; }
			}

			/// <summary>
			/// スキルアップの演出から編成へ戻るときのメニュー ID.
			/// </summary>
			public int CHARA_SKILLUP
			{
				get { return (int)DrariLia.Network.MenuId.CHARA_SKILLUP; }
			}
		}
	}
}
