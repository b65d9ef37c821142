/// <summary>
/// バトルコマンド情報データ (1ターンに1ユーザーが出す命令)
/// </summary>
[System.Serializable]
public class BattleCommandData
{
	/** ユーザーID */
	public uint user_id;

	/** 戦車ごとの移動命令 (BattlePanzer.StoreMoveCommandData で作る) */
	public Battle.BattleMoveData[] move_data;
}
