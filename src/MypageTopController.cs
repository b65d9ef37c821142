/*
 * Drives the my-page top screen. SetData copies server data from the current MypageScene into the
 * gadget, character, panzer and banner views, then queues popups and starts the queue with
 * NextPopup. The queued popups are the login stamp, the PvS result and reward, the info web page
 * and tutorials. Child views reach this class through the OnCreate callbacks and may be absent, so
 * most uses check for null. Dialogs are created from link prefabs on first use and reused
 * afterwards. While the scene's register_popup flag is set, a dialog's close callback moves on to
 * the next queued popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class MypageTopController : AppWindowBase, IWindowController
{
	public enum ANIM_TYPE
	{
		IN,
		OUT
	}

	[UnityEngine.SerializeField]
	[BeginGroup("設定")]
	[EndGroup]
	[DisplayNameAttribute("バナーのコントローラー")]
	private MypageBannerController m_BannerCtrl;

	private GameObject m_PresentBoxDialog;

	private MypagePresentBoxController m_PresentBoxCtrl;

	private WebViewDialog m_WebViewInfo;

	private MypageLoginStampController m_LoginStampCtrl;

	private MypageLoginBonusController m_LoginBonusCtrl;

	private MypagePvsResultController m_PvSResultCtrl;

	private MypagePvsRewardController m_PvSRewardCtrl;

	private MypageGadget m_Gadget;

	private MypageCharacterWindow m_CharacterWindow;

	private MypagePanzerWindow m_PanzerWindow;

	/// <summary>
	/// Resolved from the scene singleton in Start or SetData, whichever runs first. Every popup
	/// method dereferences it, so the current scene must be a MypageScene.
	/// </summary>
	private MypageScene m_Mypage;

	public override void Start()
	{
		base.Start();
		if(m_Mypage == null)
		{
			m_Mypage = DrariLia.SceneBase.Instance as MypageScene;
		}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void SetData()
	{
		if(m_Mypage == null)
		{
			m_Mypage = DrariLia.SceneBase.Instance as MypageScene;
		}
		SettingMenu();
		if(m_Gadget != null)
		{
			m_Gadget.SetBoxBadge(m_Mypage.presentData);
		}
		if(m_Gadget != null)
		{
			m_Gadget.SetInfoBadge();
		}
		if(m_CharacterWindow != null)
		{
			m_CharacterWindow.SetData(m_Mypage.m_ServerData.characterData);
		}
		if(m_PanzerWindow != null)
		{
			m_PanzerWindow.SetData(m_Mypage.m_ServerData.panzerData);
		}
		if(m_BannerCtrl != null)
		{
			m_BannerCtrl.SetData(m_Mypage.m_ServerData.bannerData);
		}
		// Assigned on the scene before CheckPopup builds and starts the popup queue.
		m_Mypage.PopupFinishFunc = new Action(PlayTopVoice);
		CheckPopup();
	}

	/// <summary>
	/// Popups are registered in a fixed order: login stamp, PvS result, PvS reward, info page, then
	/// whatever CheckTutorial adds. NextPopup runs only after all of them are queued.
	/// </summary>
	private void CheckPopup()
	{
		if(m_Mypage.loginBonusData != null && m_Mypage.loginBonusData.login_stamp_list != null)
		{
			m_Mypage.RegisterPopup(new Action(OpenLoginStamp));
		}
		if(m_Mypage.m_ServerData.pvsResultData != null)
		{
			m_Mypage.RegisterPopup(new Action(OpenPvSResult));
			m_Mypage.RegisterPopup(new Action(OpenPvSReward));
		}
		// Queued only when tutorial 9999 is no longer needed and the scene was entered from the
		// title.
		if(!AppUtil.IsNeedTutorial(9999) && m_Mypage.m_SceneParam.from_title)
		{
			m_Mypage.RegisterPopup(new Action(OpenWebViewInfo));
		}
		CheckTutorial();
		m_Mypage.NextPopup();
	}

	private void PlayTopVoice()
	{
		MypageScene mypageScene = DrariLia.SceneBase.Instance as MypageScene;
		// Plays only when the scene parameters request it and a top-voice source is set.
		if(mypageScene.m_SceneParam.m_PlayTopVoice && mypageScene.m_SceneParam.m_TopVoice != null)
		{
			mypageScene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eMypageTop, mypageScene.m_SceneParam.m_TopVoice.voice_data.voice_resource, true, 1f);
		}
	}

	private IEnumerator WaitPopup()
	{
		while(m_Mypage.m_SceneParam.register_popup)
		{
			yield return null;
		}
	}

	private void OpenLoginStamp()
	{
		if(m_LoginStampCtrl == null)
		{
			GameObject go = m_Mypage.CreateLinkPrefab("CmnLoginStamp");
			m_LoginStampCtrl = go.GetComponent<MypageLoginStampController>();
		}
		if(m_Mypage.m_SceneParam.register_popup)
		{
			m_LoginStampCtrl.CloseFunction = new Action(m_Mypage.NextPopup);
		}
		else
		{
			m_LoginStampCtrl.CloseFunction = null;
		}
		m_LoginStampCtrl.CloseFunction = new Action(m_Mypage.NextPopup);
		// Tapping the stamp screen opens the login bonus over it.
		m_LoginStampCtrl.ScreenTapFunc = new Action(OpenLoginBonus);
		m_LoginStampCtrl.SetData();
		m_LoginStampCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_LoginStampCtrl.Open();
	}

	private void OpenLoginBonus()
	{
		if(m_LoginBonusCtrl == null)
		{
			GameObject go = m_Mypage.CreateLinkPrefab("CmnLoginBonus");
			m_LoginBonusCtrl = go.GetComponent<MypageLoginBonusController>();
		}
		if(m_LoginStampCtrl != null)
		{
			// Closing the bonus also closes the stamp dialog behind it.
			m_LoginBonusCtrl.CloseFunction = () => m_LoginStampCtrl.Close();
		}
		m_LoginBonusCtrl.SetData();
		m_LoginBonusCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_LoginBonusCtrl.Open();
	}

	private void OpenPvSResult()
	{
		LantaTec.PvSResultData pvSResultData = m_Mypage.m_ServerData.pvsResultData;
		if(pvSResultData == null)
		{
			return;
		}
		if(m_PvSResultCtrl == null)
		{
			GameObject go = m_Mypage.CreateLinkPrefab("CmnEventResult");
			m_PvSResultCtrl = go.GetComponent<MypagePvsResultController>();
		}
		if(m_Mypage.m_SceneParam.register_popup)
		{
			m_PvSResultCtrl.CloseFunction = new Action(m_Mypage.NextPopup);
		}
		else
		{
			m_PvSResultCtrl.CloseFunction = null;
		}
		// Example: with ranking_position 5 and position_border 10, the position flag is true. With
		// event_rank 3 and rank_border 4, the rank flag is false, because the test is event_rank
		// >= rank_border.
		m_PvSResultCtrl.SetData(pvSResultData.ranking_position, pvSResultData.ranking_position <= pvSResultData.position_border, pvSResultData.rank_name, pvSResultData.event_rank >= pvSResultData.rank_border);
		m_PvSResultCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_PvSResultCtrl.Open();
	}

	private void OpenPvSReward()
	{
		LantaTec.PvSResultData pvSResultData = m_Mypage.m_ServerData.pvsResultData;
		if(pvSResultData == null)
		{
			return;
		}
		if(m_PvSRewardCtrl == null)
		{
			GameObject go = m_Mypage.CreateLinkPrefab("CmnPvsResultWindow");
			m_PvSRewardCtrl = go.GetComponent<MypagePvsRewardController>();
		}
		if(m_Mypage.m_SceneParam.register_popup)
		{
			m_PvSRewardCtrl.CloseFunction = new Action(m_Mypage.NextPopup);
		}
		else
		{
			m_PvSRewardCtrl.CloseFunction = null;
		}
		// The reward window gets the ranking range and the reward list from the same result data
		// as the result popup.
		m_PvSRewardCtrl.SetData(pvSResultData.ranking_start, pvSResultData.ranking_end, pvSResultData.reward_list);
		m_PvSRewardCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_PvSRewardCtrl.Open();
	}

	private void OpenWebViewInfo()
	{
		if(m_WebViewInfo == null)
		{
			GameObject go = m_Mypage.CreateLinkPrefab("CmnWebInfo");
			m_WebViewInfo = go.GetComponent<WebViewDialog>();
		}
		CMNDebug.Log(HttpMsgPackRequest.GetRequestUrl("info/Index/"));
		// The close callback continues the queue only for the title-entry pass while popups are
		// being registered. Otherwise the page closes on its own.
		if(m_Mypage.m_SceneParam.from_title && m_Mypage.m_SceneParam.register_popup)
		{
			m_WebViewInfo.CloseFunction = new Action(m_Mypage.NextPopup);
		}
		else
		{
			m_WebViewInfo.CloseFunction = null;
		}
		// The page URL is the request URL for the info path, and the title text comes from the
		// Mypage text table.
		m_WebViewInfo.SetData(HttpMsgPackRequest.GetRequestUrl("info/Index/"), DrariLia.TextData.GetText("Mypage", 30400));
		m_WebViewInfo.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_WebViewInfo.Open();
	}

	public void PlayAnim(ANIM_TYPE animType)
	{
		// Any value other than IN maps to "Out". Both windows must already have arrived through
		// OnCreateCharacter and OnCreatePanzer.
		string animName = (animType != ANIM_TYPE.IN) ? "Out" : "In";
		m_CharacterWindow.PlayAnim(animName);
		m_PanzerWindow.PlayAnim(animName);
	}

	/// <summary>
	/// Set as the present box's update callback, so the mail badge is recomputed from the scene's
	/// present data.
	/// </summary>
	public void UpdateFunc()
	{
		if(m_Gadget != null)
		{
			m_Gadget.SetBoxBadge(m_Mypage.presentData);
		}
	}

	public void OnPressMailBoxButton()
	{
		// Ignored while m_Closing or m_Opening is set.
		if(m_Closing || m_Opening)
		{
			return;
		}
		if(m_PresentBoxCtrl == null)
		{
			m_PresentBoxDialog = m_Mypage.CreateLinkPrefab("MypageWindowPresentBox");
			m_PresentBoxCtrl = m_PresentBoxDialog.GetComponent<MypagePresentBoxController>();
			// The update callback is wired once, when the dialog is first created.
			m_PresentBoxCtrl.UpdateFunc = new Action(UpdateFunc);
		}
		m_PresentBoxCtrl.SetData(m_Mypage.m_ServerData.presentData, true);
		m_PresentBoxCtrl.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
		m_PresentBoxCtrl.Open();
	}

	public void OnPressInfoButton()
	{
		if(m_Closing || m_Opening)
		{
			return;
		}
		if(m_WebViewInfo != null)
		{
			m_WebViewInfo.CloseFunction = null;
		}
		OpenWebViewInfo();
	}

	public void OnCreateGadget(LinkPrefab.SendParam _param)
	{
		m_Gadget = _param.gmo.GetComponent<MypageGadget>();
		// The gadget's mail and info buttons route back into this controller.
		m_Gadget.MailFunc = new Action(OnPressMailBoxButton);
		m_Gadget.InfoFunc = new Action(OnPressInfoButton);
	}

	public void OnCreateCharacter(LinkPrefab.SendParam _param)
	{
		m_CharacterWindow = _param.gmo.GetComponent<MypageCharacterWindow>();
	}

	public void OnCreatePanzer(LinkPrefab.SendParam _param)
	{
		m_PanzerWindow = _param.gmo.GetComponent<MypagePanzerWindow>();
	}

	public void OnCreateBanner(LinkPrefab.SendParam _param)
	{
		m_BannerCtrl = _param.gmo.GetComponent<MypageBannerController>();
	}

	/// <summary>
	/// Tutorial steps are checked in a fixed priority. While 9999 is pending, the first pending
	/// step among 1040, 1050, 1060, 1070 and 1100 picks a forced tutorial name and a footer menu
	/// button. Otherwise 9999 is finished and step 40 is queued if still needed. Outside 9999, only
	/// step 40 is considered.
	/// </summary>
	private void CheckTutorial()
	{
		string tutorial_name = string.Empty;
		GameObject button_obj = null;
		if(AppUtil.IsNeedTutorial(9999))
		{
			if(AppUtil.IsNeedTutorial(1040))
			{
				tutorial_name = "forced_mypage";
				button_obj = FrontMenu.Instance.Footer.GetGlobalMenuObj(4);
			}
			else if(AppUtil.IsNeedTutorial(1050))
			{
				tutorial_name = "forced_mypage_to_chara_gacha";
				button_obj = FrontMenu.Instance.Footer.GetGlobalMenuObj(4);
			}
			else if(AppUtil.IsNeedTutorial(1060))
			{
				tutorial_name = "forced_mypage_to_formation";
				button_obj = FrontMenu.Instance.Footer.GetGlobalMenuObj(3);
			}
			else if(AppUtil.IsNeedTutorial(1070))
			{
				tutorial_name = "forced_mypage_to_quest";
				button_obj = FrontMenu.Instance.Footer.GetGlobalMenuObj(1);
			}
			else if(AppUtil.IsNeedTutorial(1100))
			{
				tutorial_name = "forced_mypage_to_panzer_gacha";
				button_obj = FrontMenu.Instance.Footer.GetGlobalMenuObj(4);
			}
			else
			{
				// CheckPopup already tested 9999 before calling here, so finishing it now does not
				// queue the info page on this pass.
				AppUtil.TutorialFinish(9999);
				if(AppUtil.IsNeedTutorial(40))
				{
					m_Mypage.RegisterPopup(delegate
					{
						PlayTutorial(40, "mypage");
					});
				}
				return;
			}
			// Queued only when a footer button was found. The delegate captures the chosen name
			// and button for when the popup runs.
			if(button_obj != null && !string.IsNullOrEmpty(tutorial_name))
			{
				m_Mypage.RegisterPopup(delegate
				{
					PlayForcedTutorial(tutorial_name, button_obj);
				});
			}
		}
		else if(AppUtil.IsNeedTutorial(40))
		{
			m_Mypage.RegisterPopup(delegate
			{
				PlayTutorial(40, "mypage");
			});
		}
	}
}
