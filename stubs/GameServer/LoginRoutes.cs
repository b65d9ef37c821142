// Part of the stand-in for the game's server: the title, login and tutorial routes.
// login/Startup makes an account (user id, auth token, the client's pass phrase); login/Auth checks
// the pass phrase and issues a fresh auth token; title/GetTransferCode issues a transfer code that
// login/Transfer spends to move the account to a new pass phrase.
using System;
using LantaTec;

public static class LoginRoutes
{
	/// <summary>ユーザー名の最大文字数.</summary>
	public const int NAME_MAX = 10;
	/// <summary>ユーザー名に使えない語.</summary>
	public static readonly string[] NgWords = { "admin", "運営", "fuck", "shit" };

	public static void Register(GameServer server)
	{
		server.Add<RequestData_LoginStartup>(HttpRequestDefine.LOGIN_STARTUP, false, Startup);
		server.Add<RequestData_LoginAuth>(HttpRequestDefine.LOGIN_AUTH, false, Auth);
		server.Add<RequestData_LoginRegisterDevice>(HttpRequestDefine.LOGIN_REGISTER_DEVICE, true, RegisterDevice);
		server.Add<RequestData_LoginShopProductList>(HttpRequestDefine.LOGIN_SHOP_PRODUCT, true, ShopProductList);
		server.Add<RequestData_TitleGetTransferCode>(HttpRequestDefine.TITLE_GET_TRANSFER, false, GetTransferCode);
		server.Add<RequestData_TitleTransfer>(HttpRequestDefine.TITLE_TRANSFER, false, Transfer);
		server.Add<RequestData_TitleCheckMaintenance>(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, false, CheckMaintenance);
		server.Add<RequestData_TutorialUpdateStep>(HttpRequestDefine.TUTORIAL_UPDATE_STEP, true, TutorialUpdateStep);
		server.Add<RequestData_TutorialCreateRoom>(HttpRequestDefine.TUTORIAL_CREATE_ROOM, true, TutorialCreateRoom);
	}

	/// <summary>
	/// The failure code for a user name that can not be used, else 0.
	/// </summary>
	public static int CheckName(string name)
	{
		if (string.IsNullOrWhiteSpace(name))
		{
			return HttpResponseDefine.CODE_FAILED_USER_NAME_EMPTY;
		}
		if (name.Length > NAME_MAX)
		{
			return HttpResponseDefine.CODE_FAILED_USER_NAME_MAXLEN;
		}
		foreach (string word in NgWords)
		{
			if (name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return HttpResponseDefine.CODE_FAILED_USER_NAME_CONTAIN_NGWORD;
			}
		}
		return 0;
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 新規ユーザー作成: the client's pass phrase becomes the account's.
	/// </summary>
	private static ResponseData_Base Startup(ServerCall call, RequestData_LoginStartup request)
	{
		if (string.IsNullOrEmpty(request.pass_phrase))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
		}
		int nameError = CheckName(request.user_name);
		if (nameError != 0)
		{
			return ServerCall.Fail(nameError);
		}
		ServerAccount account = call.State.CreateAccount(request.user_name, request.pass_phrase, request.device_id, request.platform);
		ResponseData_LoginStartup response = new ResponseData_LoginStartup();
		response.user_id = account.UserId;
		response.auth_token = account.AuthToken;
		response.user_name = account.Name;
		return response;
	}

