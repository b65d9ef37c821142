/*
 * Models one team as a tank holder plus a fixed array of crew slots, and derives its stats by
 * adding the tank's values to those of the crew in particular seats. The TakeOnBoard overloads
 * place crew, and TakeDown, AllTakeDown and BreakUp remove them, with FindSeat and FindEmpty doing
 * the shared slot lookups. A seat is identified by a slot's seat_type rather than its index, so a
 * crew member may sit in any slot.
 */
using System;

namespace LantaTec
{
	/// <summary>
	/// 小隊の中の1チーム(戦車1両とその乗員).
	/// panzer と charaArray の各枠は常に存在し、空きは中身(data)が null.
	/// </summary>
	[Serializable]
	public class TeamData
	{
		/// <summary>
		/// 搭乗枠の数(ESeatType の席の種類数).
		/// </summary>
		public const int CHARA_MAX = (int)ESeatType.eOther;

		public int				team_no;			// チーム番号(1～)
		public int				platoon_no;			// 所属小隊番号
		/// <summary>
		/// Defaults to 1, so a new team numbered 1 counts as leader until Convert sets the real
		/// value.
		/// </summary>
		public int				leader_team_no = 1;	// 隊長チームの番号
		public bool				flag;				// フラッグ車か
		public bool				lock_recommend;		// おすすめ編成で確定済み(作業用)
		public TeamPanzerData	panzer;				// 戦車
		public TeamCharaData[]	charaArray;			// 搭乗枠

		public TeamData()
		{
			panzer = new TeamPanzerData();
			charaArray = new TeamCharaData[CHARA_MAX];
			for (int i = 0; i < CHARA_MAX; i++)
			{
				charaArray[i] = new TeamCharaData();
			}
		}

		public TeamData(int platoonNo, int teamNo) : this()
		{
			platoon_no = platoonNo;
			team_no = teamNo;
		}

		/// <summary>
		/// チーム番号.
		/// </summary>
		public int No
		{
			get { return team_no; }
			set { team_no = value; }
		}

		/// <summary>
		/// 所属小隊番号.
		/// </summary>
		public int PlatoonNo { get { return platoon_no; } }

		/// <summary>
		/// 隊長チームか.
		/// </summary>
		public bool IsLeader { get { return team_no > 0 && team_no == leader_team_no; } }

		/// <summary>
		/// フラッグ車か.
		/// </summary>
		public bool Flag
		{
			get { return flag; }
			set { flag = value; }
		}

		/// <summary>
		/// 戦車が無い(未編成の)チームか.
		/// </summary>
		public bool IsEmpty { get { return panzer == null || panzer.IsEmpty; } }

		/// <summary>
		/// コスト(戦車の配置コスト).
		/// </summary>
		public int Cost { get { return IsEmpty ? 0 : panzer.data.Cost; } }

		/// <summary>
		/// リーダースキル(車長席のキャラのもの). 車長がいなければ null.
		/// </summary>
		public SkillData LeaderSkill
		{
			get
			{
				TeamCharaData captain = FindSeat((int)ESeatType.eCaptain);
				// FindSeat only returns slots that hold a CharaData, so captain.data is never null
				// here.
				return captain != null ? captain.data.LeaderSkill : null;
			}
		}

		// ステータスは戦車(基本値+パーツ)に、その能力を受け持つ席の乗員の値を足したもの.
		// 席1:攻撃 / 席2:回避 / 席3・席6:命中 / 席4:装填 / 席5:防御 (FormationScene のおすすめ編成と同じ割り当て).
		public int Attack { get { return PanzerValue(p => p.FrameAttack + p.Attack) + CrewValue(ESeatType.eCaptain, c => c.Attack); } }
		public int Evade { get { return PanzerValue(p => p.FrameEvade + p.Evade) + CrewValue(ESeatType.eOperator, c => c.Evade); } }
		/// <summary>
		/// Hit is the only stat that takes two seats, and each unoccupied seat adds 0.
		/// </summary>
		public int Hit { get { return PanzerValue(p => p.FrameHit + p.Hit) + CrewValue(ESeatType.eGunner, c => c.Hit) + CrewValue(ESeatType.eOther, c => c.Hit); } }
		public int LoadSpeed { get { return PanzerValue(p => p.FrameLoadSpeed + p.LoadSpeed) + CrewValue(ESeatType.eCharger, c => c.LoadSpeed); } }
		public int Defense { get { return PanzerValue(p => p.FrameDefense + p.Defense) + CrewValue(ESeatType.eDriver, c => c.Defense); } }
		public int Move { get { return PanzerValue(p => p.Move); } }

		/// <summary>
		/// 戦車を配置する(null で降ろす). 乗員はそのまま.
		/// </summary>
		public void SetPanzer(PanzerData panzerData)
		{
			// A null holder is recreated so that the assignment below cannot fail.
			if (panzer == null)
			{
				panzer = new TeamPanzerData();
			}
			panzer.data = panzerData;
		}

		/// <summary>
		/// キャラを席に乗せる. 同じ席に誰かいれば入れ替え、いなければ席番号の枠(席1なら先頭)、
		/// そこも埋まっていれば最初の空き枠に座る.
		/// </summary>
		public void TakeOnBoard(CharaData data, int seat_type)
		{
			// Slots are tried in this order: the slot already in this seat (its occupant is
			// replaced and its lock flag kept), then slot seat_type-1 if it is empty, then the
			// first empty slot. For example, seat 3 goes to the first empty slot when index 2 is
			// taken by another seat.
			TeamCharaData slot = FindSeat(seat_type);
			if (slot == null && charaArray != null && seat_type > 0 && seat_type <= charaArray.Length &&
				charaArray[seat_type - 1] != null && charaArray[seat_type - 1].IsEmpty)
			{
				slot = charaArray[seat_type - 1];
			}
			if (slot == null)
			{
				slot = FindEmpty();
			}
			// If every slot is full and no one holds this seat, nothing changes and no error is
			// raised.
			if (slot != null)
			{
				slot.data = data;
				slot.seat_type = seat_type;
			}
		}

