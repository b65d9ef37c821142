using System;

namespace LantaTec
{
	/// <summary>
	/// スキル(リーダースキル・チームスキル).
	/// effect_rate は 10000分率、invoke_interval は発動までのターン数.
	/// </summary>
	[Serializable]
	public class SkillData
	{
		public int		skill_id;			// スキルID
		public string	name;				// 名称
		public string	description;		// 効果説明
		public int		level;				// レベル
		public int		max_level;			// レベル最大
		public int		effect_turn;		// 発動ターン
		public int		effect_rate;		// 発動率
		public int		invoke_interval;	// 発動間隔
		public SkillParamData[]	param;		// スキルの効果

		public string Name { get { return name; } }
		public string Description { get { return description; } }

		/// <summary>
		/// レベルが上限に達しているか.
		/// </summary>
		public bool IsLimitLevel { get { return level >= max_level; } }
	}
}