	/// <summary>
	/// ログイン認証: the X-User-Id account's pass phrase must match; a fresh auth token replaces the old one.
	/// </summary>
	private static ResponseData_Base Auth(ServerCall call, RequestData_LoginAuth request)
	{
		ServerAccount account;
		if (!call.State.Accounts.TryGetValue(call.UserId, out account))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_USER);
		}
		if (string.IsNullOrEmpty(request.pass_phrase) || request.pass_phrase != account.PassPhrase)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
		}
		account.AuthToken = call.State.NewToken();
		ResponseData_LoginAuth response = new ResponseData_LoginAuth();
		response.db_version = "1";
		response.auth_token = account.AuthToken;
		response.user_name = account.Name;
		return response;
	}

	private static ResponseData_Base RegisterDevice(ServerCall call, RequestData_LoginRegisterDevice request)
	{
		call.Account.Platform = request.platform ?? string.Empty;
		call.Account.DeviceToken = request.token ?? string.Empty;
		return new ResponseData_LoginRegisterDevice();
	}

	/// <summary>
	/// The store product ids (the same on every platform here).
	/// </summary>
	private static ResponseData_Base ShopProductList(ServerCall call, RequestData_LoginShopProductList request)
	{
		ResponseData_LoginShopProductList response = new ResponseData_LoginShopProductList();
		response.productIds = Array.ConvertAll(ServerCatalogue.Products, p => p.product_id);
		return response;
	}

	/// <summary>
	/// 引き継ぎコード発行: asked at the title, before login, so the pass phrase identifies the user.
	/// </summary>
	private static ResponseData_Base GetTransferCode(ServerCall call, RequestData_TitleGetTransferCode request)
	{
		ServerAccount account;
		if (!call.State.Accounts.TryGetValue(call.UserId, out account))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_USER);
		}
		if (string.IsNullOrEmpty(request.pass_phrase) || request.pass_phrase != account.PassPhrase)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
		}
		ResponseData_TitleGetTransferCode response = new ResponseData_TitleGetTransferCode();
		response.transfer_code = call.State.IssueTransferCode(account);
		return response;
	}

	/// <summary>
	/// 引き継ぎ: the code's account takes the new pass phrase and device, and gets a fresh token and a new code.
	/// </summary>
	private static ResponseData_Base Transfer(ServerCall call, RequestData_TitleTransfer request)
	{
		string code = (request.transfer_code ?? string.Empty).Trim().ToUpperInvariant();
		ServerState.TransferCode transfer;
		if (!call.State.TransferCodes.TryGetValue(code, out transfer))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TRANSFER_CODE_NOTFOUND);
		}
		if (transfer.used)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TRANSFER_CODE_ALREADY_USED);
		}
		ServerAccount account;
		if (!call.State.Accounts.TryGetValue(transfer.user_id, out account))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TRANSFER_USER_NOTFOUND);
		}
		if (string.IsNullOrEmpty(request.pass_phrase))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
		}

		transfer.used = true;
		account.PassPhrase = request.pass_phrase;
		account.DeviceId = request.device_id ?? string.Empty;
		account.Platform = request.platform ?? string.Empty;
		account.AuthToken = call.State.NewToken();

		ResponseData_TitleTransfer response = new ResponseData_TitleTransfer();
		response.user_id = (int)account.UserId;
		response.auth_token = account.AuthToken;
		response.new_code = call.State.IssueTransferCode(account);
		response.tutorial_state = account.Tutorials.ToArray();
		return response;
	}

	private static ResponseData_Base CheckMaintenance(ServerCall call, RequestData_TitleCheckMaintenance request)
	{
		ResponseData_TitleCheckMaintenance response = new ResponseData_TitleCheckMaintenance();
		response.play_enable = !call.State.Maintenance;
		response.message = call.State.Maintenance ? call.State.MaintenanceMessage : string.Empty;
		response.type = call.State.Maintenance ? call.State.MaintenanceType : 0;
		return response;
	}

	private static ResponseData_Base TutorialUpdateStep(ServerCall call, RequestData_TutorialUpdateStep request)
	{
		call.Account.SetTutorial(request.tutorial_type);
		return new ResponseData_TutorialUpdateStep();
	}

	/// <summary>
	/// The tutorial battle room (the open one again if there is one).
	/// </summary>
	private static ResponseData_Base TutorialCreateRoom(ServerCall call, RequestData_TutorialCreateRoom request)
	{
		ServerBattle battle = null;
		foreach (ServerBattle open in call.State.Battles.Values)
		{
			if (open.Init.is_tutorial && open.Players.Contains(call.Account.UserId) && !open.Finished)
			{
				battle = open;
			}
		}
		if (battle == null)
		{
			battle = call.State.CreateBattle(ServerCatalogue.Stages[0], true, call.Account);
		}
		ResponseData_TutorialCreateRoom response = new ResponseData_TutorialCreateRoom();
		response.battle_id = battle.BattleId;
		return response;
	}
}
