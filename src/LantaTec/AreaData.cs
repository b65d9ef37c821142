using System;
using UnityEngine;

namespace LantaTec
{
	/// <summary>
	/// クエストのエリア(ステージの集まり). 期間限定エリアは limit_sec 秒後(受信時点から)に終わる.
	/// </summary>
	[Serializable]
	public class AreaData
	{
		public int			area_id;		// エリアID
		public string		area_name;		// エリア名
		public string		campaign_text;	// キャンペーン文言
		public int			order_no;		// 並び順
		public int			limit_sec;		// 期間終了までの秒数(受信時点)
		public StageData[]	stageArray;		// ステージ
		public int			get_time;		// 受信した時刻(Time.realtimeSinceStartup の秒)

		/// <summary>
		/// 受信時刻を記録する. 残り時間はここから数える.
		/// </summary>
		public void Init()
		{
			get_time = (int)Time.realtimeSinceStartup;
			if (stageArray == null)
			{
				stageArray = new StageData[0];
			}
		}

		/// <summary>
		/// 期間終了までの残り秒数. 終了後は0.
		/// </summary>
		public int TimeLimit
		{
			get
			{
				int rest = limit_sec - ((int)Time.realtimeSinceStartup - get_time);
				return rest > 0 ? rest : 0;
			}
		}
	}
}
