/*
 * Packs a client TeamData into the server form: the team number, the tank ID (0 when there is no
 * panzer), and one crew entry per filled seat carrying card ID, seat type and recommendation lock.
 */
using System;
using System.Collections.Generic;

namespace LantaTec
{
	/// <summary>
	/// サーバーとやり取りするチーム編成(戦車IDと乗員のカードID).
	/// クライアントでは PlatoonData.Convert で TeamData に組み立てる.
	/// </summary>
	[Serializable]
	public class TeamServerData
	{
		public int						team_no;	// チーム番号
		public int						tank_id;	// 戦車ID(0は未配置)
		public TeamCharaServerData[]	crew;		// 乗員

		/// <summary>
		/// クライアントのチームデータからサーバー送信用に変換する. 空席は送らない.
		/// </summary>
		public void Convert(TeamData team)
		{
			team_no = team.No;
			tank_id = team.panzer != null ? team.panzer.TankId : 0;

			List<TeamCharaServerData> list = new List<TeamCharaServerData>();
			if (team.charaArray != null)
			{
				foreach (TeamCharaData chara in team.charaArray)
				{
					if (chara == null || chara.IsEmpty)
					{
						continue;
					}
					TeamCharaServerData data = new TeamCharaServerData();
					data.card_id = chara.data.card_id;
					data.seat_type = chara.seat_type;
					data.lock_recommend = chara.lock_recommend;
					list.Add(data);
				}
			}
			// crew is always a new array, and it is empty rather than null when charaArray is null
			// or every seat is empty.
			crew = list.ToArray();
		}
	}
}
