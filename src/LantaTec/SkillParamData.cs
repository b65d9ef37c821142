using System;

namespace LantaTec
{
	/// <summary>
	/// スキル効果の1件. param_type は ESkillAttribute の値(奇数が上昇、偶数が下降).
	/// popup_name が無い効果は演出しない.
	/// </summary>
	[Serializable]
	public class SkillParamData
	{
		public int		target_type;	// 対象のタイプ
		public int		range_type;		// 範囲のタイプ
		public int		param_type;		// パラメータのタイプ
		public int		param1;			// スキルの効果(パラメータ１)
		public int		param2;			// スキルの効果(パラメータ２)
		public int		param3;			// スキルの効果(パラメータ３)
		public string	popup_name;		// 発動時のポップアップ名
	}
}
