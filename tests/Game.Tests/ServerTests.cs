using System;
using System.Threading;
using DrariLia;
using Xunit;

/// The game's own request layer (HttpRequestManager) against the server stand-in, started in this
/// process on a free loopback port.
public class ServerTests : ServerGameTest
{
	/// Sends through HttpRequestManager and runs frames until its callback comes.
	static HttpMsgPackRequest Send(HttpRequest define, RequestData_Base data)
	{
		HttpMsgPackRequest response = null;
		HttpRequestManager.Request(define, data, r => response = r);
		for (int i = 0; i < 1000 && response == null; i++)
		{
			Thread.Sleep(5);
			Frames(1);
		}
		Assert.NotNull(response);
		return response;
	}

	[Fact]
	public void MaintenanceCheckRoundTripsThroughTheGamesClient()
	{
		RequestData_TitleCheckMaintenance request = new RequestData_TitleCheckMaintenance();
		HttpMsgPackRequest response = Send(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, request);
		Assert.True(response.isSuccess);
		Assert.Equal("title/CheckMaintenance/", response.ActionName);
		ResponseData_TitleCheckMaintenance data = response.GetResponseData<ResponseData_TitleCheckMaintenance>();
		Assert.True(data.isSuccess);
		Assert.True(data.play_enable);

		lock (Server.State)
		{
			Server.State.Maintenance = true;
			Server.State.MaintenanceMessage = "点検中";
		}
		data = Send(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, request).GetResponseData<ResponseData_TitleCheckMaintenance>();
		Assert.True(data.isSuccess);
		Assert.False(data.play_enable);
		Assert.Equal("点検中", data.message);
	}

	[Fact]
	public void AccountIsMadeLoggedInAndMovedByATransferCode()
	{
		RequestData_LoginStartup startup = new RequestData_LoginStartup();
		startup.pass_phrase = "phrase-1";
		startup.user_name = "Tester";
		startup.platform = "android";
		ResponseData_LoginStartup created = Send(HttpRequestDefine.LOGIN_STARTUP, startup).GetResponseData<ResponseData_LoginStartup>();
		Assert.True(created.isSuccess);
		Assert.NotEqual(0u, created.user_id);
		Assert.False(string.IsNullOrEmpty(created.auth_token));

		startup.user_name = "ABCDEFGHIJKLMNOP";
		Assert.Equal(HttpMsgPackRequest.RespCode.NAME_COUNT_ERROR, Send(HttpRequestDefine.LOGIN_STARTUP, startup).ResponseCode);

		// no token yet: the other routes refuse
		HttpRequestManager.UserId = created.user_id;
		Assert.Equal(HttpResponseDefine.CODE_FAILED_AUTH_USER, Send(HttpRequestDefine.MYPAGE_INIT, null).ResponseCode);

		RequestData_LoginAuth auth = new RequestData_LoginAuth();
		auth.pass_phrase = "wrong";
		Assert.Equal(HttpResponseDefine.CODE_FAILED_AUTH_USER, Send(HttpRequestDefine.LOGIN_AUTH, auth).ResponseCode);
		auth.pass_phrase = "phrase-1";
		ResponseData_LoginAuth login = Send(HttpRequestDefine.LOGIN_AUTH, auth).GetResponseData<ResponseData_LoginAuth>();
		Assert.True(login.isSuccess);
		Assert.Equal("Tester", login.user_name);
		Assert.NotEqual(created.auth_token, login.auth_token);
		HttpRequestManager.AuthToken = login.auth_token;

		ResponseData_MypageInit mypage = Send(HttpRequestDefine.MYPAGE_INIT, null).GetResponseData<ResponseData_MypageInit>();
		Assert.True(mypage.isSuccess);
		Assert.Equal("Tester", mypage.userData.name);
		Assert.Equal(2, mypage.tanks.Length);
		Assert.Equal(1, mypage.loginBonusData.login_stamp_num);
		Assert.Equal(2, mypage.presentData.Length);
		int stones = mypage.userData.real_money;

		RequestData_MypageReceivePresent receive = new RequestData_MypageReceivePresent();
		receive.mail_id_list = Array.ConvertAll(mypage.presentData, p => p.mail_id);
		ResponseData_MypageReceivePresent received = Send(HttpRequestDefine.MYPAGE_RECEIVE_PRESENT, receive).GetResponseData<ResponseData_MypageReceivePresent>();
		Assert.True(received.isSuccess);
		Assert.Equal(2, received.mail_list_success.Length);
		Assert.Equal(0, received.mail_num);
		Assert.Equal(stones + 10, Send(HttpRequestDefine.FRONTMENU_INIT, null).GetResponseData<ResponseData_FrontMenuInit>().userData.real_money);

		// at the title: the pass phrase asks for a transfer code, which moves the account to a new one
		HttpRequestManager.AuthToken = string.Empty;
		RequestData_TitleGetTransferCode get = new RequestData_TitleGetTransferCode();
		get.pass_phrase = "phrase-1";
		string code = Send(HttpRequestDefine.TITLE_GET_TRANSFER, get).GetResponseData<ResponseData_TitleGetTransferCode>().transfer_code;
		Assert.False(string.IsNullOrEmpty(code));

		HttpRequestManager.UserId = 0;
		RequestData_TitleTransfer transfer = new RequestData_TitleTransfer();
		transfer.transfer_code = "NOSUCHCODE";
		transfer.pass_phrase = "phrase-2";
		Assert.Equal(HttpResponseDefine.CODE_FAILED_TRANSFER_CODE_NOTFOUND, Send(HttpRequestDefine.TITLE_TRANSFER, transfer).ResponseCode);
		transfer.transfer_code = code;
		ResponseData_TitleTransfer moved = Send(HttpRequestDefine.TITLE_TRANSFER, transfer).GetResponseData<ResponseData_TitleTransfer>();
		Assert.True(moved.isSuccess);
		Assert.Equal((int)created.user_id, moved.user_id);
		Assert.NotEqual(code, moved.new_code);
		Assert.Equal(HttpResponseDefine.CODE_FAILED_TRANSFER_CODE_ALREADY_USED, Send(HttpRequestDefine.TITLE_TRANSFER, transfer).ResponseCode);

		HttpRequestManager.UserId = created.user_id;
		Assert.Equal(HttpResponseDefine.CODE_FAILED_AUTH_USER, Send(HttpRequestDefine.LOGIN_AUTH, auth).ResponseCode);
		auth.pass_phrase = "phrase-2";
		Assert.True(Send(HttpRequestDefine.LOGIN_AUTH, auth).isSuccess);
	}

