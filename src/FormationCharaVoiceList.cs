/*
 * Formation-screen voice component that registers five voice sets in Awake, one per crew seat.
 * Play maps a LantaTec.ESeatType to one of those sets and calls the base numbered Play with its
 * index.
 */
using UnityEngine;
using System;

[ComponentOrder(typeof(AudioSource))]//順番固定:AudioSource
[RequireComponent(typeof(AudioSource))]//一緒に必要なコンポーネントを教えてもらう(外すと警告してくるがエラーではない)
public class FormationCharaVoiceList : CmnVoiceList
{
    //-----------------------------
    //外部公開列挙
    //新規ボイスを追加する場合はinspector側のm_List設定を要変更
    public enum EVoiceType
    {
        eCaptain,
        eOperator,
        eGunner,
        eCharger,
        eDriver,
        eOther,
    }
    //-----------------------------
    //外部公開CLASS
    [Serializable]
    public class FormationCharaVoiceInfo : VoiceInfo {}
    
    //-----------------------------
    //継承
    public override void Awake()
    {
        base.Awake();

        // Five sets are added at indices 0 to 4. EVoiceType.eOther, at 5, has no registered set.
        Add(m_Captain);
        Add(m_Operator);
        Add(m_Gunner);
        Add(m_Charger);
        Add(m_Driver);
    }

    //-----------------------------
    //編成発声専用
    public int Play(LantaTec.ESeatType type, int no = -1, bool enable_priority = true, float volume = 1f )
    {
        // Seat types the switch does not list keep eOther. Its index 5 equals the list count, so
        // the base Play logs an index error and returns -1.
        EVoiceType et = EVoiceType.eOther;
        switch (type)
        {
        case LantaTec.ESeatType.eCaptain:
            et = EVoiceType.eCaptain;
            break;
        case LantaTec.ESeatType.eOperator:
            et = EVoiceType.eOperator;
            break;
        case LantaTec.ESeatType.eGunner:
        // A seat of type eOther is sent to the gunner set, so it plays a voice rather than
        // failing.
        case LantaTec.ESeatType.eOther:
            et = EVoiceType.eGunner;
            break;
        case LantaTec.ESeatType.eCharger:
            et = EVoiceType.eCharger;
            break;
        case LantaTec.ESeatType.eDriver:
            et = EVoiceType.eDriver;
            break;
        }

        return Play((int)et, no, enable_priority, volume);
    }

    //-----------------------------
    //外部公開変数
    [DisplayName("車長")]
    public FormationCharaVoiceInfo m_Captain;
    [DisplayName("通信手")]
    public FormationCharaVoiceInfo m_Operator;
    [DisplayName("砲手")]
    public FormationCharaVoiceInfo m_Gunner;
    [DisplayName("装填手")]
    public FormationCharaVoiceInfo m_Charger;
    [DisplayName("操縦手")]
    public FormationCharaVoiceInfo m_Driver;
}