		/// <summary>
		/// キャラを指定の枠に乗せる. 同じ席の別の枠は空ける.
		/// </summary>
		public void TakeOnBoard(int index, CharaData data, int seat_type)
		{
			if (charaArray == null || index < 0 || index >= charaArray.Length)
			{
				return;
			}
			// Clears any other slot using this seat, so at most one slot holds a seat. The target
			// slot's lock flag is left as it was.
			for (int i = 0; i < charaArray.Length; i++)
			{
				if (i != index && charaArray[i] != null && charaArray[i].seat_type == seat_type)
				{
					charaArray[i].Clear();
				}
			}
			if (charaArray[index] == null)
			{
				charaArray[index] = new TeamCharaData();
			}
			charaArray[index].data = data;
			charaArray[index].seat_type = seat_type;
		}

		/// <summary>
		/// 指定のカードのキャラを降ろす.
		/// </summary>
		public void TakeDown(int card_id)
		{
			if (charaArray == null)
			{
				return;
			}
			// Every slot holding this card is cleared, not only the first.
			foreach (TeamCharaData chara in charaArray)
			{
				if (chara != null && chara.data != null && chara.data.card_id == card_id)
				{
					chara.Clear();
				}
			}
		}

		/// <summary>
		/// 乗員を全員降ろす(戦車はそのまま).
		/// </summary>
		public void AllTakeDown()
		{
			if (charaArray == null)
			{
				return;
			}
			foreach (TeamCharaData chara in charaArray)
			{
				if (chara != null)
				{
					chara.Clear();
				}
			}
		}

		/// <summary>
		/// 解散: 戦車も乗員も降ろす. フラッグも外す.
		/// </summary>
		public void BreakUp()
		{
			// team_no, platoon_no and leader_team_no survive, which Convert relies on before
			// refilling the team.
			AllTakeDown();
			SetPanzer(null);
			flag = false;
		}

		/// <summary>
		/// 戦車と乗員の編成を写す. チーム番号・小隊番号・隊長/フラッグはこのチームのまま.
		/// </summary>
		public void Copy(TeamData teamData)
		{
			// The crew is cleared first, so source slots that are null stay empty here.
			AllTakeDown();
			if (teamData == null)
			{
				SetPanzer(null);
				return;
			}
			SetPanzer(teamData.panzer != null ? teamData.panzer.data : null);
			if (teamData.charaArray == null)
			{
				return;
			}
			// Grows the array to the source's length, reusing existing slot objects and adding new
			// ones for the rest. A shorter source leaves the extra slots empty.
			if (charaArray == null || charaArray.Length < teamData.charaArray.Length)
			{
				TeamCharaData[] array = new TeamCharaData[teamData.charaArray.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = (charaArray != null && i < charaArray.Length && charaArray[i] != null) ? charaArray[i] : new TeamCharaData();
				}
				charaArray = array;
			}
			for (int i = 0; i < teamData.charaArray.Length; i++)
			{
				TeamCharaData src = teamData.charaArray[i];
				if (src != null)
				{
					// Only references are copied, so both teams point at the same CharaData
					// objects.
					charaArray[i].data = src.data;
					charaArray[i].seat_type = src.seat_type;
					charaArray[i].lock_recommend = src.lock_recommend;
				}
			}
		}

		/// <summary>
		/// 戦車の必須クルー席に空きがあるか. 戦車が無いチームは false.
		/// </summary>
		public bool CheckEmptySeat()
		{
			if (IsEmpty || panzer.data.SeatArray == null)
			{
				return false;
			}
			foreach (SeatData seat in panzer.data.SeatArray)
			{
				if (seat == null || !seat.indispensable)
				{
					continue;
				}
				// A seat is matched by comparing the slot's seat_type with position_no, regardless
				// of which slot holds the crew member.
				TeamCharaData chara = FindSeat(seat.position_no);
				if (chara == null || chara.data == null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 指定の席に座っている枠. いなければ null.
		/// </summary>
		private TeamCharaData FindSeat(int seat_type)
		{
			// A seat type of 0 or below never matches, and only the first occupied slot with this
			// type is returned.
			if (charaArray == null || seat_type <= 0)
			{
				return null;
			}
			foreach (TeamCharaData chara in charaArray)
			{
				if (chara != null && chara.data != null && chara.seat_type == seat_type)
				{
					return chara;
				}
			}
			return null;
		}

		/// <summary>
		/// 最初の空き枠. 無ければ null.
		/// </summary>
		private TeamCharaData FindEmpty()
		{
			if (charaArray == null)
			{
				return null;
			}
			foreach (TeamCharaData chara in charaArray)
			{
				if (chara != null && chara.IsEmpty)
				{
					return chara;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns 0 when there is no tank, while CrewValue still adds the crew, so a tankless team
		/// with crew can have nonzero stats.
		/// </summary>
		private int PanzerValue(Func<PanzerData, int> value)
		{
			return IsEmpty ? 0 : value(panzer.data);
		}

		private int CrewValue(ESeatType seat, Func<CharaData, int> value)
		{
			TeamCharaData chara = FindSeat((int)seat);
			return (chara != null && chara.data != null) ? value(chara.data) : 0;
		}
	}
}
