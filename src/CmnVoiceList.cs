/*
 * Base component for character voice playback on a required AudioSource. Subclasses register
 * VoiceInfo sets with Add, whose return value is the list index later passed to the protected Play
 * overloads. One overload picks a clip by number or by weighted random roll; the other picks it by
 * clip name. Both refuse while a higher m_Priority voice is still flagged as playing, stop the
 * current clip, and start PlayOneShot. They also start a coroutine that clears the playing flag
 * after the clip length, and Update then runs the end callback once. Awake must run before Play
 * because it fetches the AudioSource.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))] //一緒に必要なコンポーネントを教えてもらう(外すと警告してくるがエラーではない)
public class CmnVoiceList : MonoBehaviour
{
    // -----------------------------
    [Serializable]
    public class VoiceData
    {
        public AudioClip m_Clip;
        public float m_Volume = 1f;
        /// <summary>
        /// Weights accumulate against a roll in 0 to 100, so a set totalling under 100 leaves a
        /// chance of no voice. Entries after the running sum reaches 100 are never picked.
        /// </summary>
        public float m_ProbabilityPar = 100f; 
    }

    [Serializable]
    public class VoiceInfo
    {
        public VoiceData[] m_VoiceList;
        /// <summary>
        /// Higher values win; it is compared against the priority of the voice still flagged as
        /// playing.
        /// </summary>
        public int m_Priority; //優先度(同じなら上書き、1、2なら不可)
    }

    private AudioSource m_MyAudio;
    //
    private Action m_VoiceEndFunc;
    private List<VoiceInfo> m_List = new List<VoiceInfo>();
    private bool m_isPlaying;
    /// <summary>
    /// Starts at -1 and is overwritten by every Play that gets past the checks, even when the
    /// chosen clip is null.
    /// </summary>
    private int m_Priority = -1; //再生優先度(同一or上位以外の別キャラは発声しない仕様を継承先で実装可)
    private Coroutine m_CheckPlaying;

    public virtual void Awake()
    {
        m_MyAudio = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Returns the new entry's index, so the third Add returns 2. Subclasses rely on Add order
    /// matching their enum order.
    /// </summary>
    protected int Add(VoiceInfo data)
    {
        m_List.Add(data);
        return m_List.Count - 1;
    }

    protected void Remove(VoiceInfo data)
    {
        m_List.Remove(data);
    }

    /// <summary>
    /// RemoveAt shifts every later entry down by one, so enum-based indices would then point at
    /// different sets.
    /// </summary>
    protected void RemoveAt(int index)
    {
        m_List.RemoveAt(index);
    }

    /// <summary>
    /// 発声中はtrue
    /// </summary>
    public bool isPlaying 
    {
        get { 
            return m_isPlaying;
        }
    }
    //-----------------------------
    protected int Play( int index, int no = -1, bool enable_priority = true, float volume = 1f, Action func = null )
    {
        if (m_MyAudio == null)
        {
            return -1;
        }

        // Only the upper bound is checked here; callers must pass a non-negative index.
        if (m_List.Count <= index)
        {
            CMNDebug.Log("m_List index error!!! = " + index);
            return -1;
        }
        VoiceInfo info_list = m_List[index];

        if ( m_isPlaying )
        {//再生中
            if (enable_priority)
            {
                // Equal priority passes, so a same-priority voice replaces the current one. For
                // example, with 2 playing, a new 2 proceeds and a new 1 returns -1.
                if ( m_Priority > info_list.m_Priority)
                {//上位優先度が発声中
                    return -1;
                }
            }
        }

        // Stops whatever the source holds, even a finished clip. It also cancels the old timer, so
        // that timer cannot clear the flag of the new clip.
        if(m_MyAudio.clip != null)
        {//強制終了
            m_isPlaying = false;
            StopCheckPlaying();
            m_MyAudio.Stop();
        }

        if ( no < 0 )
        {
            // A negative no means a random pick by probability weights.
            no = GetRandNo( info_list.m_VoiceList );
            if( no < 0 )
            {//発声もれ
                return -1;
            }
        }

        // An explicit number past the end of the set is rejected; a negative one has already been
        // replaced by the random pick.
        if ( info_list.m_VoiceList.Length <= no )
        {
            CMNDebug.Log("voiceList No error!!! = " + no);
            return -1;
        }

        m_MyAudio.clip = info_list.m_VoiceList[no].m_Clip;
        float vol = info_list.m_VoiceList[no].m_Volume;


        // With a null clip entry nothing plays and the flag stays false, but priority and callback
        // are still stored. As a result, Update fires the callback on the next frame.
        if ( m_MyAudio.clip != null )
        {
            m_isPlaying = true;
            // The timer uses the clip length rather than polling the source, so isPlaying turns
            // false after that many seconds.
            m_CheckPlaying = StartCoroutine(yieldCheckPlaying(m_MyAudio.clip.length));
            // Final volume is the product of three factors. For example, entry 0.8, caller 1 and
            // SoundPlayer.VoiceVolume 0.5 give 0.4.
            m_MyAudio.PlayOneShot(m_MyAudio.clip, vol * volume * SoundPlayer.VoiceVolume ); //重複分+サウンドプレイヤー連動
        }

        m_Priority = info_list.m_Priority;
        m_VoiceEndFunc = func;

        return no;
    }

    /// <summary>
    /// 再生(名前再生、専用関数)
    /// </summary>
    protected int Play( int index, string nm, bool enable_priority = true, float volume = 1f, Action func = null )
    {
        if ( m_List.Count <= index )
        {
            CMNDebug.Log("m_List index error!!! = " + index);
            return -1;
        }
        VoiceInfo info_list = m_List[index];

        if ( m_isPlaying )
        {//再生中
            if ( enable_priority )
            {
                if ( m_Priority > info_list.m_Priority )
                {//上位優先度が発声中
                    return -1;
                }
            }
        }

        if(m_MyAudio.clip != null)
        {
            m_isPlaying = false;
            StopCheckPlaying();
            m_MyAudio.Stop();
        }

        // Matches the first entry whose clip name equals nm exactly, skipping null clips; for
        // duplicate names the first one wins.
        int no = GetNameNo( info_list.m_VoiceList, nm );
        if ( no < 0 )
        {
            CMNDebug.Log("voiceList Name error!!! = " + nm);
            return -1;
        }

        m_MyAudio.clip = info_list.m_VoiceList[no].m_Clip;
        float vol = info_list.m_VoiceList[no].m_Volume;


        if ( m_MyAudio.clip != null )
        {
            m_isPlaying = true;
            m_CheckPlaying = StartCoroutine(yieldCheckPlaying(m_MyAudio.clip.length));
            m_MyAudio.PlayOneShot(m_MyAudio.clip, vol * volume * SoundPlayer.VoiceVolume ); //重複分+サウンドプレイヤー連動
        }

        m_Priority = info_list.m_Priority;
        m_VoiceEndFunc = func;

        return no;
    }

    //-----------------------------
    /// <summary> 停止 </summary>
    public virtual void Stop()
    {
        if(m_MyAudio.clip != null)
        {
            // Cleared first so Update does not run the callback after a manual stop.
            m_VoiceEndFunc = null;//強制停止してもコールバックが呼ばれないようにする

            m_isPlaying = false;
            StopCheckPlaying();
            m_MyAudio.Stop();
        }
    }

    /// <summary> 再生終了監視を止める </summary>
    private void StopCheckPlaying()
    {
        if (m_CheckPlaying != null)
        {
            StopCoroutine(m_CheckPlaying);
            m_CheckPlaying = null;
        }
    }

    /// <summary> 発声雑音無考慮:確立計算で文字返却(-1はエラー) </summary>
    private int GetRandNo(VoiceData[] _list)
    {
        // Example: weights 30 and 70 with a roll of 45 skip index 0 (30 < 45) and pick index 1
        // (100 >= 45). An empty list returns -1.
        float per = UnityEngine.Random.Range(0f, 100f);
        float par = 0f;
        for (int i = 0; i < _list.Length ; i++)
        {
            par += _list[i].m_ProbabilityPar;
            if (per <= par)
            {
                return i;
            }
        }
        //fail.
        return -1;
    }

    /// <summary>再生する名前で返却(-1はエラー)</summary>
    private int GetNameNo(VoiceData[] _list, string nm)
    {
        for (int i = 0; i < _list.Length ; i++)
        {
            if (_list[i].m_Clip != null)
            {
                if (_list[i].m_Clip.name== nm)
                {
                    return i;
                }
            }
        }
        //fail.
        return -1;
    }

    /// <summary>
    /// The callback runs once, on the first frame the flag is false, and is then cleared; a new
    /// Play replaces a pending callback.
    /// </summary>
    void Update()
    {
        //発音終了時にコールバック処理有
        if (m_VoiceEndFunc != null)
        {
            if (isPlaying == false)
            {
                m_VoiceEndFunc();
                m_VoiceEndFunc = null;
            }
        }
    }

    /// <summary>
    /// Clears only the flag; the callback itself is left for Update.
    /// </summary>
    IEnumerator yieldCheckPlaying( float _sec )
    {
        yield return new WaitForSeconds( _sec );
        m_isPlaying = false;
    }
}
