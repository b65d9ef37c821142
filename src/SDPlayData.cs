/*
 * Save-data container for the player's state: user parameters, formation settings, and lists of
 * parts, panzers, characters and platoons. Every field is initialised, so a newly constructed
 * instance holds no null references.
 */
using System.Collections.Generic;

using LantaTec;

public class SDPlayData : SaveDataBase
{
	public UserParamData		userData = new UserParamData();					// ユーザーデータ
	public FormationServerSetting		setting = new FormationServerSetting();		// セッティングデータ

	public List<PanzerPartsData>	partsList = new List<PanzerPartsData>();	// 戦車パーツリスト
	public List<PanzerData>			panzerList = new List<PanzerData>();		// 戦車リスト
	public List<CharaData>			charaList = new List<CharaData>();			// 生徒リスト
	public List<PlatoonServerData>		platoonList = new List<PlatoonServerData>();	// 小隊リスト
}
