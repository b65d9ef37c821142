using System;

namespace LantaTec
{
	/// <summary>
	/// ステージに出撃できる戦車の型(出撃制限).
	/// </summary>
	[Serializable]
	public class AvailablePanzerData
	{
		public int		model_id;		// 戦車のモデルID
	}
}
