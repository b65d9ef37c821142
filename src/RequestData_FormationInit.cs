/*
 * Request and response packet pairs for the formation screen. The empty init request returns the
 * formation setting, platoons, owned characters, tanks, parts, garages, album entries and storage
 * caps. The other pairs sell items, equip or remove parts, buy garage slots, repair tanks, use the
 * frame shop, grow skills, awaken characters, set protect flags and query the album. Each class is
 * marked Serializable so its public fields travel by name. Many responses carry the same ID fields
 * as their request, next to the values the server adds.
 */
using System;
using LantaTec;

// フォーメーション初期化要求
[Serializable]
public class RequestData_FormationInit : RequestData_Base {
} // RequestData_FormationInit

// フォーメーション初期化応答
[Serializable]
public class ResponseData_FormationInit : ResponseData_Base {
	public FormationServerSetting	setting;				// セッティング情報
	/// <summary>
	/// Starts as null, so an instance built in code without filling it holds null rather than an
	/// empty array; the same holds for the other list fields set to null here.
	/// </summary>
	public PlatoonServerData[] 		platoonList = null;		// 編成データリスト
	public PanzerData[]		 		panzerList = null;		// パンツァーデータリスト
	public PanzerPartsData[] 		partsList = null;		// パーツデータリスト
	/// <summary>
	/// To get a factor, divide by 10000: the default 10000 is 1.0, and 12500 would be 1.25.
	/// </summary>
	public int	skill_exp_same_chara_ratio = 10000;				// スキルの経験値レート(10000分率)
	public CharaData[]		charaList 		= null;			// キャラクターデータリスト
	public GarageData[]		garageList 		= null;			// ガレージデータリスト
	public AlbumCharaData[]	albumList		= null;			// アルバムデータリスト (未所持もあり)
	/// <summary>
	/// Defaults to 0, as do the two caps below, so a zero here can mean the value was never set.
	/// </summary>
	public int				card_num_max = 0;				// キャラカード最大数
	public int				tank_num_max = 0;				// 戦車最大数
	public int				parts_num_max = 0;				// 戦車パーツ最大数
	public SceneVoiceData	voice			= null;			// ボイスデータ
	public AlbumSortParam[] sort_index;						// アルバムソートパラメータ
} // ResponseData_FormationInit

// 編成
[Serializable]
public class RequestData_FormationUpdate : RequestData_Base {
	/// <summary>
	/// Platoon number stored when sending the formation to a sortie.
	/// </summary>
	public int 					select_platoon_no = 0;		// 出撃へのリクエスト時、編成番号の保存
	public int 					friend_platoon_no = 0;		// フレンドから選択した時、フレンド編成番号の保存
	/// <summary>
	/// The full list of platoons being saved, one entry per platoon.
	/// </summary>
	public PlatoonServerData[] 	platoon;					// 編成情報リスト
	public int					tutorial_type;				// チュートリアルタイプ
} // RequestData_FormationUpdate

[Serializable]
public class ResponseData_FormationUpdate : ResponseData_Base {} // ResponseData_FormationUpdate

// キャラ売却要求
[Serializable]
public class RequestData_FormationSellChara : RequestData_Base {
	/// <summary>
	/// One request can sell several cards at once.
	/// </summary>
	public int[]	cardIDArray;			// 売却カードIDリスト
} // RequestData_FormationSellChara

// キャラ売却応答
[Serializable]
public class ResponseData_FormationSellChara : ResponseData_Base {
	public int[]	cardIDArray;			// 売却カードIDリスト
	/// <summary>
	/// A total price for every card in the array, not a price per card.
	/// </summary>
	public int		sell_price = 0;			// 売却金額
	/// <summary>
	/// A balance, not a delta: with 1000 before and sell_price 300, this would read 1300, so store
	/// it rather than add it.
	/// </summary>
	public int		game_money = 0;			// 売却後の所持金
} // ResponseData_FormationSellChara

// スキル経験値付与要求
[Serializable]
public class RequestData_FormationSkillGrowth : RequestData_Base {
	/// <summary>
	/// Only the item ID is sent; the skill gains come back in the response.
	/// </summary>
	public int item_id;
} // RequestData_FormationSkillGrowth

