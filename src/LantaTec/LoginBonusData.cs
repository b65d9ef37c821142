/*
 * Serializable records for a login bonus. A bonus is a stamp group with its maximum and current
 * stamp counts, the list of stamps by login day, and a voice word list for its opening. Each stamp
 * names its resource and reward id and holds its rewards. Each reward extends the common item
 * record with a subject, a body and a validity period in days.
 */
using System;

namespace LantaTec {
    [Serializable]
    public class LoginBonusData {
        public int      login_stamp_group_id;                           // スタンプグループID
        public int      login_stamp_num_max;                            // スタンプグループ最大数
        public int      data_id;                                        // データID
        public int      login_stamp_num;                                // スタンプグループ数日数
        public LoginStampData[]  login_stamp_list;                      // スタンプの情報リスト
        /// <summary>
        /// A voice word list, typed as the scene voice record, to be used when the bonus opens.
        /// </summary>
        public SceneVoiceData    voice;                                 // OP再生ワードリスト
    }
    
    [Serializable]
    public class LoginStampData {
        public int      day_count;                                      // ログイン日数
        public string   resource;                                       // リソース名
        public int      login_reward_id;                                // 報酬ID
        /// <summary>
        /// One stamp can carry several rewards.
        /// </summary>
        public LoginRewardData[] reward;                                // 報酬リスト
    }

    [Serializable]
    public class LoginRewardData : ItemData {
        public string    body;
        public string    subject;
        public int       valid_days;
    }
}
