/// <summary>
/// バトル参加ユーザー情報データ
/// </summary>
[System.Serializable]
public class BattleEntryUserData
{
	/** ユーザーID */
	public uint user_id;

	/** ユーザー名 */
	public string user_name;

	/** グループ番号 */
	public int group_no;

	/** 出撃する小隊の戦車 */
	public BattlePanzerData[] platoon_data;

	/// <summary>
	/// ハッシュ用に名称を抜いたコピーを作る
	/// </summary>
	public BattleEntryUserData ShallowCopyForHash()
	{
		// platoon_data は元と同じ配列を指すので、呼び出し側で差し替えること
		BattleEntryUserData copy = (BattleEntryUserData)base.MemberwiseClone();
		copy.user_name = null;
		return copy;
	}
}
