/*
 * Runs the flow after launch. It loads the saved user data, then either enters the first tutorial
 * scenes when no pass phrase is stored or logs in with that phrase. After login it registers the
 * device for push notices, fetches the shop product list and starts the store. It then routes to a
 * tutorial scene, or settles any saved unfinished battle before opening Mypage. m_requestCheck is
 * raised before each request and lowered in its response handler, and the registration coroutine
 * yields on RequestWait between steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using UnityEngine;
using LantaTec;

public class StartupScene : AppScene
{
	private SDUserData m_UserData;

	private bool m_isDebugDisplay;

	private Vector2 m_ScrollPosition;

	/// <summary>
	/// Set by the first push-registration callback, so later callbacks do not restart the sequence.
	/// </summary>
	private bool m_Register;

	private string m_PushSenderId = "YOUR_PUSH_SENDER_ID";

	/// <summary>
	/// The user save must be loaded before CheckFirstStart reads m_UserData.
	/// </summary>
	protected override void Start()
	{
		CMNDebug.Log("Startup Start");
		SaveDataAccessor<SDUserData>.Load();
		this.m_UserData = SaveDataAccessor<SDUserData>.Data;
		if (!this.m_isDebugDisplay)
		{
			this.CheckFirstStart();
		}
	}

	protected override void OnDirectStart()
	{
	}

	/// <summary>
	/// An empty pass phrase means no account is stored. Tutorial step 1000 then decides between
	/// Battle and Tutorial. Otherwise the stored user id is placed in RuntimeData and
	/// HttpRequestManager before the auth request is sent.
	/// </summary>
	protected void CheckFirstStart()
	{
		this.m_isDebugDisplay = false;
		if (string.IsNullOrEmpty(this.m_UserData.user.passPhrase))
		{
			if (AppUtil.IsNeedTutorial(1000))
			{
				ChangeScene("Battle", null, true, true);
			}
			else
			{
				ChangeScene("Tutorial", null, true, true);
			}
		}
		else
		{
			RuntimeData.UserId = this.m_UserData.user.userID;
			HttpRequestManager.UserId = RuntimeData.UserId;
			this.RequestAuth();
		}
	}

	private void RequestAuth()
	{
		CMNDebug.Log("RequestAuth");
		RequestData_LoginAuth request = new RequestData_LoginAuth();
		request.pass_phrase = this.m_UserData.user.passPhrase;
		HttpRequestManager.Request(HttpRequestDefine.LOGIN_AUTH, request, new Action<HttpMsgPackRequest>(this.ResponseAuth));
	}

	/// <summary>
	/// Only a transport success with a successful payload stores the name and token and continues.
	/// On any failure nothing further happens here.
	/// </summary>
	private void ResponseAuth(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_LoginAuth responseData = response.GetResponseData<ResponseData_LoginAuth>();
			if (responseData.isSuccess)
			{
				RuntimeData.UserName = responseData.user_name;
				RuntimeData.AuthToken = responseData.auth_token;
				// The token is given to HttpRequestManager before the registration and product
				// requests go out.
				HttpRequestManager.AuthToken = RuntimeData.AuthToken;
				CMNDebug.Log("login user=" + RuntimeData.UserId);
				this.RegisterDeviceSequence();
			}
		}
	}

	/// <summary>
	/// A null token skips the server call and asks NoticeManager to register again. m_Register is
	/// already set by then, so OnRegisterDeviceSequence ignores the resulting callback.
	/// </summary>
	private void RequestRegisterDevice(string deviceToken)
	{
		CMNDebug.Log("RequestRegisterDevice");
		if (deviceToken != null)
		{
			this.m_requestCheck++;
			RequestData_LoginRegisterDevice request = new RequestData_LoginRegisterDevice();
			request.token = deviceToken;
			request.platform = AppUtil.GetPlatform();
			HttpRequestManager.Request(HttpRequestDefine.LOGIN_REGISTER_DEVICE, request, new Action<HttpMsgPackRequest>(this.ResponseRegisterDevice));
		}
		else
		{
			this.RegisterDeviceSequence();
		}
	}

	private void ResponseRegisterDevice(HttpMsgPackRequest response)
	{
		// Only lowers the counter; the server's reply is not inspected.
		this.m_requestCheck--;
	}

	private void RegisterDeviceSequence()
	{
		NoticeManager.RegisterDevice(this.m_PushSenderId, new Action<string>(this.OnRegisterDeviceSequence));
	}

	private void OnRegisterDeviceSequence(string registerId)
	{
		if (this.m_Register)
		{
			return;
		}
		this.m_Register = true;
		base.StartCoroutine(this.yieldRegisterDevice(registerId));
	}

	/// <summary>
	/// Device registration and the product list run one after the other, each followed by
	/// RequestWait before the next starts.
	/// </summary>
	private IEnumerator yieldRegisterDevice(string registerId)
	{
		string deviceToken = registerId;
		this.RequestRegisterDevice(deviceToken);
		yield return base.StartCoroutine(this.RequestWait());
		this.RequestShopProductList();
		yield return base.StartCoroutine(this.RequestWait());
		yield break;
	}

	private void RequestShopProductList()
	{
		CMNDebug.Log("RequestShopProductList");
		this.m_requestCheck++;
		RequestData_LoginShopProductList request = new RequestData_LoginShopProductList();
		// The platform is sent as a fixed string here, whereas device registration uses
		// AppUtil.GetPlatform().
		request.platform = "android";
		HttpRequestManager.Request(HttpRequestDefine.LOGIN_SHOP_PRODUCT, request, new Action<HttpMsgPackRequest>(this.ResponseShopProductList));
	}

	/// <summary>
	/// Every outcome leads to BeginOK: directly on failure, or as the callback handed to
	/// AppSystem.Begin along with the product ids.
	/// </summary>
	private void ResponseShopProductList(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_LoginShopProductList responseData = response.GetResponseData<ResponseData_LoginShopProductList>();
			if (responseData.isSuccess)
			{
				AppSystem instance = CMNBehaviour<AppSystem>.Instance;
				instance.Begin(responseData.productIds, new Action<bool>(this.BeginOK));
			}
			else
			{
				this.BeginOK(true);
			}
		}
		else
		{
			this.BeginOK(true);
		}
		this.m_requestCheck--;
	}

	private void RequestTutorialCreateRoom()
	{
		this.m_requestCheck++;
		RequestData_TutorialCreateRoom request = new RequestData_TutorialCreateRoom();
		HttpRequestManager.Request(HttpRequestDefine.TUTORIAL_CREATE_ROOM, request, new Action<HttpMsgPackRequest>(this.ResponseTutorialCreateRoom));
	}

	/// <summary>
	/// The user save is re-read before the battle id is written, and it is saved before entering
	/// Battle. On failure the whole first-start check runs again.
	/// </summary>
	private void ResponseTutorialCreateRoom(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_TutorialCreateRoom responseData = response.GetResponseData<ResponseData_TutorialCreateRoom>();
			CMNDebug.Log("create room battle_id = " + responseData.battle_id);
			RuntimeData.CurrentBattleId = responseData.battle_id;
			this.m_UserData = SaveDataAccessor<SDUserData>.Data;
			this.m_UserData.user.tutorialBattleId = responseData.battle_id;
			SaveDataAccessor<SDUserData>.Data = this.m_UserData;
			SaveDataAccessor.Save(typeof(SDUserData));
			ChangeScene("Battle", null, true, true);
		}
		else
		{
			this.CheckFirstStart();
		}
		this.m_requestCheck--;
	}

	/// <summary>
	/// The success flag is ignored, so startup continues either way.
	/// </summary>
	private void BeginOK(bool success)
	{
		this.CompleteStartupSequence();
	}

	/// <summary>
	/// Tutorial steps are tested in order: 1010 opens Tutorial, and 1020 creates a tutorial battle
	/// room. Past both, a pending step 1000 is marked finished, and 1090 is marked finished once
	/// 1080 is done.
	/// </summary>
	private void CompleteStartupSequence()
	{
		if (AppUtil.IsNeedTutorial(1010))
		{
			ChangeScene("Tutorial", null, true, true);
		}
		else if (AppUtil.IsNeedTutorial(1020))
		{
			this.RequestTutorialCreateRoom();
		}
		else
		{
			if (AppUtil.IsNeedTutorial(1000))
			{
				AppUtil.TutorialFinish(1000, true);
			}
			if (!AppUtil.IsNeedTutorial(1080) && AppUtil.IsNeedTutorial(1090))
			{
				AppUtil.TutorialFinish(1090, true);
			}
			base.StartCoroutine(this.SceneChangeSequence());
		}
	}

	/// <summary>
	/// A saved battle is handled only when the init and progress saves agree on a non-zero battle
	/// id; otherwise the flow goes straight to Mypage. If both saves carry the current app version
	/// and isContinue is false, the server is asked, using two hashes of the init data, whether a
	/// resume is allowed.
	/// </summary>
	private IEnumerator SceneChangeSequence()
	{
		SaveDataAccessor<SDBattleInitData>.Load();
		SDBattleInitData initData = SaveDataAccessor<SDBattleInitData>.Data;
		SaveDataAccessor<SDBattleData>.Load();
		SDBattleData sdBtlData = SaveDataAccessor<SDBattleData>.Data;
		if (initData != null && sdBtlData != null && initData.initData != null && initData.initData.battle_id != 0 && sdBtlData.battleId != 0 && initData.initData.battle_id == sdBtlData.battleId)
		{
			string appver = ApplicationSetting.Version;
			bool requesting = true;
			if (appver == initData.appVersion && appver == sdBtlData.appVersion && !sdBtlData.isContinue)
			{
				bool resume_enable = false;
				RequestData_BattleResume req = new RequestData_BattleResume();
				req.battle_id = sdBtlData.battleId;
				req.hash1 = initData.CreateHash1();
				req.hash2 = initData.CreateHash2();
				requesting = true;
				HttpRequestManager.Request(HttpRequestDefine.BATTLE_RESUME, req, delegate(HttpMsgPackRequest response)
				{
					if (response.isSuccess)
					{
						ResponseData_BattleResume responseData = response.GetResponseData<ResponseData_BattleResume>();
						resume_enable = responseData.resume_enable;
					}
					requesting = false;
				});
				// Polls once per frame until the callback clears requesting. A failed response
				// leaves resume_enable false.
				while (requesting)
				{
					yield return null;
				}
				if (resume_enable)
				{
					bool goto_battle = false;
					AppDialog dlg = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", CMNBehaviour<AppSystem>.Instance.transform.FindName("Camera"));
					dlg.SetData(string.Empty, TextData.GetText("Battle", 50900), null);
					dlg.ButtonFunction = delegate(int button)
					{
						// Button 1 means returning to the battle. The loop below waits until the
						// dialog has fully closed before reading the choice.
						goto_battle = (button == 1);
					};
					dlg.Open();
					while (dlg.IsOpen || dlg.IsClosing)
					{
						yield return null;
					}
					if (goto_battle)
					{
						RuntimeData.CurrentBattleId = sdBtlData.battleId;
						ChangeScene("Battle", null, true, true);
						yield break;
					}
				}
			}
			// Reached when resume is unavailable, declined, or the versions differ. The left tanks
			// are copied into alive entries, with the user id narrowed to int, and sent as an
			// automatic result with code 3 and no defeat list.
			List<SDBattleData.PanzerData> sortedPanzerList = sdBtlData.leftPanzerList;
			int alive_count = sortedPanzerList.Count;
			BattleResultAlivePanzerData[] rsltPanzer = new BattleResultAlivePanzerData[alive_count];
			int i = 0;
			while (i < alive_count)
			{
				rsltPanzer[i] = new BattleResultAlivePanzerData();
				rsltPanzer[i].user_id = (int)sortedPanzerList[i].user_id;
				rsltPanzer[i].tank_id = sortedPanzerList[i].panzer_id;
				rsltPanzer[i].hp_current = sortedPanzerList[i].current_hp;
				rsltPanzer[i].defeat_count = sortedPanzerList[i].defeat_count;
				i++;
			}
			RequestData_BattleResult req_result = new RequestData_BattleResult();
			req_result.auto_send = true;
			req_result.battle_id = sdBtlData.battleId;
			req_result.finish_turn = sdBtlData.currentTurn;
			req_result.result = 3;
			req_result.alive_list = rsltPanzer;
			req_result.defeat_list = null;
			requesting = true;
			HttpRequestManager.Request(HttpRequestDefine.BATTLE_RESULT, req_result, delegate(HttpMsgPackRequest response)
			{
				requesting = false;
			});
			while (requesting)
			{
				yield return null;
			}
			// Both saves are deleted after the response arrives, whatever its outcome, so the next
			// start does not find this battle again.
			SaveDataAccessor<SDBattleInitData>.Delete();
			SaveDataAccessor<SDBattleData>.Delete();
		}
		// Mypage is opened with from_title set in its control parameter.
		MypageScene.MypageCtrlParam ctrlParam = new MypageScene.MypageCtrlParam();
		ctrlParam.from_title = true;
		AppScene.SceneParam param = default(AppScene.SceneParam);
		param.param = ctrlParam;
		base.ChangeScene("Mypage", param, true, true);
		yield break;
	}
}
