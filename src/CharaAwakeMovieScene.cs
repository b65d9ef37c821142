/*
 * Plays a character awakening presentation and then hands control back to the Formation scene.
 * Start hides the header and footer, takes or creates the shared control parameter, and starts
 * Create. Create loads the character's full and large-icon textures, fills the level and
 * remaining-awakening labels, and optionally loads a voice list. AfterStart waits for the fade,
 * unlocks input and sets the start flag that lets Update poll taps. A tap before m_SkipPlayTime
 * jumps the playing animations to that time. A later tap changes to Formation, passing the same
 * control parameter.
 */
using UnityEngine;
using System.Collections;
using LantaTec;
using DrariLia;
using DrariLia.Extensions;
using DrariLia.Network;

/// <summary>
/// CharaAwakeMovieScene画面のクラス
/// </summary>
public class CharaAwakeMovieScene : AppScene
{
	[DisplayName("元素材画像")] public DWTexture m_DWTexSrc;
	[DisplayName("餌素材画像")] public DWTexture m_DWTexDst;
	/// <summary>
	/// Seconds that a skip jumps the animations to, and also the line between taps that skip and
	/// taps that leave the scene.
	/// </summary>
	[DisplayName("スキップ時の再生時間")] public float m_SkipPlayTime = 7.0f;
	[DisplayName("ベースのアニメーション")] public Animation m_BaseAnim;

	[SerializeField] [DisplayName("レベル")] private DisplayObjectGroup m_GroupLevel;
	[SerializeField] [DisplayName("残り覚醒回数")] private DisplayObjectGroup m_GroupAwake;

    private FormationScene.FormationCtrlParam m_CtrlParam = null;
	/// <summary>
	/// Stays false until AfterStart finishes the fade, so taps during loading are ignored; it is
	/// cleared once the scene change is requested so OnEndMovie runs only once.
	/// </summary>
	private bool start = false;
	/// <summary>
	/// Furthest playback time recorded from the base animation; it is only ever raised, by
	/// OnTouchScreen or a skip.
	/// </summary>
	private float current_time = 0.0f;
	CommonCharaVoiceList m_Voice;
	protected override void Start()
	{
		base.Start();
		CMNDebug.Log("CharaAwakeMovieScene Start");
		FrontMenu.SwitchDisplayHeader(false);
		FrontMenu.SwitchDisplayFooter(false);

		m_MenuId = GetSceneParamMenuId();
        m_CtrlParam = this.GetSceneParamCtrl() as FormationScene.FormationCtrlParam;
        if (m_CtrlParam == null)
        {
            // Storing the new parameter back makes it the object that OnEndMovie later hands to
            // Formation.
            m_CtrlParam = new FormationScene.FormationCtrlParam(); this.SetSceneParamCtrl(m_CtrlParam);
        }

		StartCoroutine(Create());
	}

