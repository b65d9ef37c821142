namespace Battle
{
	//! バトルルール
	[System.FlagsAttribute]
	public enum BattleRule
	{
		/// <summary>
		/// Flag values, so the two rules can be combined by OR; for example, both together give
		/// 0x0003.
		/// </summary>
		Flag			= 0x0001,			// 開幕
 		Extermination	= 0x0002,			// 殲滅
	};

	//! 方向
	public enum Direction
	{
		/// <summary>
		/// Six directions in counter-clockwise order starting from the right, which suits a hex
		/// grid.
		/// </summary>
		Right			= 0,			//! ▶
		TopRight,						//! ↗
		TopLeft,						//! ↖
		Left,							//! ◀
		BottomLeft,						//! ↙
		BottomRight,					//! ↘
		/// <summary>
		/// Holds the count, 6, and must stay last so it can be used to size arrays and bound loops.
		/// </summary>
		DIRECTION_NUM,					//! 方向の数
	}

	//! バトルグループ
	public enum Group
	{
		Left			= 0,					//! 左のプレイヤー
		Right,									//! 右のプレイヤー
		Blue = Left, Red = Right,				//! 左右の色による別名
	}

	//! 地形属性
	[System.FlagsAttribute]
	public enum HexAttributeType
	{
		/// <summary>
		/// Flags, so a hex can have several terrains at once; Uneven together with Sands gives
		/// 0x0009.
		/// </summary>
		Uneven			= 0x0001,		//! 凹凸
		Snowfield		= 0x0002,		//! 雪原
		Waterside		= 0x0004,		//! 水辺
		Sands			= 0x0008,		//! 砂地
	}

	//! バトル結果
	public enum ResultType
	{
		Lose			= 0,		//! 負け
		Win,						//! 勝ち
		Draw,						//! 引き分け
		Retire,						//! リタイア
	}

	//! ルームタイプ
	public enum RoomType
	{
		/// <summary>
		/// Values start at 1, so 0 is not a valid room type.
		/// </summary>
		Quest_Single	= 0x01,	//! クエスト、シングル
		PvP_Shadow		= 0x02,	//! 対人戦、身内(ホロウのみ)
		PvP_Rating		= 0x03,	//! 対人戦、ランキング
		PvP_Dummy		= 0x04,	//! 対人戦、ダミーホロウ
	};

	//! 作戦
	public enum StrategyType
	{
		[DisplayName("めいれい")]
		Nothing			= 0,	//! 作戦なし
		[DisplayName("ガンガン")]
		Attack,					//! 積極的な攻撃を行う
		[DisplayName("こそこそ")]
		Defense,				//! 敵が攻めてくるまで動かない
		[DisplayName("おまかせ")]
		Everything,				//! 気にしない
		Default = Nothing,		//! 既定(作戦なし=めいれい)の別名
	}
}
