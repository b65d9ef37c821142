/*
 * Holds one owned character card as serializable public fields on top of the album character
 * record, and exposes most of them through read-only properties. A few properties derive their
 * values. Experience is measured from the start of the current level rather than as a running
 * total. The awakening limit counts as reached once the current step meets the maximum. Only the
 * protect and platoon flags have setters, so everything else changes only by rewriting the fields,
 * for example when the record is deserialized.
 */
using UnityEngine;
using System;

namespace LantaTec {
    //=========================================================================
    // キャラクターデータ
    //=========================================================================
    [Serializable]
    public class CharaData : AlbumCharaData {
        public int		card_id;            // カードID
        public int		level_real;         // レベル
        public int		level_max;          // 現在上限レベル
        public int		exp;                // 経験値
        /// <summary>
        /// exp_from and exp_to bracket the current level on the total experience scale; Exp and
        /// ExpNextLevel read both bounds, so the two must describe the same level as exp.
        /// </summary>
        public int		exp_from;           // レベル開始時の経験値
        public int		exp_to;             // レベル終了時の経験値
        public int		team_skill_level;   // 絆レベル
        public int		team_skill_exp;     // 絆経験値
        public int		team_skill_exp_from;// 絆レベル開始時の経験値
        public int		team_skill_exp_to;  // 絆レベル終了時の経験値
        public int		provide_skill_exp;  // 与えるスキル経験値
        public int		skill_powerup_cost;	// スキル強化時の消費ゴールド
        public int		awaken_step;        // 覚醒段階
        public int		awaken_step_max;    // 覚醒最大値
        public int      awaken_level_max;   // 覚醒による上限レベル
        public int		attack;             // 攻撃力
        public int		evade;              // 回避力
        public int		hit;                // 命中力
        public int		defense;            // 防御力
        public int		load_speed;         // 装填速度
        public int		sell_price;         // 売却時にもらえる金額
        public SkillData	leader_skill;       // リーダースキル
        public SkillData	team_skill;         // チームスキル
        public bool		protect;            // 保護
        public bool		forbidden_formation;// 合体禁止状態
        public bool     affiliationPlatoon; // 所属小隊編成化フラグ

        /// <summary>
        /// Zeroes the card id and the inherited character id, so a freshly built instance reads as
        /// no card and no character.
        /// </summary>
        public CharaData()
        {
            card_id = 0;
            character_id = 0;
        }

        public int Level { get { return level_real; } }
        public int LevelMax { get { return level_max; } }
        public int AwakeLevel { get { return awaken_step; } }
        public int AwakeLevelMax { get { return awaken_step_max; } }
        /// <summary>
        /// Experience gained within the current level. With exp 1250 and exp_from 1000 it returns
        /// 250. A total below exp_from is clamped to 0 instead of going negative. The local
        /// variable shadows the field, which is why the field is reached through this.
        /// </summary>
        public int Exp { get { int exp = this.exp-exp_from; return exp >= 0 ? exp : 0; } }
        /// <summary>
        /// Width of the current level. With exp_from 1000 and exp_to 1500 it returns 500, and Exp
        /// over this value gives the progress bar fraction. It is not clamped, so if exp_to is at
        /// or below exp_from the result is 0 or negative.
        /// </summary>
        public int ExpNextLevel { get { return exp_to-exp_from; } }
        public int Attack { get { return attack; } }
        public int Evade { get { return evade; } }
        public int Hit { get { return hit; } }
        public int Defense { get { return defense; } }
        public int LoadSpeed { get { return load_speed; } }
        public SkillData LeaderSkill { get { return leader_skill; } }
        public SkillData TeamSkill { get { return team_skill; } }
        public bool IsProtect { 
            get{ return protect; }
            set { protect = value; }
        }
        public bool IsAffiliationPlatoon
        {
            get { return affiliationPlatoon; }
            set { affiliationPlatoon = value; }
        }
        /// <summary>
        /// True once awaken_step reaches or passes awaken_step_max, for example 3 of 3. Because
        /// both fields start at 0, a record whose maximum was never filled in already reports the
        /// limit as reached.
        /// </summary>
        public bool IsLimitAwake { get { return awaken_step >= awaken_step_max; } }
		public int ProvideSkillExp { get{ return provide_skill_exp; } }
		public int SkillPowerUpCost { get{ return skill_powerup_cost;} }
    }

}
