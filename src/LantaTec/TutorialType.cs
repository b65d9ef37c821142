/*
 * Holds integer IDs for each kind of tutorial as consts, so they can be used in switch case labels
 * and compared as plain ints. Every value is distinct and rises in declaration order. The values
 * are grouped by screen, with gaps left between groups.
 */
namespace LantaTec
{
    /// <summary>
    /// チュートリアルの種類.
    /// </summary>
   public class TutorialType
    {
        public const int MYPAGE = 40;
        
        // PVP関連.
        public const int PVP_TOP = 60;
        public const int PVP_TRAINING = 61;
        public const int PVP_CONDITION_SELECT = 62;

        // 編成関連.
        public const int FORMATION_TOP = 72;
        public const int FORMATION_TOP_REPAIR = 73;
        public const int FORMATION_PANZER = 74;
        public const int FORMATION_CHARA = 75;

        // キャラクター関連.
        public const int CHARACTER_LIST = 80;
        public const int CHARACTER_SKILL_UP = 81;
        public const int CHARACTER_AWAKE = 82;
        public const int CHARACTER_ALBUM = 83;

        // パンツァー関連.
        public const int PANZER_LIST = 90;
        public const int PANZER_BUY = 91;
        public const int PANZER_REPAIR = 92;

        /// <summary>
        /// Values 100 to 103 run consecutively across unrelated screens rather than each starting a
        /// new block of ten.
        /// </summary>
        public const int PANZER_PARTS_LIST = 100;

        public const int PVS_OFFICIAL_COMPETITION = 101; // 公式戦

        public const int SHOP_TOP = 102; // ショップ

        public const int QUEST_EVENT = 103; // イベント

        /// <summary>
        /// From here the IDs step by tens above 1000, apart from the final 9999.
        /// </summary>
        public const int BATTLE_DEMO = 1000;
        public const int STARTUP = 1010;
        public const int BATTLE_FIRST = 1020;

        public const int FORCED_MYPAGE = 1040; // 強制：マイページ
        public const int FORCED_GACHA_CHARA = 1050; // 強制：ガチャ（キャラクター）
        public const int FORCED_FORMATION = 1060; // 強制：編成
        public const int FORCED_QUEST = 1070; // 強制：クエスト

        public const int BATTLE_SECOND = 1080;
        public const int RESULT_SECOND = 1090;

        public const int FORCED_GACHA_PANZER = 1100; // 強制：ガチャ（パンツァー）

        /// <summary>
        /// This value sits far above the others, so it stays the largest even after new IDs are
        /// added at the end.
        /// </summary>
        public const int FORCED_FINISH_ALL = 9999; // 強制：途中で終わらせた。

        // 必ず新しいのは最後に追加する.
    }
}
