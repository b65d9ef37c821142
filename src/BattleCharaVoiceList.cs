/*
 * Battle voice component that registers a single voice set, m_BattleAll, at list index 0 and plays
 * clips from it by clip name. Its Play applies its own rule based on EVoicePriority instead of
 * each set's m_Priority. It then calls the base name-based Play with the base priority check
 * turned off.
 */
using UnityEngine;
using System;

[ComponentOrder(typeof(AudioSource))]//順番固定:AudioSource
[RequireComponent(typeof(AudioSource))]//一緒に必要なコンポーネントを教えてもらう(外すと警告してくるがエラーではない)
public class BattleCharaVoiceList : CmnVoiceList
{
    //-----------------------------
    //外部公開列挙
    //新規ボイスを追加する場合はinspector側のm_List設定を要変更
    public enum EVoiceType
    {
        eBattleAll,
    }
    //-----------------------------
    //外部公開CLASS
    [Serializable]
    public class BattleCharaVoiceInfo : VoiceInfo {}
    
    public enum EVoicePriority
    {
        eNormal   = 10,
        ePhase    = 15,
        eEffect   = 20,
    }
    //-----------------------------
    //継承
    public override void Awake()
    {
        base.Awake();

        // This is the only Add, so the set lands at index 0, which Play hard-codes.
        Add(m_BattleAll);
    }

    //-----------------------------
    //バトル専用再生関数
    public int Play( string name, EVoicePriority priority, float volume = 1f )
    {
        // Priority checks apply only while a voice is still flagged as playing. Once the base
        // timer clears the flag, any priority plays.
        if (isPlaying)
        {
            // A lower new priority is rejected. For example, while ePhase (15) is playing, an
            // eNormal (10) request returns -1.
            if (m_BattleVoicePriority > (int)priority)
            {
                return -1;
            }
            else if (m_BattleVoicePriority == (int)priority)
            {//バトルボイスでは同等で止めない
                // At equal priority, eNormal is refused while ePhase and eEffect go ahead. A cast
                // value outside the enum falls to default and is refused.
                switch (priority)
                {
                case EVoicePriority.eNormal:
                    return -1;
                case EVoicePriority.ePhase:
                case EVoicePriority.eEffect:
                    //ボイス同時再生可
                    break;
                default:
                    return -1;
                }
            }
        }

        // Recorded before the base call, so it changes even when the base Play then returns -1 for
        // an unknown name.
        m_BattleVoicePriority = (int)priority;
        return base.Play(0, name, false, volume);//現状はインデックス固定(必要があればバトル判定欄追加など)
    }

    //-----------------------------
    //外部公開変数
    [DisplayName("バトルボイス一覧")]
    public BattleCharaVoiceInfo m_BattleAll;

    /// <summary>
    /// An int field defaults to 0, which is below every EVoicePriority value.
    /// </summary>
    int m_BattleVoicePriority;//現在のバトルボイス優先度
}
