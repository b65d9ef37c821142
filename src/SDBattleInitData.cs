/*
 * Keeps the battle init response and builds two MD5 digests from it, each as lowercase hex.
 * CreateHash1 covers the battle settings and the entry users. CreateHash2 covers every leader and
 * team skill carried by the crews. Both copy the needed data into a private mirror class,
 * serialize it to JSON with LitJson, and hash the UTF-8 text. This means any change to the mirror
 * classes' field names or contents changes the digest.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

using LitJson;
using LantaTec;

public class SDBattleInitData : SaveDataBase
{
	/// <summary>
	/// Mirror of the init fields that feed Hash1. Its field names become the JSON keys that are
	/// hashed.
	/// </summary>
	private class Hash1Data
	{
		public int					battle_id;				// バトルID
		public int					room_type;				// ルームタイプ
		public int					rule_type;				// 戦闘ルールタイプ
		public int					turn_limit;				// ターン制限
		public uint					random_seed;			// ランダムシード値
		public string				resource_map;			// マップリソース
		public string				resource_place;			// 配置リソース
		public BattleConstValueData   	const_values;			// 定数
		public BattleEntryUserData[]		entry_users;			// 参加ユーザー
		public BattleTeamSkillParamData	team_skill_param;		// チームスキルパラメータ
	}
	private class Hash2Data
	{
		public HashSkillData[]	skill_data;				// スキルリスト
	}

	/// <summary>
	/// Copy of SkillData's fields that are included in Hash2.
	/// </summary>
	private class HashSkillData
	{
		public int			skill_id;		// スキルID
		public int			max_level;		// レベル最大
		public int			level;			// レベル
		public int			effect_turn;	// 発動ターン
		public int			effect_rate;	// 発動率
		public int			invoke_interval;// 発動間隔
		public HashSkillParamData[]	param;	// スキルの効果
	}

	/// <summary>
	/// Copy of each skill parameter entry included in Hash2.
	/// </summary>
	private class HashSkillParamData
	{
		public int			target_type;	// 対象のタイプ
		public int			range_type;		// 範囲のタイプ
		public int			param_type;		// パラメータのタイプ
		public int			param1;			// スキルの効果(パラメータ１)
		public int			param2;			// スキルの効果(パラメータ２)
		public int			param3;			// スキルの効果(パラメータ３)
	}

	public ResponseData_BattleInit			initData;
	public string							appVersion = string.Empty;

	// バトル初期化のHash1作る
	public string	CreateHash1()
	{
		// With no init data there is nothing to hash, so this returns null.
		if( initData == null ){ return null; }

		int	userCnt = initData.entry_users.Length;
		BattleEntryUserData[] entry_users = new BattleEntryUserData[ userCnt ];

		for( int i = 0; i < userCnt; ++i )
		{
			// 通常の作りだとリファレンスを書き換えてしまい、おかしくなるので、1層目だけの新しい配列に差し替えたものを用意
			entry_users[ i ] = initData.entry_users[ i ].ShallowCopyForHash();

			int	platoonCnt = entry_users[ i ].platoon_data.Length;
			// The copy's platoon_data is replaced with a fresh array and then filled with
			// per-platoon copies. The crew_data replacement below therefore acts on those copies,
			// not on initData.
			entry_users[ i ].platoon_data = new BattlePanzerData[ platoonCnt ];

			for( int j = 0; j < platoonCnt; ++j )
			{
				entry_users[ i ].platoon_data[ j ] = initData.entry_users[ i ].platoon_data[ j ].ShallowCopyForHash();

				int	crewCnt = entry_users[ i ].platoon_data[ j ].crew_data.Length;
				entry_users[ i ].platoon_data[ j ].crew_data = new BattleCrewData[ crewCnt ];

				for( int k = 0; k < crewCnt; ++k )
				{
					entry_users[ i ].platoon_data[ j ].crew_data[ k ] = initData.entry_users[ i ].platoon_data[ j ].crew_data[ k ].ShallowCopyForHash();
				}
			}
		}

		// Hashを作るためのクラスを作成
		Hash1Data	hashData = new Hash1Data();
		// Scalar fields and the const and team skill objects are taken from initData as they are.
		// Only entry_users is the rebuilt copy.
		hashData.battle_id      = initData.battle_id;
		hashData.room_type      = initData.room_type;
		hashData.rule_type      = initData.rule_type;
		hashData.turn_limit     = initData.turn_limit;
		hashData.random_seed    = initData.random_seed;
		hashData.resource_map   = initData.resource_map;
		hashData.resource_place = initData.resource_place;
		hashData.const_values   = initData.const_values;
		hashData.entry_users    = entry_users;
		hashData.team_skill_param = initData.team_skill_param;

		// For the same init data, the JSON text and so the digest come out the same.
		return CreateHash( JsonMapper.ToJson( hashData ) );
	}

	public string	CreateHash2()
	{
		List<HashSkillData>	skillDataList = new List<HashSkillData>();

		// The first variable of each loop holds the array length, and the second is the index.
		// Walking users, then platoons, then crews, with the leader skill before the team skill,
		// fixes the order of skill_data and so the digest.
		for( int i = initData.entry_users.Length, i1 = 0; i1 < i; i1++ )
		{
			for( int j = initData.entry_users[ i1 ].platoon_data.Length, j1 = 0; j1 < j; j1++ )
			{
				for( int k = initData.entry_users[ i1 ].platoon_data[ j1 ].crew_data.Length, k1 = 0; k1 < k; k1++ )
				{
					BattleCrewData	crewData = initData.entry_users[ i1 ].platoon_data[ j1 ].crew_data[ k1 ];

					// リーダースキルの作成
					if( crewData.leader_skill != null )
					{
						skillDataList.Add( CreateHashSkillData( crewData.leader_skill ) );
					}

					// チームスキルの作成
					if( crewData.team_skill != null )
					{
						skillDataList.Add( CreateHashSkillData( crewData.team_skill ) );
					}
				}
			}
		}

		Hash2Data	hash2Data = new Hash2Data();
		hash2Data.skill_data = skillDataList.ToArray();

		return CreateHash( JsonMapper.ToJson( hash2Data ) );
	}

	private HashSkillData	CreateHashSkillData( SkillData org )
	{
		// A null param array counts as zero entries.
		int	skill_param_cnt = org.param != null ? org.param.Length : 0;
		
		HashSkillData	skillData = new HashSkillData();
		skillData.skill_id        = org.skill_id;
		skillData.max_level       = org.max_level;
		skillData.level           = org.level;
		skillData.effect_turn     = org.effect_turn;
		skillData.effect_rate     = org.effect_rate;
		skillData.invoke_interval = org.invoke_interval;
		// A skill with a null or empty param array keeps param null, so both cases serialize the
		// same way.
		skillData.param = null;

		if( 0 < skill_param_cnt )
		{
			skillData.param = new HashSkillParamData[ skill_param_cnt ];

			for( int i = 0; i < skill_param_cnt; ++i )
			{
				skillData.param[ i ] = new HashSkillParamData();
				skillData.param[ i ].target_type = org.param[ i ].target_type;
				skillData.param[ i ].range_type  = org.param[ i ].range_type;
				skillData.param[ i ].param_type  = org.param[ i ].param_type;
				skillData.param[ i ].param1      = org.param[ i ].param1;
				skillData.param[ i ].param2      = org.param[ i ].param2;
				skillData.param[ i ].param3      = org.param[ i ].param3;
			}
		}
		
		return skillData;
	}

	private string CreateHash( string txt )
	{
		byte[]						bytes = Encoding.UTF8.GetBytes( txt );
		MD5CryptoServiceProvider	md5 = new MD5CryptoServiceProvider();
		byte[]						md5Bytes = md5.ComputeHash( bytes );
		md5.Clear();
		// BitConverter gives pairs such as "AB-CD". Lowercasing and removing the hyphens turns the
		// 16-byte MD5 into 32 hex characters.
		return BitConverter.ToString( md5Bytes ).ToLower().Replace( "-", string.Empty );
	}
}
