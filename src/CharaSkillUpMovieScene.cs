/*
 * Plays a team-skill level-up presentation and then returns to the Formation scene. Start takes or
 * creates the shared control parameter and starts Create. Create loads the character's full
 * texture and one large icon per material character, up to the number of display slots. It then
 * fills the skill name, effect and level and the experience gauge, and optionally loads a voice
 * list. AfterStart waits for the fade, unlocks input and sets start. From then on Update polls
 * taps: an early tap jumps the animations to m_SkipPlayTime, and a later tap changes to Formation
 * with the same parameter.
 */
using UnityEngine;
using System.Collections;
using LantaTec;
using DrariLia;
using DrariLia.Extensions;
using DrariLia.Network;

/// <summary>
/// CharaSkillUpMovieScene画面のクラス
/// </summary>
public class CharaSkillUpMovieScene : AppScene
{
	/// <summary>
	/// Pairs a title label with a value label; the int overload just formats the value with
	/// ToString.
	/// </summary>
	[System.Serializable]
	private struct GroupLabel
	{
		[DisplayName("タイトル")] public UILabel m_LabelTitle;
		[DisplayName("値")] public UILabel m_LabelValue;
		public void SetData(string title, int value) { SetData(title, value.ToString()); }
		public void SetData(string title, string value)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value);
		}
	}

	[SerializeField] [DisplayName("レベル")] private GroupLabel m_GroupSkillLevel;
	[DisplayName("スキル名")]
	[SerializeField] private GroupLabel m_GroupSkillName;
	[DisplayName("スキル効果")]
	[SerializeField] private GroupLabel m_GroupSkillEffect;

	[SerializeField] [DisplayName("経験値ゲージ")] private ExpGauge m_ExpGauge;

	[DisplayName("元素材画像")] public DWTexture m_DWTexSrc;
	/// <summary>
	/// Display slots for material icons; slots beyond the material list are hidden, and materials
	/// beyond the slots are not shown.
	/// </summary>
	[DisplayName("餌素材画像")] public DWTexture[] m_DWTexDstArray;
	[DisplayName("スキップ時の再生時間")] public float m_SkipPlayTime = 7.0f;
	[DisplayName("ベースのアニメーション")] public Animation m_BaseAnim;

    private FormationScene.FormationCtrlParam m_CtrlParam = null;
	CommonCharaVoiceList m_Voice;
	private bool start = false;
	/// <summary>
	/// Furthest playback time recorded from the base animation; it is only ever raised, by
	/// OnTouchScreen or a skip.
	/// </summary>
	private float current_time = 0.0f;

	protected override void Start()
	{
		base.Start();
		CMNDebug.Log("CharaSkillUpMovieScene Start");
		FrontMenu.SwitchDisplayHeader(false);
		FrontMenu.SwitchDisplayFooter(false);

		m_MenuId = GetSceneParamMenuId();
        m_CtrlParam = this.GetSceneParamCtrl() as FormationScene.FormationCtrlParam;
        if (m_CtrlParam == null)
        {
            // The newly created parameter is stored back so OnEndMovie hands the same object to
            // Formation.
            m_CtrlParam = new FormationScene.FormationCtrlParam(); this.SetSceneParamCtrl(m_CtrlParam);
        }

		StartCoroutine(Create());
	}

	protected IEnumerator Create()
	{
		AppSystem.Instance.ShowLoading(false);

        if (m_CtrlParam != null && m_CtrlParam.m_CharaData != null)
        {
            string resource = string.Empty;
            string res_type = string.Empty;
            string path = string.Empty;
            Texture tex = null;
			resource = m_CtrlParam.m_CharaData.resource;
			res_type = m_CtrlParam.m_CharaData.resource_type;
			// An empty resource name skips the load and leaves the source texture as it was.
			if (!string.IsNullOrEmpty(resource))
			{
				path = AppUtil.GetPathCharaTexture( resource, ECharaTextureType.eFull, res_type);
                CMNDebug.Log("path " + path);
				yield return StartCoroutine(CMNResources.yieldLoad(this, path, typeof(Texture2D)));
                tex = CMNResources.GetObject() as Texture;
				m_DWTexSrc.ChangeTexture(tex);
			}
			// 複数から成長か手持ちから成長かによっても画像が異なるので
			// 一旦使用する見込みのある分だけロードする
			int data_max = m_CtrlParam.m_DstCharaList.Count;
			int disp_max = (m_DWTexDstArray != null) ? m_DWTexDstArray.Length : 0;
			// Runs over the smaller of the two counts, e.g. 3 materials and 5 slots fill slots 0
			// to 2, while 6 materials and 5 slots fill only 5.
			for (int dst_no = 0; dst_no < data_max && dst_no < disp_max; ++dst_no)
			{
                CharaData chara = m_CtrlParam.m_DstCharaList[dst_no];
				resource = chara.resource;
				res_type = chara.resource_type;
				if (!string.IsNullOrEmpty(resource))
				{
					path = AppUtil.GetPathCharaTexture( resource, ECharaTextureType.eFIconL, res_type);
                    CMNDebug.Log("path " + path);
				    yield return StartCoroutine(CMNResources.yieldLoad(this, path, typeof(Texture2D)));
                    tex = CMNResources.GetObject() as Texture;
                    // The parent is activated as well because the hiding loop below deactivates
                    // both the slot and its parent.
                    m_DWTexDstArray[dst_no].transform.parent.gameObject.SafeActive(true);
					m_DWTexDstArray[dst_no].gameObject.SafeActive(true);
					m_DWTexDstArray[dst_no].ChangeTexture(tex);
				}
			}
			// Hides the unused slots; it runs zero times when there are at least as many materials
			// as slots.
			for (int dst_no = data_max; dst_no < disp_max; ++dst_no)
			{
				m_DWTexDstArray[dst_no].gameObject.SafeActive(false);
				m_DWTexDstArray[dst_no].transform.parent.gameObject.SafeActive(false);
			}

            // ステータス
            CharaData chara2 = m_CtrlParam.m_CharaData;
			LevelData level_data = m_CtrlParam.m_AfterSkillLevelData;
			bool isLevelUp = false;
			m_GroupSkillName.SetData(TextData.GetText("Chara", TextData.ENo.eTeamSkillName), chara2.TeamSkill.Name);
			m_GroupSkillEffect.SetData(TextData.GetText("Chara", TextData.ENo.eTeamSkillDissmilarity), chara2.TeamSkill.Description);
			string text = string.Empty;
			// The level is highlighted only when after-level data exists and the level rose, e.g.
			// before 2 and now 3 gives "[FF0000]3[FFFFFF]" followed by "/max".
			if (level_data != null && m_CtrlParam.m_BeforeSkillLevel < chara2.team_skill_level)
			{
				isLevelUp = true;
				text = "[FF0000]" + chara2.team_skill_level + "[FFFFFF]";
			}
			if (!isLevelUp)
			{
				// Without a level-up the plain value comes from TeamSkill.level instead of
				// team_skill_level.
				text = chara2.TeamSkill.level.ToString();
			}
			m_GroupSkillLevel.SetData(TextData.GetText("Chara", TextData.ENo.eTeamSkillLevel), text + "/" + chara2.TeamSkill.max_level);
			if (m_ExpGauge != null)
			{
				int now   = m_CtrlParam.m_BeforeSkillExp;
				// add is the experience gained, e.g. before 120 and now 180 start the gauge at 120
				// and add 60 within the exp_from to exp_to range.
				int add = chara2.team_skill_exp - m_CtrlParam.m_BeforeSkillExp;
				m_ExpGauge.SetData(now, add, level_data.exp_from, level_data.exp_to, isLevelUp, TextData.GetText("Chara", TextData.ENo.eSkillExp) );
			}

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

		// Reached even without character data, so the screen still fades in and accepts taps.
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
			// Takes the first state whose time exceeds the recorded value and stops there.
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
			// A first tap before m_SkipPlayTime skips and raises current_time to it, so the next
			// tap leaves the scene.
			if (current_time < m_SkipPlayTime)
			{
				// スキップを入れる
				OnSkipMovie();
				current_time = m_SkipPlayTime;
			}
			else
			{
				OnEndMovie();
				// Clearing start stops further taps from requesting the scene change again.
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
					// Only the default clip of each playing Animation is moved forward.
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
		param.id = (int)MenuId.CHARA_SKILLUP;
		param.param = m_CtrlParam;
		ChangeScene("Formation", param );
	}
	/// <summary>
	/// Plays the skill-up voice named by the scene voice data, but only after Create has loaded
	/// m_Voice.
	/// </summary>
	public void OnPlayVoice()
	{
		if ( m_Voice != null )
		{
			SceneVoiceData scene_voice = m_CtrlParam.m_MovieVoice.voice_data;
			m_Voice.Play(CommonCharaVoiceList.EVoiceType.eSkillUp, scene_voice.voice_resource, true, 1.0f);
		}
	}
}
