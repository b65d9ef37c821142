using System;

namespace LantaTec
{
	/// <summary>
	/// 追加の敗北条件. condition_type は LoseCondition(1=ターン数)、condition_value はその値(0以下はなし).
	/// </summary>
	[Serializable]
	public class AddLoseCondition
	{
		public int		condition_type;		// 条件の種類(LoseCondition)
		public int		condition_value;	// 条件の値
	}
}
