namespace LantaTec
{
	/// <summary>
	/// 起動中だけ保持するセッション情報: ログイン中のユーザー、進行中のバトル、
	/// 各一覧画面で最後に選んだ並び替え・絞り込みの種類.
	/// </summary>
	public static class RuntimeData
	{
		/// <summary>ユーザーID(ログインで設定).</summary>
		public static uint UserId { get; set; }

		/// <summary>ユーザー名.</summary>
		public static string UserName { get; set; }

		/// <summary>認証トークン(通信に付ける).</summary>
		public static string AuthToken { get; set; }

		/// <summary>進行中のバトルID.</summary>
		public static int CurrentBattleId { get; set; }

		/// <summary>PvDのダミー敵(解説者)ID.</summary>
		public static int DummyEnemyId { get; set; }

		// 並び替え・絞り込み(各画面の列挙値を int で保持).

		/// <summary>アルバムの学校絞り込み(学校ID、0は全て).</summary>
		public static int AlbumSortTypeRefine { get; set; }

		/// <summary>キャラ一覧の並び順(ESortTypeParam).</summary>
		public static int CharaCatalogSortTypeParam { get; set; } = (int)ESortTypeParam.eDateDown;

		/// <summary>素材キャラ選択の並び順(ESortTypeParam).</summary>
		public static int CharaMaterialSortTypeParam { get; set; } = (int)ESortTypeParam.eDateDown;

		/// <summary>編成キャラ選択の並び順(ESortTypeChara).</summary>
		public static int FormationCharaSortTypeChara { get; set; } = (int)ESortTypeChara.eDate;

		/// <summary>編成キャラ選択の絞り込み(ESortTypeRefine).</summary>
		public static int FormationCharaSortTypeRefine { get; set; } = (int)ESortTypeRefine.eAll;

		/// <summary>編成戦車選択の並び順(ESortTypePanzer).</summary>
		public static int FormationPanzerSortTypePanzer { get; set; } = (int)ESortTypePanzer.eDate;

		/// <summary>編成戦車選択の絞り込み(ESortTypeRefine).</summary>
		public static int FormationPanzerSortTypeRefine { get; set; } = (int)ESortTypeRefine.eAll;

		/// <summary>フレンド一覧の並び順(ESortTypeFriend).</summary>
		public static int FriendListSortTypeParam { get; set; } = (int)ESortTypeFriend.eLogin;

		/// <summary>フレンド申請一覧の並び順(ESortTypeFriendRequest).</summary>
		public static int FriendListSortTypeRequest { get; set; } = (int)ESortTypeFriendRequest.eEntry;

		/// <summary>戦車一覧の並び順(ESortTypeParam).</summary>
		public static int PanzerCatalogSortTypeParam { get; set; } = (int)ESortTypeParam.eDateDown;

		/// <summary>パーツ一覧の並び順(ESortTypeParam).</summary>
		public static int PartsCatalogSortTypeParam { get; set; } = (int)ESortTypeParam.eDateDown;

		/// <summary>パーツ換装の並び順(ESortTypeParam).</summary>
		public static int PartsChangeSortTypeParam { get; set; } = (int)ESortTypeParam.eDateDown;
	}
}