// スキル経験値付与応答
[Serializable]
public class ResponseData_FormationSkillGrowth : ResponseData_Base {
	/// <summary>
	/// Growth entries returned after the item is applied.
	/// </summary>
	public ExpTableData[]	skill_growth;
} // ResponseData_FormationSkillGrowth

// 戦車売却要求
[Serializable]
public class RequestData_FormationSellPanzer : RequestData_Base {
	public int[]	tankIDArray;			// 売却戦車IDリスト
} // RequestData_FormationSellPanzer

// 戦車売却応答
[Serializable]
public class ResponseData_FormationSellPanzer : ResponseData_Base {
	public int[]	tankIDArray;			// 売却戦車IDリスト

	/// <summary>
	/// A total price for every tank in the array.
	/// </summary>
	public int		sell_price = 0;			// 売却金額
	/// <summary>
	/// The balance after the sale, in the same way as the card sale reply.
	/// </summary>
	public int		game_money = 0;			// 売却後の所持金
} // ResponseData_FormationSellPanzer

// パーツ売却要求
[Serializable]
public class RequestData_FormationSellParts : RequestData_Base {
	public int[]	partsIDArray;			// 売却パーツIDリスト
} // RequestData_FormationSellParts

// パーツ売却応答
[Serializable]
public class ResponseData_FormationSellParts : ResponseData_Base {
	public int[]	partsIDArray;			// 売却パーツIDリスト
	/// <summary>
	/// A total price for every part in the array.
	/// </summary>
	public int		sell_price = 0;			// 売却金額
	public int		game_money = 0;			// 売却後の所持金
} // ResponseData_FormationSellParts

// パーツ装着要求
[Serializable]
public class RequestData_FormationEquipParts : RequestData_Base {
	public int	tank_id;				// 戦車ユニークID
	/// <summary>
	/// Several parts can be fitted to the single tank named by tank_id in one call.
	/// </summary>
	public int[]	partsIDArray = null;	// 装着パーツ情報リスト
} // RequestData_FormationEquipParts

// パーツ装着応答
[Serializable]
public class ResponseData_FormationEquipParts : ResponseData_Base {
	public int		tank_id;				// 戦車ユニークID
	public int[]	partsIDArray = null;	// 装着パーツ情報リスト
} // ResponseData_FormationEquipParts

// パーツ脱着要求
[Serializable]
public class RequestData_FormationRemoveParts : RequestData_Base {
	/// <summary>
	/// Same shape as the equip request: one tank and the part IDs to take off it.
	/// </summary>
	public int		tank_id;
	public int[]	partsIDArray = null;
} // RequestData_FormationRemoveParts

// パーツ脱着応答
[Serializable]
public class ResponseData_FormationRemoveParts : ResponseData_Base {
	public int		tank_id;
	public int[]	partsIDArray = null;
} // ResponseData_FormationRemoveParts

// パーツ一括取り外し要求
[Serializable]
public class RequestData_FormationRemovePartsAll : RequestData_Base {
	/// <summary>
	/// No part list is sent, because every part on this tank is removed.
	/// </summary>
	public int	tank_id;		// 対象戦車ID
} // RequestData_FormationRemovePartsAll

// パーツ一括取り外し応答
[Serializable]
public class ResponseData_FormationRemovePartsAll : ResponseData_Base {
	public int	tank_id;		// 対象戦車ID
} // ResponseData_FormationRemovePartsAll

// ガレージ鍵購入要求
[Serializable]
public class RequestData_FormationBuyGarage : RequestData_Base {
} // RequestData_FormationBuyGarage

// ガレージ鍵購入応答
[Serializable]
public class ResponseData_FormationBuyGarage : ResponseData_Base {
	/// <summary>
	/// The garage slot opened by the purchase, and its price below; the request itself sends
	/// nothing.
	/// </summary>
	public int	slot_no;
	public int	price;
} // ResponseData_FormationBuyGarage

// 修理開始要求
[Serializable]
public class RequestData_FormationRepairStart : RequestData_Base {
	/// <summary>
	/// The garage slot in which the tank's repair runs.
	/// </summary>
	public int		slot_no;
	public int		tank_id;
} // RequestData_FormationRepairStart

