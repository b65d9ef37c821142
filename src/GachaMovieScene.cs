/*
 * Plays the gacha draw presentation: an opening movie, then one result movie per prize, then
 * control returns to the Gacha scene. Create reads the control parameter, picks character or tank
 * movies from the first prize, and picks a result movie tier from rarity. It loads each texture
 * and voice list one after another behind the loading display. Each movie and its data go into two
 * parallel queues, always enqueued and dequeued in pairs so they stay aligned. AfterStart starts
 * the first movie and enables Update, which moves on when an auto-skip movie ends and on each tap
 * via OnTouchScreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;
using LantaTec.GachaMovie;

/// <summary>
/// ガチャ演出シーン.
/// </summary>
public class GachaMovieScene : AppScene
{
    /// <summary>
    /// キャラ開始ムービー.
    /// </summary>
    [SerializeField, BeginGroup("生徒"), DisplayName("開始ムービー")]
    private CharaStartMovie m_MovieCharaStart = null;

    /// <summary>
    /// キャラ結果ムービー(Rare1).
    /// </summary>
    [SerializeField, DisplayName("結果ムービー(Rare1)")]
    private CharaResultMovie m_MovieCharaR1 = null;

    /// <summary>
    /// キャラ結果ムービー(Rare2).
    /// </summary>
    [SerializeField, DisplayName("結果ムービー(Rare2)")]
    private CharaResultMovie m_MovieCharaR2 = null;

    /// <summary>
    /// キャラ結果ムービー(Rare3).
    /// </summary>
    [SerializeField, DisplayName("結果ムービー(Rare3)"), EndGroup]
    private CharaResultMovie m_MovieCharaR3 = null;
    


    /// <summary>
    /// 戦車開始ムービー.
    /// </summary>
    [SerializeField, BeginGroup("戦車"), DisplayName("開始ムービー")]
    private PanzerStartMovie m_MoviePanzerStart = null;

    /// <summary>
    /// 戦車結果ムービー(Rare1).
    /// </summary>
    [SerializeField, DisplayName("結果ムービー(Rare1)")]
    private PanzerResultMovie m_MoviePanzerR1 = null;

    /// <summary>
    /// 戦車結果ムービー(Rare2).
    /// </summary>
    [SerializeField, DisplayName("結果ムービー(Rare2)")]
    private PanzerResultMovie m_MoviePanzerR2 = null;

    /// <summary>
    /// 戦車結果ムービー(Rare3).
    /// </summary>
    [SerializeField, DisplayName("結果ムービー(Rare3)"), EndGroup]
    private PanzerResultMovie m_MoviePanzerR3 = null;



    /// <summary>
    /// ガチャ制御パラメータ.
    /// </summary>
    private GachaScene.GachaCtrlParam m_CtrlParam = null;

    /// <summary>
    /// 演出を開始したかどうか.
    /// </summary>
    private bool m_Starting = false;

    /// <summary>
    /// 再生中のムービー.
    /// </summary>
    private GachaMovie m_PlayMovie = null;

    /// <summary>
    /// 再生キュー.
    /// </summary>
    private Queue<GachaMovie> m_PlayQueue = new Queue<GachaMovie>();

    /// <summary>
    /// データキュー.
    /// </summary>
    private Queue<GachaMovieData> m_DataQueue = new Queue<GachaMovieData>();

    /// <summary>
    /// ムービーリスト.
    /// </summary>
    private List<GachaMovie> m_MovieList = new List<GachaMovie>();



    /// <summary>
    /// 初期化.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Only movies assigned in the inspector are stopped and collected here; Create can still
        // queue an unassigned slot, and NextPlayMovie and OnTouchScreen step past a null movie.
        if(m_MovieCharaStart != null){
            m_MovieCharaStart.Stop();
            m_MovieList.Add(m_MovieCharaStart);
        }
        if(m_MovieCharaR1 != null){
            m_MovieCharaR1.Stop();
            m_MovieList.Add(m_MovieCharaR1);
        }
        if(m_MovieCharaR2 != null){
            m_MovieCharaR2.Stop();
            m_MovieList.Add(m_MovieCharaR2);
        }
        if(m_MovieCharaR3 != null){
            m_MovieCharaR3.Stop();
            m_MovieList.Add(m_MovieCharaR3);
        }

        if(m_MoviePanzerStart != null){
            m_MoviePanzerStart.Stop();
            m_MovieList.Add(m_MoviePanzerStart);
        }
        if(m_MoviePanzerR1 != null){
            m_MoviePanzerR1.Stop();
            m_MovieList.Add(m_MoviePanzerR1);
        }
        if(m_MoviePanzerR2 != null){
            m_MoviePanzerR2.Stop();
            m_MovieList.Add(m_MoviePanzerR2);
        }
        if(m_MoviePanzerR3 != null){
            m_MoviePanzerR3.Stop();
            m_MovieList.Add(m_MoviePanzerR3);
        }
    }

    /// <summary>
    /// 開始.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        CMNDebug.Log("GachaMovie Start");
        
        FrontMenu.SwitchDisplayHeader(false, false);
        FrontMenu.SwitchDisplayFooter(false, false);

        // メニューIDの取得.
        m_MenuId = this.GetSceneParamMenuId();

        // 制御パラメータ.
        m_CtrlParam = this.GetSceneParamCtrl() as GachaScene.GachaCtrlParam;
        // Without a control parameter, a default one is created and stored back on the scene, so
        // OnEndMovie always has one to hand back; Create then reads m_PrizeArray[0], so the array
        // needs at least one entry.
        if(m_CtrlParam == null){
            m_CtrlParam = new GachaScene.GachaCtrlParam();
            this.SetSceneParamCtrl(m_CtrlParam);
        }

        // AfterStart is started only at the end of Create, so no movie plays and input stays
        // locked until every texture and voice list has loaded.
        StartCoroutine(Create());
    }

    /// <summary>
    /// 生成.
    /// </summary>
    /// <returns></returns>
    protected IEnumerator Create()
    {
        var dw = AppSystem.Instance;

        // The loading display stays up across all the yielded loads below and is hidden only once
        // both queues are filled.
        dw.ShowLoading(true);

        // The mode is chosen from the first prize alone. If that prize has both a card and a tank,
        // or neither, nothing is queued; AfterStart then plays nothing, and the first tap goes
        // straight to OnEndMovie.
        if(m_CtrlParam.m_PrizeArray[0].card != null && m_CtrlParam.m_PrizeArray[0].tank == null){
            // キャラ出現.
            int rarity = 0;
            List<GachaMovie> movieList = new List<GachaMovie>();
            List<GachaMovieData> movieDataList = new List<GachaMovieData>();
            // Prizes without a card add neither a movie nor data, so the queues hold only card
            // prizes, in array order; rarity ends as the highest card rarity and later selects the
            // door set and the icon.
            foreach (var prize in m_CtrlParam.m_PrizeArray) {
                if (prize.card == null) {
                    continue;
                }
                if (rarity < prize.card.rarity) {
                    rarity = prize.card.rarity;
                }

                // 結果ムービーデータの作成.
                var data = new CharaResultMovieData();
                var res = AppUtil.GetPathCharaTexture(prize.card.resource, ECharaTextureType.eFull, prize.card.resource_type);
                // Each load is awaited, and its object is read with GetObject straight after,
                // before the next load starts, so every texture comes from its own load.
                yield return StartCoroutine(CMNResources.yieldLoad(this, res, typeof(Texture2D)));
                data.mainTex = CMNResources.GetObject() as Texture;
                data.isNew = prize.card.IsNewRegistration;
                data.rarity = prize.card.rarity;
                
                // ムービー種別の選定.
                GachaMovie movie = null;
                // Tier by card rarity: 5 or more gives R3, 4 gives R2, anything lower gives R1.
                // For example, rarity 3 gets the R1 movie, but the next line still turns its
                // rarity popup on.
                if(prize.card.rarity >= 5){
                    movie = m_MovieCharaR3;
                }else if(prize.card.rarity >= 4){
                    movie = m_MovieCharaR2;
                }else{
                    movie = m_MovieCharaR1;
                }

                data.enable_rarity_popup = prize.card.rarity >= 3;

                // ボイスのロード.
                if (!string.IsNullOrEmpty(prize.card.voice_resource)) {
                    yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(prize.card.voice_resource, ECharaVoiceType.eCommon, gameObject, false));
                    data.voice = GetLoadVoiceList<CommonCharaVoiceList>();
                }

                movieList.Add(movie);
                movieDataList.Add(data);
            }

            // ドア画像のロード.
            string door_res = (rarity >= 4)? "bg_gacha_door_rare" : "bg_gacha_door";
            yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathGachaMovieTexture(door_res + "_l"), typeof(Texture2D)));
            Texture door_l_1 = CMNResources.GetObject() as Texture;
            yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathGachaMovieTexture(door_res + "_l_2"), typeof(Texture2D)));
            Texture door_l_2 = CMNResources.GetObject() as Texture;
            yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathGachaMovieTexture(door_res + "_r"), typeof(Texture2D)));
            Texture door_r_1 = CMNResources.GetObject() as Texture;
            yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathGachaMovieTexture(door_res + "_r_2"), typeof(Texture2D)));
            Texture door_r_2 = CMNResources.GetObject() as Texture;

            // アイコンテクスチャのロード.
            Texture icon_chara_tex = null;
            // ボイスのロード.
            CommonCharaVoiceList voice_list = null;
            // The icon and voice list load only at best rarity 5 with m_CharaVoice set. enableIcon
            // below depends on rarity alone, so at rarity 5 without m_CharaVoice it is true while
            // charaIconTex stays null.
            if(rarity >= 5 && m_CtrlParam.m_CharaVoice != null){
                yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathCharaTexture(m_CtrlParam.m_CharaVoice.chara_resource, ECharaTextureType.eFIconL, m_CtrlParam.m_CharaVoice.chara_resource_type), typeof(Texture2D)));
                icon_chara_tex = CMNResources.GetObject() as Texture;
                yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_CtrlParam.m_CharaVoice.list_resource, ECharaVoiceType.eCommon, gameObject, false));
                voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
            }

            // 開幕ムービーデータの作成.
            var startMovieData = new CharaStartMovieData();
            startMovieData.leftDoorFrontTex = door_l_1;
            startMovieData.leftDoorSideTex = door_l_2;
            startMovieData.rightDoorFrontTex = door_r_1;
            startMovieData.rightDoorSideTex = door_r_2;
            startMovieData.enableIcon = (rarity >= 5);
            startMovieData.charaIconTex = icon_chara_tex;
            // A voice group is always created; voice_data may be null, and voice_list is null
            // unless the rarity-5 branch above ran.
            startMovieData.voiceGroup = new VoiceDataGroup();
            startMovieData.voiceGroup.voice_data = m_CtrlParam.m_CharaVoice;
            startMovieData.voiceGroup.voice_list = voice_list;

            // The opening movie is queued first, so it plays before the result movies, which
            // follow in prize order.
            m_PlayQueue.Enqueue(m_MovieCharaStart);
            m_DataQueue.Enqueue(startMovieData);

            int movie_num = movieList.Count;
            for (int index = 0; index < movie_num; ++index) {
                m_PlayQueue.Enqueue(movieList[index]);
                m_DataQueue.Enqueue(movieDataList[index]);
            }
        }else if(m_CtrlParam.m_PrizeArray[0].card == null && m_CtrlParam.m_PrizeArray[0].tank != null){
            // 戦車出現.
            int rarity = 0;
            List<GachaMovie> movieList = new List<GachaMovie>();
            List<GachaMovieData> movieDataList = new List<GachaMovieData>();
            foreach (var prize in m_CtrlParam.m_PrizeArray) {
                // Prizes without a tank are skipped just as in the character branch, queuing
                // nothing for them.
                if (prize.tank == null) {
                    continue;
                }
                if (rarity < prize.tank.rarity) {
                    rarity = prize.tank.rarity;
                }

                // 結果ムービーデータの作成.
                var data = new PanzerResultMovieData();
                var res = AppUtil.GetPathPanzerTexture(prize.tank.resource, EPanzerTextureType.eFullLD);
                yield return StartCoroutine(CMNResources.yieldLoad(this, res, typeof(Texture2D)));
                data.mainTex = CMNResources.GetObject() as Texture;
                data.isNew = prize.tank.IsNewRegistration;
                data.rank = AppUtil.ConvertRankPanzer(prize.tank.Rank);
                
                // ムービー種別の選定.
                GachaMovie movie = null;
                // The movie tier comes from the highest rarity among the weapon, armor and drive
                // parts, with null parts ignored, not from the tank's own rarity. Example: tank
                // rarity 3 with weapon 5 and armor 4 gives parts_rarity 5, so R3 plays and rarity
                // rises to 5. A tank with no parts gets 0, so R1 plays with no popup.
                int parts_rarity = 0;
                if(prize.tank.parts_weapon != null && parts_rarity < prize.tank.parts_weapon.rarity){
                    parts_rarity = prize.tank.parts_weapon.rarity;
                }
                if(prize.tank.parts_armor != null && parts_rarity < prize.tank.parts_armor.rarity){
                    parts_rarity = prize.tank.parts_armor.rarity;
                }
                if(prize.tank.parts_drive != null && parts_rarity < prize.tank.parts_drive.rarity){
                    parts_rarity = prize.tank.parts_drive.rarity;
                }
                if(rarity < parts_rarity){
                    rarity = parts_rarity;
                }
                if(parts_rarity >= 5){
                    movie = m_MoviePanzerR3;
                }else if(parts_rarity >= 4){
                    movie = m_MoviePanzerR2;
                }else{
                    movie = m_MoviePanzerR1;
                }

                data.enable_rarity_popup = parts_rarity >= 3;

                movieList.Add(movie);
                movieDataList.Add(data);
            }

            // 背景画像のロード.
            string center_bg_res = (rarity >= 4)? "bg_page_gacha_panzer_search_2_rare" : "bg_page_gacha_panzer_search_2_nomal";
            yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathGachaMovieTexture(center_bg_res), typeof(Texture2D)));
            Texture center_bg_tex = CMNResources.GetObject() as Texture;

            // アイコンテクスチャのロード.
            Texture icon_chara_tex = null;
            // ボイスのロード.
            CommonCharaVoiceList voice_list = null;
            if(rarity >= 5 && m_CtrlParam.m_CharaVoice != null){
                yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathCharaTexture(m_CtrlParam.m_CharaVoice.chara_resource, ECharaTextureType.eFIconL, m_CtrlParam.m_CharaVoice.chara_resource_type), typeof(Texture2D)));
                icon_chara_tex = CMNResources.GetObject() as Texture;
                yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_CtrlParam.m_CharaVoice.list_resource, ECharaVoiceType.eCommon, gameObject, false));
                voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
            }

            // 開幕ムービーデータの作成.
            var startMovieData = new PanzerStartMovieData();
            startMovieData.centerBGTex = center_bg_tex;
            startMovieData.enableIcon = (rarity >= 5);
            startMovieData.charaIconTex = icon_chara_tex;
            startMovieData.voiceGroup = new VoiceDataGroup();
            startMovieData.voiceGroup.voice_data = m_CtrlParam.m_CharaVoice;
            startMovieData.voiceGroup.voice_list = voice_list;

            m_PlayQueue.Enqueue(m_MoviePanzerStart);
            m_DataQueue.Enqueue(startMovieData);

            int movie_num = movieList.Count;
            for (int index = 0; index < movie_num; ++index) {
                m_PlayQueue.Enqueue(movieList[index]);
                m_DataQueue.Enqueue(movieDataList[index]);
            }
        }

        dw.HideLoading(true);

        StartCoroutine(AfterStart());
    }

    /// <summary>
    /// シーン生成後の開始演出終了まで.
    /// </summary>
    protected override IEnumerator AfterStart()
    {
        // The first queued movie is started before the fade-in, so it is already running while the
        // fade plays.
        NextPlayMovie();

        FadeStart(false);

        // Waits one frame at a time until the fade has finished; input is unlocked only after
        // that.
        while (AppSystem.IsFading) {
            yield return 0;
        }

        UnLockInput();

        // Update does nothing until this flag is set, so neither auto-advance nor taps act before
        // the fade ends.
        m_Starting = true;

        yield return null;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    public override void Update(){
        base.Update();

        if(this.m_Starting == false){
            return;
        }

        // Auto-advance is checked before the tap each frame.
        NextPlayMovie();

        OnTouchScreen();
    }
    
    /// <summary>
    /// 次に再生するムービー.
    /// </summary>
    private void NextPlayMovie(){
        bool is_request = false;
        // A new movie is requested when none is current, or when the current one allows auto-skip
        // and has stopped playing.
        if(m_PlayMovie == null){
            is_request = true;
        }else if(m_PlayMovie != null && m_PlayMovie.isAutoSkip && m_PlayMovie.IsPlaying == false){
            is_request = true;
        }

        if(is_request && m_PlayQueue.Count > 0){
            // The outgoing movie is stopped before it is replaced.
            if (m_PlayMovie != null) {
                m_PlayMovie.Stop();
            }

            m_PlayMovie = m_PlayQueue.Dequeue();
            // The data is dequeued even when the queued movie is null. m_PlayMovie then stays
            // null, so the next call requests again, and a null slot is skipped together with its
            // data.
            GachaMovieData data = m_DataQueue.Dequeue();

            if(m_PlayMovie != null){
                m_PlayMovie.SetData(data);
                m_PlayMovie.Play();
            }
        }
    }

    /// <summary>
    /// タッチ.
    /// </summary>
    protected void OnTouchScreen() {
        // Reacts only in the frame the primary button goes down, so holding it does not skip
        // repeatedly.
        if(Input.GetMouseButtonDown(0)){
            // While the current movie is locked, taps are ignored entirely.
            if(m_PlayMovie != null && m_PlayMovie.isLocking){
                return;
            }

            // A paused movie is resumed rather than skipped, so a tap during a pause never drops a
            // movie.
            if(m_PlayMovie != null && m_PlayMovie.isPausing){
                // 読み込み待機からの再開.
                m_PlayMovie.Resume();
            }else if(m_PlayQueue.Count > 0){
                // Otherwise the tap cuts the current movie short and starts the next pair, with
                // the same steps NextPlayMovie uses.
                if (m_PlayMovie != null) {
                    m_PlayMovie.Stop();
                }

                m_PlayMovie = m_PlayQueue.Dequeue();
                GachaMovieData data = m_DataQueue.Dequeue();
                
                if(m_PlayMovie != null){
                    m_PlayMovie.SetData(data);
                    m_PlayMovie.Play();
                }
            }else{
                // With the queue empty, a tap leaves the scene; clearing m_Starting stops Update,
                // so later taps cannot call OnEndMovie again.
                OnEndMovie();
                m_Starting = false;
            }
        }
    }

    /// <summary>
    /// アニメーション再生中.
    /// </summary>
    public void OnPlayAction() {
        // Forwards to the current movie; does nothing when none is playing.
        if(m_PlayMovie != null){
            m_PlayMovie.PlayAction();
        }
    }
    
    /// <summary>
    /// 追い越し待機.
    /// </summary>
    public void OnWaitMovie() {
        // Pauses the current movie; OnTouchScreen resumes it on the next tap unless the movie is
        // locking.
        if(m_PlayMovie != null){
            m_PlayMovie.Pause();
        }
    }
    
    /// <summary>
    /// ムービー演出終了.
    /// </summary>
    public void OnEndMovie() {
        // The control parameter, including any one created in Start, is handed back to the Gacha
        // scene with id set to 1.
        var scene_param = this.GetSceneParam();
        scene_param.id = 1;
        scene_param.param = m_CtrlParam;
        
        ChangeScene("Gacha", scene_param, true, false);
    }
}