	[Fact]
	public void TutorialBattleIsInitializedResumedByItsHashesAndClosedByItsResult()
	{
		ServerAccount account;
		lock (Server.State)
		{
			account = Server.State.CreateAccount("Tester", "phrase", string.Empty, "android");
		}
		HttpRequestManager.UserId = account.UserId;
		HttpRequestManager.AuthToken = account.AuthToken;

		int battleId = Send(HttpRequestDefine.TUTORIAL_CREATE_ROOM, new RequestData_TutorialCreateRoom()).GetResponseData<ResponseData_TutorialCreateRoom>().battle_id;
		Assert.NotEqual(0, battleId);

		RequestData_BattleInit init = new RequestData_BattleInit();
		init.battle_id = battleId;
		ResponseData_BattleInit data = Send(HttpRequestDefine.BATTLE_INIT, init).GetResponseData<ResponseData_BattleInit>();
		Assert.True(data.isSuccess);
		Assert.Equal(battleId, data.battle_id);
		Assert.True(data.is_tutorial);
		Assert.Equal(2, data.entry_users.Length);
		Assert.Equal(account.UserId, data.entry_users[0].user_id);
		Assert.Equal(2, data.entry_users[0].platoon_data.Length);
		Assert.Equal(3, data.entry_users[0].platoon_data[0].crew_data.Length);

		SDBattleInitData saved = new SDBattleInitData();
		saved.initData = data;
		RequestData_BattleResume resume = new RequestData_BattleResume();
		resume.battle_id = battleId;
		resume.hash1 = saved.CreateHash1();
		resume.hash2 = saved.CreateHash2();
		Assert.True(Send(HttpRequestDefine.BATTLE_RESUME, resume).GetResponseData<ResponseData_BattleResume>().resume_enable);
		resume.hash1 = "0";
		Assert.False(Send(HttpRequestDefine.BATTLE_RESUME, resume).GetResponseData<ResponseData_BattleResume>().resume_enable);

		RequestData_BattleResult result = new RequestData_BattleResult();
		result.battle_id = battleId;
		result.result = (int)Battle.ResultType.Win;
		BattleResultAlivePanzerData alive = new BattleResultAlivePanzerData();
		alive.user_id = (int)account.UserId;
		alive.tank_id = data.entry_users[0].platoon_data[0].tank_id;
		alive.hp_current = 100;
		result.alive_list = new BattleResultAlivePanzerData[] { alive };
		Assert.True(Send(HttpRequestDefine.BATTLE_RESULT, result).isSuccess);
		Assert.Equal(HttpResponseDefine.CODE_FAILED_BATTLE_ALREADY_RECEIVED_REWARD, Send(HttpRequestDefine.BATTLE_RESULT, result).ResponseCode);

		ResponseData_FrontMenuInit menu = Send(HttpRequestDefine.FRONTMENU_INIT, null).GetResponseData<ResponseData_FrontMenuInit>();
		Assert.Equal(30, menu.userData.exp);
		Assert.True(menu.formation_badge_data.is_damage);
		Assert.Equal(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID, Send(HttpRequestDefine.BATTLE_INIT, init).ResponseCode);
	}

	[Fact]
	public void RequestWithoutAMatchingConstructorIsStillSentByItsFields()
	{
		ServerAccount account;
		lock (Server.State)
		{
			account = Server.State.CreateAccount("Tester", "phrase", string.Empty, "android");
		}
		HttpRequestManager.UserId = account.UserId;
		HttpRequestManager.AuthToken = account.AuthToken;

		// The server reads the card id and answers that this account has no such card.
		HttpMsgPackRequest response = Send(HttpRequestDefine.FORMATION_PROTECT_CHARA, new RequestData_FormationProtectChara(999999, true));
		Assert.False(response.isSuccess);
		Assert.True(response.ResponseCode > 100000, "a game error code, not a transport failure: " + response.ResponseCode);
	}
}
