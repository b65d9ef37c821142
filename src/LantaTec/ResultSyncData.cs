using System;

namespace LantaTec
{
	/// <summary>
	/// リザルトの同期対戦(PvP)データ. 今のリザルト画面が読む項目は無く、ルームの種類の区別に使う.
	/// </summary>
	[Serializable]
	public class ResultSyncData
	{
	}
}
