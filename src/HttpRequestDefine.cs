/*
 * Holds one shared HttpRequest object per server endpoint, each built from a relative path and two
 * boolean flags, so callers refer to a named field instead of writing path strings. The fields are
 * static readonly, so each object is made once, when the type is first initialized, and every
 * reader gets that same reference. Entries are grouped by the first path segment, such as login,
 * battle, pvp, formation, friend or shop. The flags' meaning is set inside HttpRequest; here they
 * follow visible patterns, and the polling endpoints all pass false, false.
 */
using DrariLia;

/// <summary>
/// Declares no instance members, so everything here is reached through the static fields.
/// </summary>
public class HttpRequestDefine
{
	/// <summary>
	/// Every path here is relative, with no leading slash and with a trailing slash; a new entry
	/// should keep that form to match the others. The field name does not reach the constructor, so
	/// only the string picks the endpoint, and renaming a field leaves the request path unchanged.
	/// </summary>
	static public readonly HttpRequest LOGIN_STARTUP = new HttpRequest("login/Startup/", true, true);
	static public readonly HttpRequest LOGIN_AUTH = new HttpRequest("login/Auth/", true, true);
	static public readonly HttpRequest LOGIN_REGISTER_DEVICE = new HttpRequest("login/RegisterDevice/", true, true);
	static public readonly HttpRequest LOGIN_SHOP_PRODUCT = new HttpRequest("login/ShopProductList/", true, true);
	static public readonly HttpRequest TITLE_GET_TRANSFER = new HttpRequest("title/GetTransferCode/", true, true);
	/// <summary>
	/// The field name is in the TITLE group, but the path is under login/, next to the other login
	/// endpoints rather than title/.
	/// </summary>
	static public readonly HttpRequest TITLE_TRANSFER = new HttpRequest("login/Transfer/", true, true);
	static public readonly HttpRequest TITLE_CHECK_MAINTENANCE = new HttpRequest("title/CheckMaintenance/", true, true);
	static public readonly HttpRequest MYPAGE_INIT = new HttpRequest("mypage/Init/", true, true);
	static public readonly HttpRequest MYPAGE_GET_PRESENT_LIST = new HttpRequest("mypage/GetPresentList/", true, true);
	static public readonly HttpRequest MYPAGE_RECEIVE_PRESENT = new HttpRequest("mypage/ReceivePresent/", true, true);
	static public readonly HttpRequest BATTLE_INIT = new HttpRequest("battle/Init/", true, true);
	static public readonly HttpRequest BATTLE_READY = new HttpRequest("battle/Ready/", true, true);
	/// <summary>
	/// This and the other polling entries (CommandPolling, WaitFinishTurnPolling,
	/// WaitRoomEntryPolling, WaitRoomReadyPolling) all pass false, false, while most other entries
	/// pass true, true.
	/// </summary>
	static public readonly HttpRequest BATTLE_WAIT_READY_POLLING = new HttpRequest("battle/WaitReadyPolling/", false, false);
	/// <summary>
	/// SendCommand, CompleteTurn and GACHA_PLAY are the entries that pass true, false: the first
	/// flag is set and the second is cleared.
	/// </summary>
	static public readonly HttpRequest BATTLE_SEND_COMMAND = new HttpRequest("battle/SendCommand/", true, false);
	static public readonly HttpRequest BATTLE_COMMAND_POLLING = new HttpRequest("battle/CommandPolling/", false, false);
	static public readonly HttpRequest BATTLE_COMPLETE_TURN = new HttpRequest("battle/CompleteTurn/", true, false);
	static public readonly HttpRequest BATTLE_WAIT_FINISH_TURN_POLLING = new HttpRequest("battle/WaitFinishTurnPolling/", false, false);
	/// <summary>
	/// Result is the only entry that passes false, true, the reverse of SendCommand's pair; if you
	/// copy a neighbouring line as a template, check both flags.
	/// </summary>
	static public readonly HttpRequest BATTLE_RESULT = new HttpRequest("battle/Result/", false, true);
	static public readonly HttpRequest BATTLE_CONTINUE = new HttpRequest("battle/Continue/", true, true);
	static public readonly HttpRequest BATTLE_RESUME = new HttpRequest("battle/Resume/", true, true);
	static public readonly HttpRequest PVP_INIT = new HttpRequest("pvp/Init/", true, true);
	static public readonly HttpRequest PVP_CREATE_ROOM = new HttpRequest("pvp/CreateRoom/", true, true);
	static public readonly HttpRequest PVP_ENTRY_ROOM = new HttpRequest("pvp/EntryRoom/", true, true);
	static public readonly HttpRequest PVP_CANCEL_ROOM_ENTRY = new HttpRequest("pvp/CancelRoomEntry/", true, true);
	static public readonly HttpRequest PVP_WAIT_ROOM_ENTRY_POLLING = new HttpRequest("pvp/WaitRoomEntryPolling/", false, false);
	static public readonly HttpRequest PVP_READY_ROOM = new HttpRequest("pvp/ReadyRoom/", true, true);
	static public readonly HttpRequest PVP_WAIT_ROOM_READY_POLLING = new HttpRequest("pvp/WaitRoomReadyPolling/", false, false);
	static public readonly HttpRequest PVP_GET_ROOM_LIST = new HttpRequest("pvp/GetRoomList/", true, true);
	static public readonly HttpRequest PVP_GET_PASSWORD_ROOM_LIST = new HttpRequest("pvp/GetPasswordRoomList/", true, true);
	static public readonly HttpRequest PVP_GET_HISTORY = new HttpRequest("pvp/GetHistory/", true, true);
	/// <summary>
	/// The PVP_EVENT fields use the pvs/ prefix, not pvp/, so they go to a different server group
	/// than the PVP_ fields above, even though the names share a prefix.
	/// </summary>
	static public readonly HttpRequest PVP_EVENT_INIT = new HttpRequest("pvs/Init/", true, true);
	static public readonly HttpRequest PVP_EVENT_CREATE_ROOM = new HttpRequest("pvs/CreateRoom/", true, true);
	static public readonly HttpRequest PVP_EVENT_GET_RANKING = new HttpRequest("pvs/GetRankingList/", true, true);
	/// <summary>
	/// The only entry under pvd/; it has a room-creation path like pvp/, pvs/, quest/ and
	/// tutorial/, each in its own group.
	/// </summary>
	static public readonly HttpRequest PVD_CREATE_ROOM = new HttpRequest("pvd/CreateRoom/", true, true);
	static public readonly HttpRequest QUEST_INIT = new HttpRequest("quest/Init/", true, true);
	static public readonly HttpRequest QUEST_CREATE_ROOM = new HttpRequest("quest/CreateRoom/", true, true);
	static public readonly HttpRequest QUEST_RECOVER_STAMINA = new HttpRequest("quest/RecoverStamina/", true, true);
	/// <summary>
	/// The path string must match the server's spelling exactly; keep it as written even where it
	/// differs from ordinary words, or the request will target another path.
	/// </summary>
	static public readonly HttpRequest QUEST_GET_CAMPANION_LIST = new HttpRequest("quest/GetCampanionList/", true, true);
	static public readonly HttpRequest RESULT_INIT = new HttpRequest("result/Init/", true, true);
	static public readonly HttpRequest RESULT_SEND_REQUEST = new HttpRequest("result/SendRequest/", true, true);
	static public readonly HttpRequest FORMATION_INIT = new HttpRequest("formation/Init/", true, true);
	static public readonly HttpRequest FORMATION_UPDATE = new HttpRequest("formation/Update/", true, true);
	static public readonly HttpRequest FORMATION_SELL_CHARA = new HttpRequest("formation/SellChara/", true, true);
	static public readonly HttpRequest FORMATION_SELL_PANZER = new HttpRequest("formation/SellPanzer/", true, true);
	static public readonly HttpRequest FORMATION_SELL_PARTS = new HttpRequest("formation/SellParts/", true, true);
	static public readonly HttpRequest FORMATION_EQUIP_PARTS = new HttpRequest("formation/EquipParts/", true, true);
	static public readonly HttpRequest FORMATION_REMOVE_PARTS = new HttpRequest("formation/RemoveParts/", true, true);
	static public readonly HttpRequest FORMATION_REMOVE_PARTS_ALL = new HttpRequest("formation/RemovePartsAll/", true, true);
	static public readonly HttpRequest FORMATION_BUY_GARAGE = new HttpRequest("formation/BuyGarage/", true, true);
	static public readonly HttpRequest FORMATION_REPAIR_START = new HttpRequest("formation/RepairStart/", true, true);
	static public readonly HttpRequest FORMATION_REPAIR_COMPLETE = new HttpRequest("formation/RepairComplete/", true, true);
	static public readonly HttpRequest FORMATION_REPAIR_QUICK = new HttpRequest("formation/RepairQuick/", true, true);
	static public readonly HttpRequest FORMATION_GET_FRAME_SHOP = new HttpRequest("formation/GetFrameShop/", true, true);
	static public readonly HttpRequest FORMATION_BUY_FRAME = new HttpRequest("formation/BuyFrame/", true, true);
	static public readonly HttpRequest FORMATION_SKILLUP_PREVIEW = new HttpRequest("formation/SkillUpPreview/", true, true);
	static public readonly HttpRequest FORMATION_SKILLUP = new HttpRequest("formation/SkillUp/", true, true);
	/// <summary>
	/// The field name says level table, but the path sent is formation/SkillGrowth/.
	/// </summary>
	static public readonly HttpRequest FORMATION_SKILLUP_GET_LEVEL_TABLE = new HttpRequest("formation/SkillGrowth/", true, true);
	static public readonly HttpRequest FORMATION_AWAKE = new HttpRequest("formation/Awake/", true, true);
	static public readonly HttpRequest FORMATION_PROTECT_CHARA = new HttpRequest("formation/ProtectChara/", true, true);
	static public readonly HttpRequest FORMATION_PROTECT_PANZER = new HttpRequest("formation/ProtectPanzer/", true, true);
	static public readonly HttpRequest FORMATION_PROTECT_PARTS = new HttpRequest("formation/ProtectParts/", true, true);
	static public readonly HttpRequest FORMATION_GET_ALBUM_CHARA_LIST = new HttpRequest("formation/GetAlbumCharaList/", true, true);
	static public readonly HttpRequest FORMATION_GET_ALBUM_CHARA = new HttpRequest("formation/GetAlbumChara/", true, true);
	static public readonly HttpRequest FRIEND_INIT = new HttpRequest("friend/Init/", true, true);
	static public readonly HttpRequest FRIEND_LIST = new HttpRequest("friend/List/", true, true);
	static public readonly HttpRequest FRIEND_SEARCH = new HttpRequest("friend/Search/", true, true);
	static public readonly HttpRequest FRIEND_REMOVE = new HttpRequest("friend/Remove/", true, true);
	static public readonly HttpRequest FRIEND_USER_PROFILE = new HttpRequest("friend/UserProfile/", true, true);
	static public readonly HttpRequest FRIEND_GET_REQUEST = new HttpRequest("friend/GetRequest/", true, true);
	static public readonly HttpRequest FRIEND_SEND_REQUEST = new HttpRequest("friend/SendRequest/", true, true);
	static public readonly HttpRequest FRIEND_ACCEPT_REQUEST = new HttpRequest("friend/AcceptRequest/", true, true);
	static public readonly HttpRequest FRIEND_DENY_REQUEST = new HttpRequest("friend/DenyRequest/", true, true);
	static public readonly HttpRequest GACHA_INIT = new HttpRequest("gacha/Init/", true, true);
	static public readonly HttpRequest GACHA_PLAY = new HttpRequest("gacha/Play/", true, false);
	static public readonly HttpRequest SHOP_INIT = new HttpRequest("shop/Init/", true, true);
	static public readonly HttpRequest SHOP_LIST = new HttpRequest("shop/List/", true, true);
	static public readonly HttpRequest SHOP_BUY_STONE_WAIT = new HttpRequest("shop/BuyStoneWait/", true, true);
	static public readonly HttpRequest SHOP_USER_RECOVER_STAMINA = new HttpRequest("shop/UserRecoverStamina/", true, true);
	/// <summary>
	/// The field says CHARA, but the path uses ExtendCardInventory; likewise the PARTS field below
	/// sends ExtendTankPartsInventory.
	/// </summary>
	static public readonly HttpRequest SHOP_EXTEND_CHARA_INVENTORY = new HttpRequest("shop/ExtendCardInventory/", true, true);
	static public readonly HttpRequest SHOP_EXTEND_TANK_INVENTORY = new HttpRequest("shop/ExtendTankInventory/", true, true);
	static public readonly HttpRequest SHOP_EXTEND_PARTS_INVENTORY = new HttpRequest("shop/ExtendTankPartsInventory/", true, true);
	static public readonly HttpRequest SHOP_EXTEND_TANK_REPAIR_SLOT = new HttpRequest("shop/ExtendTankRepairSlot/", true, true);
	/// <summary>
	/// SHOP_BUY_STONE leaves the shop/ group and sends payment/VerifyReceipt, while
	/// SHOP_BUY_STONE_WAIT above stays under shop/.
	/// </summary>
	static public readonly HttpRequest SHOP_BUY_STONE = new HttpRequest("payment/VerifyReceipt/", true, true);
	static public readonly HttpRequest MENU_CHANGE_USER_NAME = new HttpRequest("menu/ChangeUserName/", true, true);
	static public readonly HttpRequest MENU_SUPPORT_INIT = new HttpRequest("menu/SupportInit/", true, true);
	static public readonly HttpRequest MENU_TRANSFER_INIT = new HttpRequest("menu/TransferInit/", true, true);
	static public readonly HttpRequest FRONTMENU_INIT = new HttpRequest("frontmenu/Init/", true, true);
	/// <summary>
	/// These three entries differ only in their platform suffix and use the same flags, so nothing
	/// in this class picks one for the running platform.
	/// </summary>
	static public readonly HttpRequest FILELIST_WEB = new HttpRequest("filelist/FilelistWeb/", true, true);
	static public readonly HttpRequest FILELIST_ANDROID = new HttpRequest("filelist/FilelistAndroid/", true, true);
	static public readonly HttpRequest FILELIST_IPHONE = new HttpRequest("filelist/FilelistiPhone/", true, true);
	/// <summary>
	/// The tutorial and option entries pass false, false like the polling endpoints, even though
	/// their paths are ordinary actions and not polling.
	/// </summary>
	static public readonly HttpRequest TUTORIAL_UPDATE_STEP = new HttpRequest("tutorial/UpdateStep/", false, false);
	static public readonly HttpRequest TUTORIAL_CREATE_ROOM = new HttpRequest("tutorial/CreateRoom/", false, false);
	static public readonly HttpRequest OPTION_GET_OPTION = new HttpRequest("option/GetOption/", false, false);
	static public readonly HttpRequest OPTION_SET_OPTION = new HttpRequest("option/SetOption/", false, false);
	/// <summary>
	/// Each field builds its own HttpRequest, so two fields given the same path would still hold
	/// two separate objects, and a reference comparison between them would be false.
	/// </summary>
	static public readonly HttpRequest COMMON_PLATOON_SELECT = new HttpRequest("common/PlatoonSelect/", true, true);
}
