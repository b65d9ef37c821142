using System;

namespace LantaTec
{
	/// <summary>
	/// クエストのステージ. rule_type は RuleType(1=フラッグ戦)、cost_limit は0以下で制限なし.
	/// forbidden_chara / limit_tank が出撃制限.
	/// </summary>
	[Serializable]
	public class StageData
	{
		public int						stage_id;			// ステージID
		public string					stage_name;			// ステージ名
		public int						order_no;			// 並び順
		public int						rule_type;			// ルールタイプ
		public int						stamina_use;		// 消費スタミナ(弾薬)
		public int						cost_limit;			// コスト上限
		public bool						enable_friend;		// フレンドを連れて行けるか
		public bool						permanent;			// 常設ステージか
		public string					topographical_icon;	// 地形アイコン名
		public int						play_count;			// プレイ回数
		public int						clear_count;		// クリア回数
		public int						mission_no_clear;	// クリア済みミッション数
		public int						mission_no_max;		// ミッション数
		public MissionData				mission;			// 現在のミッション
		public AddLoseCondition			add_lose;			// 追加の敗北条件
		public ForbiddenCharaData[]		forbidden_chara;	// 搭乗できないキャラ
		public AvailablePanzerData[]	limit_tank;			// 出撃できる戦車(無ければ制限なし)

		/// <summary>
		/// キャラか戦車の出撃制限があるか.
		/// </summary>
		public bool isLimitCharaOrPanzer
		{
			get
			{
				return (forbidden_chara != null && forbidden_chara.Length > 0) ||
					(limit_tank != null && limit_tank.Length > 0);
			}
		}

		/// <summary>
		/// 何かの出撃制限(コスト上限を含む)があるか.
		/// </summary>
		public bool isLimitEnable
		{
			get { return isLimitCharaOrPanzer || cost_limit > 0; }
		}
	}
}
