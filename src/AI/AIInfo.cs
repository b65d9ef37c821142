namespace AI
{
	/// <summary>
	/// AIの思考パラメータ (AIファイルのJSON). 書かれていない項目は初期値のまま.
	/// </summary>
	public class AIInfo
	{
		/// <summary>
		/// 狙う敵の選び方
		/// </summary>
		public enum TargetType
		{
			NEAR = 0,		// 一番近い敵
			WEAK,			// 残りHPが一番少ない敵
			LEADER,			// フラッグ・リーダーを優先し、その中で一番近い敵
		}

		/** 狙う敵の選び方 (TargetType) */
		public int target_type = (int)TargetType.NEAR;

		/** 敵を探す範囲(ヘックス数). 0以下はマップ全体 */
		public int search_range = 0;

		/** 作戦「こそこそ」で動き出す敵との距離(ヘックス数) */
		public int defense_range = 3;

		/** 狙う敵を見直すまでのフレーム数. 0以下は考えるたびに選び直す */
		public int think_interval = 0;
	}
}