// 修理開始応答
[Serializable]
public class ResponseData_FormationRepairStart : ResponseData_Base {
	public int		slot_no;
	public int		tank_id;
	/// <summary>
	/// The completion time comes in two forms: a date string and a count of seconds.
	/// </summary>
	public string	complete_date;
	public int		complete_sec;
} // ResponseData_FormationRepairStart

// 修理完了要求
[Serializable]
public class RequestData_FormationRepairComplete : RequestData_Base {
	public int		slot_no;
	/// <summary>
	/// Tells whether an item is used to finish the repair in this slot.
	/// </summary>
	public bool		use_item;
} // RequestData_FormationRepairComplete

// 修理完了応答
[Serializable]
public class ResponseData_FormationRepairComplete : ResponseData_Base {
	public int		slot_no;
	public bool		use_item;
} // ResponseData_FormationRepairComplete

// 修理クイック要求
[Serializable]
public class RequestData_FormationRepairQuick : RequestData_Base {
	/// <summary>
	/// Only the tank ID is sent, with no garage slot, unlike the start and complete requests.
	/// </summary>
	public int		tank_id;
} // RequestData_FormationRepairQuick

// 修理クイック応答
[Serializable]
public class ResponseData_FormationRepairQuick : ResponseData_Base {
	public int		tank_id;
} // ResponseData_FormationRepairQuick

// フレームショップ一括取得要求
[Serializable]
public class RequestData_FormationGetFrameShop : RequestData_Base {} // RequestData_FormationGetFrameShop

// フレームショップ一括取得応答
[Serializable]
public class ResponseData_FormationGetFrameShop: ResponseData_Base {
	public FrameShopGoodsData[] goodsList;
} // ResponseData_FormationGetFrameShop

// フレーム購入要求
[Serializable]
public class RequestData_FormationBuyFrame : RequestData_Base {
	/// <summary>
	/// The shop entry to buy, from the goods list of the frame shop reply.
	/// </summary>
	public int	tank_shop_id;
} // RequestData_FormationBuyFrame

// フレーム購入応答
[Serializable]
public class ResponseData_FormationBuyFrame : ResponseData_Base {
	/// <summary>
	/// Data for the tank that the purchase adds.
	/// </summary>
	public PanzerData panzer;
} // ResponseData_FormationBuyFrame

// スキル成長 結果プレビュー要求
[Serializable]
public class RequestData_FormationSkillUpPreview : RequestData_Base {
	/// <summary>
	/// The skill ID and an amount of experience to preview, before any growth is applied.
	/// </summary>
	public int	skill_id;
	public int	skill_exp;
} // RequestData_FormationSkillUpPreview

// スキル成長 結果プレビュー応答
[Serializable]
public class ResponseData_FormationSkillUpPreview : ResponseData_Base {
	/// <summary>
	/// Null until it is filled.
	/// </summary>
	public LantaTec.LevelData 	result		= null;
	public int					skill_exp	= 0;
	public string				description;
} // ResponseData_FormationSkillUpPreview

// スキル成長要求
[Serializable]
public class RequestData_FormationSkillUp : RequestData_Base {
	/// <summary>
	/// One card receives the growth and the cards in dstCardIDArray serve as its material.
	/// </summary>
	public int		srcCardID;
	public int[]	dstCardIDArray;
} // RequestData_FormationSkillUp

// スキル成長応答
[Serializable]
public class ResponseData_FormationSkillUp : ResponseData_Base {
	public int				srcCardID;
	public int[]			dstCardIDArray;
	/// <summary>
	/// The skill level and experience after growth, with the level data and text below.
	/// </summary>
	public int 				skill_level;
	public int 				skill_exp;
	public LantaTec.LevelData level_data;
	public string			description;
	public SceneVoiceData	voice;
} // ResponseData_FormationSkillUp

// キャラクター覚醒要求
[Serializable]
public class RequestData_FormationAwake : RequestData_Base {
	/// <summary>
	/// The card to awaken and a single material card; the awakening pair has no arrays.
	/// </summary>
	public int	srcCardID;			// 被覚醒キャラクターカードID
	public int	dstCardID;			// 覚醒素材キャラカードID
} // RequestData_FormationAwake