	protected IEnumerator Create()
	{
		AppSystem.Instance.ShowLoading(false);

        if (m_CtrlParam.m_CharaData != null)
        {
            string resource = m_CtrlParam.m_CharaData.resource;
            string res_type = m_CtrlParam.m_CharaData.resource_type;
            string path_src = AppUtil.GetPathCharaTexture(resource, ECharaTextureType.eFull, res_type);

            // Each load is awaited before CMNResources.GetObject reads its result, so the two
            // texture loads must stay sequential.
            yield return StartCoroutine(CMNResources.yieldLoad(this, path_src, typeof(Texture2D)));
            Texture tex_src = CMNResources.GetObject() as Texture;
            m_DWTexSrc.ChangeTexture(tex_src);

            string path_dst = AppUtil.GetPathCharaTexture(resource, ECharaTextureType.eFIconL, res_type);
            yield return StartCoroutine(CMNResources.yieldLoad(this, path_dst, typeof(Texture2D)));
            Texture tex_dst = CMNResources.GetObject() as Texture;
            m_DWTexDst.ChangeTexture(tex_dst);

			CharaData chara = m_CtrlParam.m_CharaData;
			m_GroupLevel.SetTitleMaxValue(DrariLia.TextData.GetText("Chara", DrariLia.TextData.ENo.eMenuLevel), chara.LevelMax, m_CtrlParam.m_BeforeLevelMax);
			// Shows the awakenings left, e.g. awaken_step_max 5 and awaken_step 2 display 3.
			m_GroupAwake.SetTitleValue(DrariLia.TextData.GetText("Chara", DrariLia.TextData.ENo.eMenuAwakeningOfTimes), chara.awaken_step_max - chara.awaken_step);

			// The voice is optional; without a list resource m_Voice stays null and OnPlayVoice
			// does nothing.
			if ( m_CtrlParam.m_MovieVoice != null && m_CtrlParam.m_MovieVoice.voice_data != null && !string.IsNullOrEmpty(m_CtrlParam.m_MovieVoice.voice_data.list_resource))
			{
				yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_CtrlParam.m_MovieVoice.voice_data.list_resource, ECharaVoiceType.eCommon, this.gameObject));
				CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
				m_Voice = voice_list;
			}
        }

		AppSystem.Instance.HideLoading(false);

		// Reached even when no character data was supplied, so the screen still fades in and
		// becomes tappable.
		StartCoroutine (AfterStart ());
	}

	/// <summary>
	/// 画面表示後に行いたい処理
	/// </summary>
	protected override IEnumerator AfterStart()
	{
		FadeStart (false);
		while (AppSystem.IsFading)
		{
			yield return 0;
		}

		UnLockInput ();

		start = true;

		yield return null;
	}

	public override void Update()
	{
		base.Update ();
		if (start)
		{
			OnTouchScreen();
		}
	}

	/// <summary>
	/// 画面タッチ処理
	/// </summary>
	protected void OnTouchScreen()
	{
		// 再生位置を記録
		if (m_BaseAnim.isPlaying)
		{
			// Takes the first state whose time exceeds the recorded value and stops there, rather
			// than scanning for the largest.
			foreach (AnimationState state in m_BaseAnim)
			{
				if (current_time < state.time)
				{
					current_time = state.time;
					break;
				}
			}
		}
		if ( Input.GetMouseButtonDown (0) )
		{
			// Example: with m_SkipPlayTime 7 and current_time 3, the first tap skips and sets
			// current_time to 7, so the next tap takes the else branch and leaves.
			if (current_time < m_SkipPlayTime)
			{
				// スキップを入れる
				OnSkipMovie();
				current_time = m_SkipPlayTime;
			}
			else
			{
				OnEndMovie();
				start = false;
			}
		}
	}

    /// <summary>
    /// スキップボタンを押した時のイベント
    /// </summary>
    public void OnSkipMovie()
	{
		// 動画アニメーション処理を抜ける
		Animation[] anims = this.gameObject.GetComponentsInChildren<Animation>();
		foreach (Animation anim in anims)
		{
			if (anim != null && anim.clip != null)
			{
				if (anim.isPlaying)
				{
					// Only the default clip of each Animation that is currently playing is moved;
					// stopped animations are left where they are.
					anim[anim.clip.name].time = m_SkipPlayTime;
				}
			}
		}
	}

	/// <summary>
	/// アニメーションが終わった時のイベント
	/// </summary>
	public void OnEndMovie()
	{
		// 画面遷移する
		SceneParam param = GetSceneParam();
		param.id = (int)MenuId.CHARA_AWAKE;
		param.param = m_CtrlParam;
		ChangeScene("Formation", param);
	}

	/// <summary>
	/// Plays the awaken voice named by the scene voice data, but only after Create has loaded
	/// m_Voice.
	/// </summary>
	public void OnPlayVoice()
	{
		if ( m_Voice != null )
		{
			SceneVoiceData scene_voice = m_CtrlParam.m_MovieVoice.voice_data;
			m_Voice.Play(CommonCharaVoiceList.EVoiceType.eAwake, scene_voice.voice_resource, true, 1.0f);
		}
	}
}
