namespace Battle
{
	/// <summary>
	/// 戦車1台分の移動命令.
	/// BattlePanzer.StoreMoveCommandData が ref で書き込み、ApplyMoveCommandData が適用する.
	/// </summary>
	[System.Serializable]
	public struct BattleMoveData
	{
		/** ユーザーID */
		public uint user_id;

		/** 戦車ID */
		public int panzer_id;

		/** 目標ヘックス (1つなら経路を探索し、2つ以上ならそのまま経路として使う) */
		public Vector2i[] target_hex;

		/** 目標の向き (Direction) */
		public int target_dir;

		/** 選択した作戦 (StrategyType) */
		public int select_strategy;

		/** 命令作成時の現在ヘックス (照合用) */
		public Vector2i current_hex;

		/** 命令作成時の向き (照合用) */
		public int current_dir;

		/** 命令作成時のHP (照合用) */
		public int current_life;
	}
}