[Serializable]
public class ResponseData_FormationAwake : ResponseData_Base {
	public int				srcCardID;		// 被覚醒キャラクターカードID
	public int				dstCardID;		// 覚醒素材キャラカードID
	public CharaData		resultChara;	// 覚醒結果のキャラクターのデータ
	/// <summary>
	/// The awakening step reached, 1 or 2.
	/// </summary>
	public int				awaken_step;	// 覚醒段階 1or2
	public int				level_max;		// 覚醒前のレベルの最大値 
	public SceneVoiceData	voice;			// 覚醒時のボイス
} // ResponseData_FormationAwake

// キャラプロテクト要求
[Serializable]
public class RequestData_FormationProtectChara : RequestData_Base {
	public int		card_id;
	public bool		protect;
	/// <summary>
	/// An explicit constructor takes the place of the parameterless one, so this request can only
	/// be built with an ID and a flag.
	/// </summary>
	public RequestData_FormationProtectChara(int id, bool flag)
	{
		card_id = id;
		protect = flag;
	}
} // RequestData_FormationProtectChara

// キャラプロテクト応答
[Serializable]
public class ResponseData_FormationProtectChara : ResponseData_Base {
	/// <summary>
	/// Carries the card ID only; the protect flag is not repeated in the reply.
	/// </summary>
	public int		card_id;
} // ResponseData_FormationProtectChara

// パンツァープロテクト要求
[Serializable]
public class RequestData_FormationProtectPanzer : RequestData_Base {
	public int		tank_id;
	public bool		protect;
	/// <summary>
	/// As with the character request, only this two-argument constructor exists.
	/// </summary>
	public RequestData_FormationProtectPanzer(int id, bool flag)
	{
		tank_id = id;
		protect = flag;
	}
} // RequestData_FormationProtectPanzer

// パンツァープロテクト応答
[Serializable]
public class ResponseData_FormationProtectPanzer : ResponseData_Base {
	/// <summary>
	/// Carries the tank ID only, without the protect flag.
	/// </summary>
	public int		tank_id;
} // ResponseData_FormationProtectPanzer

// パーツプロテクト要求
[Serializable]
public class RequestData_FormationProtectParts : RequestData_Base {
	public int		parts_id;
	public bool		protect;
	/// <summary>
	/// Needs an ID and a flag, because no parameterless constructor exists.
	/// </summary>
	public RequestData_FormationProtectParts(int id, bool flag)
	{
		parts_id = id;
		protect = flag;
	}
} // RequestData_FormationProtectParts

// パーツプロテクト応答
[Serializable]
public class ResponseData_FormationProtectParts : ResponseData_Base {
	/// <summary>
	/// Carries the parts ID only, without the protect flag.
	/// </summary>
	public int		parts_id;
} // ResponseData_FormationProtectParts

// アルバムキャラリスト要求
[Serializable]
public class RequestData_FormationGetAlbumCharaList : RequestData_Base {} // RequestData_FormationGetAlbumCharaList

// アルバムキャラリスト応答
[Serializable]
public class ResponseData_FormationGetAlbumCharaList : ResponseData_Base {
	/// <summary>
	/// Album entries with two counts: chara_num_all for every entry and chara_num for the second
	/// count below.
	/// </summary>
	public AlbumCharaData[]	chara_list;
	public int		chara_num_all;
	public int		chara_num;
} // ResponseData_FormationGetAlbumCharaList

// アルバムキャラ詳細要求
[Serializable]
public class RequestData_FormationGetAlbumChara : RequestData_Base {
	/// <summary>
	/// The detail request names one character.
	/// </summary>
	public int	character_id;
} // RequestData_FormationGetAlbumChara

// アルバムキャラ詳細応答
[Serializable]
public class ResponseData_FormationGetAlbumChara : ResponseData_Base {
	/// <summary>
	/// The detail reply is still an array of album entries, not a single entry.
	/// </summary>
	public AlbumCharaData[]	chara_list;
} // ResponseData_FormationGetAlbumChara
