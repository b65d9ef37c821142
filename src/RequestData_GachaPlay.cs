using System;

// ガチャ実行
[Serializable]
public class RequestData_GachaPlay : RequestData_Base {
		public int	gacha_group_id;		// ガチャグループID
		public int	gacha_id;			// ガチャID
		public int	button_id;			// ボタンID
		/// <summary>
		/// The number of draws for one call.
		/// </summary>
		public int	play_count;			// ガチャコール数
		public int	tutorial_type;		// チュートリアルタイプ
} // RequestData_GachaPlay

// ガチャ実行
[Serializable]
public class ResponseData_GachaPlay : ResponseData_Base {
		/// <summary>
		/// The bonus results arrive apart from the regular prizes.
		/// </summary>
		public LantaTec.GachaResultData[]	prizeArray;	// ガチャ当選データ配列
		public LantaTec.GachaResultData[]	bonusArray;	// ボーナスデータ
		public LantaTec.GachaMovie.GachaMovieWordData voice;
} // ResponseData_GachaPlay
