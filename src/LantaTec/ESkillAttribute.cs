namespace LantaTec
{
	//! スキル効果の種類(SkillParamData.param_type). 奇数が上昇、偶数が下降、14・15は強化扱い
	public enum ESkillAttribute
	{
		RADIO1 = 1,	// 攻撃力アップ
		RADIO2,		// 攻撃力ダウン
		RADIO3,		// 防御力アップ
		RADIO4,		// 防御力ダウン
		RADIO5,		// 機動(回避)アップ
		RADIO6,		// 機動(回避)ダウン
		RADIO7,		// 器用(命中)アップ
		RADIO8,		// 器用(命中)ダウン
		RADIO9,		// 移動力アップ
		RADIO10,	// 移動力ダウン
		RADIO11,	// 装填速度アップ
		RADIO12,	// 装填速度ダウン
		RADIO13,	// 与ダメージアップ
		RADIO14,	// 被ダメージダウン
		RADIO15,	// 地形属性の追加
	}
}
