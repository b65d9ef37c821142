/*
 * Menu and screen voice component that registers seventeen voice sets in Awake, in the same order
 * as EVoiceType, so an enum value cast to int is its list index. The public Play overloads forward
 * the enum plus a clip number or a clip name to the base protected overloads. Priority checks stay
 * on by default.
 */
using UnityEngine;
using System;

[ComponentOrder(typeof(AudioSource))]//順番固定:AudioSource
[RequireComponent(typeof(AudioSource))]//一緒に必要なコンポーネントを教えてもらう(外すと警告してくるがエラーではない)
public class CommonCharaVoiceList : CmnVoiceList
{
    //-----------------------------
    //外部公開列挙
    //新規ボイスを追加する場合はinspector側のm_List設定を要変更
    public enum EVoiceType
    {
        eMypageTop,
        eMypageLogin,
        eMypageMail,
        eFormationTop,
        ePvPTop,
        eQuestTop,
        eQuestAction,
        eEventQuestTop,
        eGachaTop,
        eGachaAction,
        eGachaGet,
        eShopTop,
        eShopAction,
        eSkillUp,
        eAwake,
        eLevelUp,
        eExpertUp,
    }
    //-----------------------------
    //外部公開CLASS
    [Serializable]
    public class CommonCharaVoiceInfo : VoiceInfo {}
    
    //-----------------------------
    //継承
    public override void Awake()
    {
        base.Awake();

        // Add order must match the EVoiceType declaration order. For example, eGachaTop is 8 and
        // m_GachaTop is the ninth Add; inserting in one place but not the other shifts every later
        // index.
        Add(m_MypageTop);
        Add(m_MypageLogin);
        Add(m_MypageMail);
        Add(m_FormationTop);
        Add(m_PvPTop);
        Add(m_QuestTop);
        Add(m_QuestAction);
        Add(m_EventQuestTop);
        Add(m_GachaTop);
        Add(m_GachaAction);
        Add(m_GachaGet);
        Add(m_ShopTop);
        Add(m_ShopAction);
        Add(m_SkillUp);
        Add(m_Awake);
        Add(m_LevelUp);
        Add(m_ExpertUp);
    }

    //-----------------------------
    //追加専用:基幹部分で使用(専用クラスで制限適応のため)
    public int Play(EVoiceType type, int no = -1, bool enable_priority = true, float volume = 1f )
    {
        // No callback parameter is exposed, so the base func stays null and no end callback is
        // set.
        return Play((int)type, no, enable_priority, volume);
    }
    public int Play(EVoiceType type, string name, bool enable_priority = true, float volume = 1f )
    {
        return Play((int)type, name, enable_priority, volume);
    }
    /// <summary>
    /// Only calls base.Stop, which drops any pending callback and stops the source.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
    }

    //-----------------------------
    //外部公開変数
    [DisplayName("学園遷移時")]
    public CommonCharaVoiceInfo m_MypageTop;
    [DisplayName("ログインボーナス")]
    public CommonCharaVoiceInfo m_MypageLogin;
    [DisplayName("プレゼントボックス")]
    public CommonCharaVoiceInfo m_MypageMail;
    [DisplayName("編成遷移時")]
    public CommonCharaVoiceInfo m_FormationTop;
    [DisplayName("対戦遷移時")]
    public CommonCharaVoiceInfo m_PvPTop;
    [DisplayName("訓練遷移時")]
    public CommonCharaVoiceInfo m_QuestTop;
    [DisplayName("出撃")]
    public CommonCharaVoiceInfo m_QuestAction;
    [DisplayName("イベント訓練遷移時")]
    public CommonCharaVoiceInfo m_EventQuestTop;
    [DisplayName("ガチャ遷移時")]
    public CommonCharaVoiceInfo m_GachaTop;
    [DisplayName("ガチャ確定演出")]
    public CommonCharaVoiceInfo m_GachaAction;
    [DisplayName("ガチャ入手")]
    public CommonCharaVoiceInfo m_GachaGet;
    [DisplayName("ショップ遷移時")]
    public CommonCharaVoiceInfo m_ShopTop;
    [DisplayName("アイテム購入時")]
    public CommonCharaVoiceInfo m_ShopAction;
    [DisplayName("スキル強化")]
    public CommonCharaVoiceInfo m_SkillUp;
    [DisplayName("覚醒")]
    public CommonCharaVoiceInfo m_Awake;
    [DisplayName("レベルアップ")]
    public CommonCharaVoiceInfo m_LevelUp;
    [DisplayName("練度上昇")]
    public CommonCharaVoiceInfo m_ExpertUp;

}
