namespace LantaTec
{
	//! ステージステータス(StageSelectUtil の集計の添字にもなるので並びを変えない)
	public enum StageStatus
	{
		eNew = 0,	// 未プレイ
		eOther,		// プレイ済み未クリア
		eClear,		// クリア
		eComplete,	// 完了(ミッションも全てクリア)
	}
}
