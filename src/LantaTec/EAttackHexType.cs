namespace LantaTec
{
	//! 攻撃範囲のマスの種類(スキルの効果の色分け)
	public enum EAttackHexType
	{
		eNoraml = 0,	// 通常
		eHeal,			// 回復
		eBuff,			// 強化
	}
}
