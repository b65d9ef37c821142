// Part of the stand-in for the game's server: my page (top, present box, login stamp), the front
// menu, the app menu (user name, support, transfer code) and the option routes.
using System;
using System.Collections.Generic;
using LantaTec;

public static class MypageRoutes
{
	/// <summary>ログインスタンプの日数.</summary>
	public const int STAMP_DAYS = 7;
	/// <summary>フレンドガチャ1回のポイント.</summary>
	public const int FRIEND_GACHA_POINT = 200;

	public static void Register(GameServer server)
	{
		server.Add<RequestData_MypageInit>(HttpRequestDefine.MYPAGE_INIT, true, MypageInit);
		server.Add<RequestData_MypageReceivePresent>(HttpRequestDefine.MYPAGE_RECEIVE_PRESENT, true, ReceivePresent);
		server.Add<RequestData_FrontMenuInit>(HttpRequestDefine.FRONTMENU_INIT, true, FrontMenuInit);
		server.Add<RequestData_AppMenuChangeUserName>(HttpRequestDefine.MENU_CHANGE_USER_NAME, true, ChangeUserName);
		server.Add<RequestData_AppMenuSupportInit>(HttpRequestDefine.MENU_SUPPORT_INIT, true, SupportInit);
		server.Add<RequestData_AppMenuTransferInit>(HttpRequestDefine.MENU_TRANSFER_INIT, true, TransferInit);
		server.Add<RequestData_OptionGetOption>(HttpRequestDefine.OPTION_GET_OPTION, true, GetOption);
		server.Add<RequestData_OptionSetOption>(HttpRequestDefine.OPTION_SET_OPTION, true, SetOption);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// マイページ: the player, presents, the selected platoon's tanks and leader crew, and on the
	/// first visit of a day the login stamp (its reward goes to the present box).
	/// </summary>
	private static ResponseData_Base MypageInit(ServerCall call, RequestData_MypageInit request)
	{
		ServerAccount account = call.Account;
		ResponseData_MypageInit response = new ResponseData_MypageInit();
		response.loginBonusData = Stamp(call.State, account);
		response.pvsResultData = call.State.PvsEvent.Settle(call.State, account);
		response.userData = account.ToUserParam(call.State.Now);
		response.presentData = account.Presents.ToArray();

		List<PanzerData_Mypage> tanks = new List<PanzerData_Mypage>();
		List<CharaData_Mypage> characters = new List<CharaData_Mypage>();
		foreach (ServerAccount.Team team in account.SelectedPlatoon.teams)
		{
			ServerAccount.Tank tank = account.FindTank(team.tank_id);
			if (tank != null)
			{
				ServerCatalogue.TankMaster master = ServerCatalogue.FindTank(tank.item_id);
				PanzerData_Mypage panzer = new PanzerData_Mypage();
				panzer.tank_id = tank.tank_id;
				panzer.item_id = master.item_id;
				panzer.name_model = master.name;
				panzer.short_name_model = master.short_name;
				panzer.resource = master.resource;
				tanks.Add(panzer);
			}
			for (int i = 0; team.is_leader && i < team.card_ids.Length; i++)
			{
				ServerAccount.Card card = account.FindCard(team.card_ids[i]);
				if (card != null)
				{
					ServerCatalogue.CharaMaster master = ServerCatalogue.FindChara(card.item_id);
					CharaData_Mypage chara = new CharaData_Mypage();
					chara.item_id = master.item_id;
					chara.name = master.name;
					chara.resource = master.resource;
					chara.resource_type = "normal";
					chara.position_no = i + 1;
					chara.voice_resource = string.Empty;
					characters.Add(chara);
				}
			}
		}
		response.tanks = tanks.ToArray();
		response.characters = characters.ToArray();

		FillMenuFlags(account, out response.limited_quest_enable, out response.quest_new_enable, out response.menuNewEnable, out response.competition_enable);
		response.gacha_badge_data = GachaBadge(account);
		response.formation_badge_data = FormationBadge(account);

		BannerData gacha = new BannerData();
		gacha.id = 1;
		gacha.resource = "banner_gacha";
		gacha.scene_name = SceneName.Gacha;
		gacha.param = string.Empty;
		BannerData quest = new BannerData();
		quest.id = 2;
		quest.resource = "banner_quest";
		quest.scene_name = SceneName.Quest;
		quest.param = string.Empty;
		response.bannerData = new BannerData[] { gacha, quest };

		response.tutorial_state = account.Tutorials.ToArray();
		return response;
	}

	/// <summary>
	/// The stamp card on the first visit of a (UTC) day, else null.
	/// </summary>
	private static LoginBonusData Stamp(ServerState state, ServerAccount account)
	{
		if (account.LastStampDay.Date == state.Now.Date)
		{
			return null;
		}
		account.LastStampDay = state.Now;
		account.LoginDays = account.LoginDays % STAMP_DAYS + 1;

		LoginBonusData bonus = new LoginBonusData();
		bonus.login_stamp_group_id = 1;
		bonus.login_stamp_num_max = STAMP_DAYS;
		bonus.data_id = 1;
		bonus.login_stamp_num = account.LoginDays;
		bonus.login_stamp_list = new LoginStampData[STAMP_DAYS];
		for (int day = 1; day <= STAMP_DAYS; day++)
		{
			// 7日目はガチャ券、偶数日はストーン、奇数日は軍資金
			ItemData item = (day == STAMP_DAYS) ? ServerCatalogue.Item(ServerCatalogue.ITEM_GACHA_TICKET, 1)
				: (day % 2 == 0) ? ServerCatalogue.Item(ServerCatalogue.ITEM_FREE_STONE, 1)
				: ServerCatalogue.Item(ServerCatalogue.ITEM_GAME_MONEY, 500 * day);
			LoginRewardData reward = new LoginRewardData();
			ServerCatalogue.CopyItem(item, reward);
			reward.subject = "ログインボーナス " + day + "日目";
			reward.body = "ログインボーナスです。";
			reward.valid_days = 30;

			LoginStampData stamp = new LoginStampData();
			stamp.day_count = day;
			stamp.resource = "stamp_" + day;
			stamp.login_reward_id = day;
			stamp.reward = new LoginRewardData[] { reward };
			bonus.login_stamp_list[day - 1] = stamp;

			if (day == account.LoginDays)
			{
				state.AddPresent(account, "運営", reward.subject, reward.body, item);
			}
		}
		return bonus;
	}

	/// <summary>
	/// The front menu's flags: limited quests held, a stage not yet cleared, the mode menu
	/// and PvP.
	/// </summary>
	private static void FillMenuFlags(ServerAccount account, out bool limitedQuest, out bool questNew, out bool menuNew, out bool competition)
	{
		limitedQuest = QuestRoutes.LimitedOpen();
		questNew = account.ClearedStages.Count < ServerCatalogue.Stages.Length;
		menuNew = false;
		competition = true;
	}

	/// <summary>
	/// Plays to be had without stones: gacha tickets and friend points.
	/// </summary>
	public static FooterGachaBadgeData GachaBadge(ServerAccount account)
	{
		FooterGachaBadgeData badge = new FooterGachaBadgeData();
		badge.play_count = account.Count(ServerCatalogue.ITEM_GACHA_TICKET) + account.FriendPoint / FRIEND_GACHA_POINT;
		return badge;
	}

	/// <summary>
	/// Damaged tanks (repairs are not kept here).
	/// </summary>
	public static FooterFormationBadgeData FormationBadge(ServerAccount account)
	{
		FooterFormationBadgeData badge = new FooterFormationBadgeData();
		badge.is_damage = account.Tanks.Exists(t => t.hp_current < ServerCatalogue.FindTank(t.item_id).hp);
		return badge;
	}

	/// <summary>
	/// 一括受取: each listed present still in the box and not expired gives its attachments and leaves the box.
	/// </summary>
	private static ResponseData_Base ReceivePresent(ServerCall call, RequestData_MypageReceivePresent request)
	{
		if (request.mail_id_list == null || request.mail_id_list.Length == 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_MAIL_INVALID_PARAM);
		}
		ServerAccount account = call.Account;
		int now = ServerState.UnixTime(call.State.Now);
		List<PresentBoxData> received = new List<PresentBoxData>();
		foreach (int mailId in request.mail_id_list)
		{
			PresentBoxData mail = account.Presents.Find(m => m.mail_id == mailId);
			if (mail == null || mail.valid_to < now)
			{
				continue;
			}
			foreach (PresentAttachmentData attachment in mail.attachment)
			{
				account.Give(attachment.item_id, attachment.num);
			}
			account.Presents.Remove(mail);
			received.Add(mail);
		}
		if (received.Count == 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_MAIL_NOTFOUND);
		}
		ResponseData_MypageReceivePresent response = new ResponseData_MypageReceivePresent();
		response.mail_list_success = received.ToArray();
		response.mail_list = account.Presents.ToArray();
		response.mail_num = account.Presents.Count;
		return response;
	}

	private static ResponseData_Base FrontMenuInit(ServerCall call, RequestData_FrontMenuInit request)
	{
		ResponseData_FrontMenuInit response = new ResponseData_FrontMenuInit();
		response.userData = call.Account.ToUserParam(call.State.Now);
		FillMenuFlags(call.Account, out response.limited_quest_enable, out response.quest_new_enable, out response.menuNewEnable, out response.competition_enable);
		response.gacha_badge_data = GachaBadge(call.Account);
		response.formation_badge_data = FormationBadge(call.Account);
		return response;
	}

	private static ResponseData_Base ChangeUserName(ServerCall call, RequestData_AppMenuChangeUserName request)
	{
		int nameError = LoginRoutes.CheckName(request.user_name);
		if (nameError != 0)
		{
			return ServerCall.Fail(nameError);
		}
		call.Account.Name = request.user_name;
		ResponseData_AppMenuChangeUserName response = new ResponseData_AppMenuChangeUserName();
		response.user_name = call.Account.Name;
		return response;
	}

	private static ResponseData_Base SupportInit(ServerCall call, RequestData_AppMenuSupportInit request)
	{
		ResponseData_AppMenuSupportInit response = new ResponseData_AppMenuSupportInit();
		response.friend_code = call.Account.FriendCode;
		return response;
	}

	private static ResponseData_Base TransferInit(ServerCall call, RequestData_AppMenuTransferInit request)
	{
		ResponseData_AppMenuTransferInit response = new ResponseData_AppMenuTransferInit();
		response.transfer_code = call.State.IssueTransferCode(call.Account);
		return response;
	}

	private static ResponseData_Base GetOption(ServerCall call, RequestData_OptionGetOption request)
	{
		ResponseData_OptionGetOption response = new ResponseData_OptionGetOption();
		response.pn_suspend = call.Account.PushSuspend;
		return response;
	}

	private static ResponseData_Base SetOption(ServerCall call, RequestData_OptionSetOption request)
	{
		call.Account.PushSuspend = request.pn_suspend;
		return new ResponseData_OptionSetOption();
	}
}
