/*
 * Picks, for one tank, the enemy to aim at and one goal hex with a facing, which CalcMoveData
 * writes into a BattleMoveData. CalcUpdate runs each frame: it drops dead targets and counts down
 * m_ThinkFrame, and when that reaches zero it clears the AI's own choice so the next think ranks
 * enemies again. CalcMoveData keeps the previous goal while the tank is mid-move and that goal
 * still hits the aim. Otherwise it marks blocked hexes and builds one breadth-first step map from
 * the tank's hex. It then tries candidates in priority order for the cheapest attack hex, and if
 * none works it moves as close as it can to the first candidate. SetData must come first: until
 * then m_Panzer is null and CalcMoveData returns an empty target list.
 */
using System.Collections.Generic;
using Battle;
using MEMap;

namespace AI
{
	/// <summary>
	/// 戦車1台分のAI.
	/// 自動操作の戦車は1マス動く・向きを変える・止まるたびに命令を聞き直すので (BattlePanzer.BattleUpdate)、
	/// CalcMoveData はその時点の目標ヘックスと向きを1つ返す.
	/// 目標は狙う敵を攻撃範囲に入れられるヘックスのうち、一番早く着けるもの.
	/// </summary>
	public class AIControl
	{
		/// <summary>
		/// 直前に戦車が行った行動
		/// </summary>
		public enum PanzerAction
		{
			/// <summary>
			/// Only MOVE and ROT let CalcMoveData keep its stored goal; NON and STOP always make it
			/// search again.
			/// </summary>
			NON,		// 行動なし (ターン開始・位置補正の直後)
			MOVE,		// 1マス移動した
			ROT,		// 次のマスへ向きを変えた
			STOP,		// 移動先がふさがっていて止まった
		}

		/// <summary>
		/// 隣のヘックスへの相対位置 (偶数行基準、Direction の順)
		/// </summary>
		private static readonly Vector2i[] NEIGHBOUR_OFFSET = new Vector2i[]
		{
			new Vector2i(1, 0),
			new Vector2i(0, 1),
			new Vector2i(-1, 1),
			new Vector2i(-1, 0),
			new Vector2i(-1, -1),
			new Vector2i(0, -1),
		};

		/// <summary>
		/// 思考パラメータ
		/// </summary>
		private AIInfo m_Info = new AIInfo();

		/// <summary>
		/// マップデータ
		/// </summary>
		private MEMapData m_MapData;

		/// <summary>
		/// 操作する戦車
		/// </summary>
		private BattlePanzer m_Panzer;

		/// <summary>
		/// 指定された攻撃目標 (倒れるまで狙い続ける)
		/// </summary>
		private BattlePanzer m_FixedTarget;

		/// <summary>
		/// AIが選んだ攻撃目標
		/// </summary>
		private BattlePanzer m_Target;

		/// <summary>
		/// 選んだ攻撃目標を見直すまでの残りフレーム
		/// </summary>
		private int m_ThinkFrame;

		/// <summary>
		/// 向かっている目標ヘックス (無ければ null)
		/// </summary>
		private Vector2i m_GoalHex;

		/// <summary>
		/// 目標ヘックスでの向き
		/// </summary>
		private Direction m_GoalDir;

		/// <summary>
		/// 現在の攻撃目標 (指定された目標を優先)
		/// </summary>
		public BattlePanzer target
		{
			get
			{
				// A fixed target wins even while m_Target is also set; CalcUpdateTarget clears
				// either one once it is dead.
				return (null != m_FixedTarget) ? m_FixedTarget : m_Target;
			}
		}

		/// <summary>
		/// 向かっている目標ヘックス (無ければ null)
		/// </summary>
		public Vector2i goalHex
		{
			get
			{
				return m_GoalHex;
			}
		}

		/// <summary>
		/// データを設定する
		/// </summary>
		/// <param name="aiData">思考パラメータ (null なら初期値)</param>
		/// <param name="mapData">マップデータ</param>
		/// <param name="panzer">操作する戦車</param>
		public void SetData(AIInfo aiData, MEMapData mapData, BattlePanzer panzer)
		{
			// A null aiData gets the AIInfo defaults: nearest enemy, whole map, defense_range 3
			// and think_interval 0.
			m_Info = (null != aiData) ? aiData : new AIInfo();
			m_MapData = mapData;
			m_Panzer = panzer;
			// Everything is reset so a reused AIControl carries no target, timer or goal over from
			// its previous tank; m_GoalDir is only read while m_GoalHex is set, so it can stay.
			m_FixedTarget = null;
			m_Target = null;
			m_ThinkFrame = 0;
			m_GoalHex = null;
		}

		/// <summary>
		/// 攻撃目標を指定する (null で解除してAIに任せる)
		/// </summary>
		public void SetTargetData(BattlePanzer target)
		{
			m_FixedTarget = target;
			// Dropping the goal makes the next CalcMoveData search toward the new target instead
			// of continuing to the old goal.
			m_GoalHex = null;
		}

		/// <summary>
		/// 毎フレームの更新. 倒れた目標を外し、目標を見直す時間を数える.
		/// </summary>
		public void CalcUpdate()
		{
			CalcUpdateTarget();
			// With think_interval 0 or less, ChooseTarget never makes m_ThinkFrame positive, so
			// the held target gets no head start; e.g. with 90, m_Target is kept first for 90
			// frames and cleared on the frame the count hits 0.
			if (0 < m_ThinkFrame)
			{
				--m_ThinkFrame;
				if (0 == m_ThinkFrame)
				{
					// 次に考える時に目標を選び直す
					m_Target = null;
				}
			}
		}

		/// <summary>
		/// 次の移動命令を考える
		/// </summary>
		/// <param name="enemies">敵の戦車</param>
		/// <param name="friends">味方の戦車 (自分を含んでもよい)</param>
		/// <param name="enemyCmd">敵の命令 (分かっていれば敵の行き先を狙う、null 可)</param>
		/// <param name="lastAction">戦車が直前に行った行動</param>
		/// <returns>移動命令. 動かない場合は現在のヘックスが目標になる</returns>
		public BattleMoveData CalcMoveData(List<BattlePanzer> enemies, List<BattlePanzer> friends, BattleCommandData enemyCmd, PanzerAction lastAction)
		{
			var _data = new BattleMoveData();
			if (null == m_Panzer)
			{
				// Without a tank the command has only default fields and no target hex.
				_data.target_hex = new Vector2i[0];
				return _data;
			}

			var _current = m_Panzer.currentPos;
			var _currentDir = m_Panzer.currentDirection;
			_data.user_id = m_Panzer.userID;
			_data.panzer_id = m_Panzer.panzerID;
			_data.select_strategy = (int)m_Panzer.selectStrategyType;
			_data.current_hex = _current;
			_data.current_dir = (int)_currentDir;
			_data.current_life = m_Panzer.parameter.currentLife;
			// The default goal is the current hex and facing, so every early return below means
			// staying in place.
			SetGoal(ref _data, _current, _currentDir);

			if (m_Panzer.isDead)
			{
				return _data;
			}
			// Dead targets are dropped before the reuse check, so a dead target cannot keep the
			// old goal alive.
			CalcUpdateTarget();

			var _occupied = GetOccupiedHex(enemies, friends);

			// 移動の途中なら、目標がまだ使えるうちは同じ目標に向かう
			var _target = target;
			// The aim is taken again because the enemy may have moved or changed its commanded
			// destination; the old goal is kept only if it still covers that aim and no tank
			// stands on it or heads for it.
			if ((PanzerAction.MOVE == lastAction || PanzerAction.ROT == lastAction)
				&& null != m_GoalHex && null != _target)
			{
				var _aim = GetAimPos(_target, enemyCmd);
				if (IsAttackPosition(m_GoalHex, m_GoalDir, _aim) && IsEnterable(m_GoalHex, _occupied))
				{
					SetGoal(ref _data, m_GoalHex, m_GoalDir);
					return _data;
				}
			}
			// Cleared before the search, so a failed search or the fallback below leaves no stored
			// goal and the next call searches again.
			m_GoalHex = null;

			// Comes back empty when the strategy is Nothing and no target is fixed, when no living
			// enemy is within search_range, or under Defense when none is within defense_range.
			var _candidates = SelectTargets(enemies, _current);
			if (0 == _candidates.Count)
			{
				// 狙う敵がいない: その場で一番近い敵の方を向いて待つ
				var _nearest = GetNearest(enemies, _current, m_Info.search_range);
				if (null != _nearest)
				{
					SetGoal(ref _data, _current, GetFacing(_current, _currentDir, _nearest.currentPos));
				}
				return _data;
			}

			// The step map is built once and shared by every candidate.
			var _steps = SearchSteps(_current, _occupied);
			foreach (var candidate in _candidates)
			{
				var _aim = GetAimPos(candidate, enemyCmd);
				Vector2i _hex;
				Direction _dir;
				// The first candidate with a reachable attack hex wins, so priority order beats
				// distance to the attack hex.
				if (FindAttackPosition(_current, _currentDir, _aim, _steps, out _hex, out _dir))
				{
					ChooseTarget(candidate);
					m_GoalHex = _hex;
					m_GoalDir = _dir;
					SetGoal(ref _data, _hex, _dir);
					return _data;
				}
			}

			// 攻撃できる位置に行けない: 一番目の候補にできるだけ近づく
			var _first = _candidates[0];
			var _firstAim = GetAimPos(_first, enemyCmd);
			ChooseTarget(_first);
			// The step map always holds the tank's own hex, so _approach is never null; this goal
			// is not stored, so it is worked out again next time.
			var _approach = FindApproachPosition(_firstAim, _steps);
			SetGoal(ref _data, _approach, GetFacing(_approach, _currentDir, _firstAim));
			return _data;
		}

		/// <summary>
		/// 倒れた目標を外す
		/// </summary>
		private void CalcUpdateTarget()
		{
			if (null != m_FixedTarget && m_FixedTarget.isDead)
			{
				m_FixedTarget = null;
				m_GoalHex = null;
			}
			if (null != m_Target && m_Target.isDead)
			{
				m_Target = null;
				m_GoalHex = null;
			}
		}

		/// <summary>
		/// 目標ヘックスと向きを命令に書く
		/// </summary>
		private static void SetGoal(ref BattleMoveData data, Vector2i hex, Direction dir)
		{
			// A new Vector2i goes into the command, so the command does not share the hex object
			// held in m_GoalHex.
			data.target_hex = new Vector2i[] { new Vector2i(hex.x, hex.y) };
			data.target_dir = (int)dir;
		}

		/// <summary>
		/// 攻撃目標を決める
		/// </summary>
		private void ChooseTarget(BattlePanzer panzer)
		{
			if (null != m_FixedTarget)
			{
				// A fixed target is never replaced here and its timer is left alone.
				return;
			}
			// The hold timer restarts only when the target changes, so choosing the same enemy
			// again does not extend it.
			if (panzer != m_Target)
			{
				m_Target = panzer;
				m_ThinkFrame = m_Info.think_interval;
			}
		}

		/// <summary>
		/// 狙う候補の敵を優先順に並べる
		/// </summary>
		private List<BattlePanzer> SelectTargets(List<BattlePanzer> enemies, Vector2i current)
		{
			var _list = new List<BattlePanzer>();
			if (null != m_FixedTarget)
			{
				// The fixed target is the only candidate, whatever its range and whatever the
				// strategy.
				_list.Add(m_FixedTarget);
				return _list;
			}

			var _strategy = m_Panzer.selectStrategyType;
			if (StrategyType.Nothing == _strategy || null == enemies)
			{
				// 作戦なしは目標が指定された時だけ動く
				return _list;
			}

			foreach (var enemy in enemies)
			{
				if (null == enemy || enemy.isDead || enemy == m_Panzer)
				{
					continue;
				}
				int _distance = BattleUtil.HexDisntance(current, enemy.currentPos);
				// A search_range of 0 or less means no limit.
				if (0 < m_Info.search_range && m_Info.search_range < _distance)
				{
					continue;
				}
				// こそこそ: 敵が近づいてくるまで動かない
				if (StrategyType.Defense == _strategy && m_Info.defense_range < _distance)
				{
					continue;
				}
				_list.Add(enemy);
			}

			// 優先順に並べる (同じなら元の順)
			var _type = (AIInfo.TargetType)m_Info.target_type;
			var _order = new List<KeyValuePair<BattlePanzer, long>>();
			for (int i = 0; i < _list.Count; ++i)
			{
				var _enemy = _list[i];
				long _key = BattleUtil.HexDisntance(current, _enemy.currentPos);
				if (AIInfo.TargetType.WEAK == _type)
				{
					// Each point of life weighs 10000, so lower life wins unless the distances
					// differ by 10000 or more.
					_key += (long)_enemy.parameter.currentLife * 10000;
				}
				else if (AIInfo.TargetType.LEADER == _type && !(_enemy.isFlag || _enemy.isLeader))
				{
					// Leaders and flags come first: any non-leader gets 1000000 added, e.g. a
					// leader 8 hexes away keys at 8 and a non-leader 2 hexes away at 1000002.
					_key += 1000000;
				}
				// The list index goes in the low three digits, so equal keys keep their original
				// order while there are fewer than 1000 candidates; e.g. two enemies at distance 2
				// at indices 0 and 1 key at 2000 and 2001.
				_order.Add(new KeyValuePair<BattlePanzer, long>(_enemy, _key * 1000 + i));
			}
			_order.Sort((a, b) => a.Value.CompareTo(b.Value));
			_list.Clear();
			foreach (var pair in _order)
			{
				_list.Add(pair.Key);
			}

			// 見直すまでは今の目標を優先する
			if (null != m_Target && 0 < m_ThinkFrame && _list.Remove(m_Target))
			{
				_list.Insert(0, m_Target);
			}
			return _list;
		}

		/// <summary>
		/// 一番近い生きている敵
		/// </summary>
		private BattlePanzer GetNearest(List<BattlePanzer> enemies, Vector2i current, int range)
		{
			BattlePanzer _nearest = null;
			int _nearDistance = int.MaxValue;
			if (null == enemies)
			{
				return null;
			}
			foreach (var enemy in enemies)
			{
				if (null == enemy || enemy.isDead || enemy == m_Panzer)
				{
					continue;
				}
				int _distance = BattleUtil.HexDisntance(current, enemy.currentPos);
				if (0 < range && range < _distance)
				{
					continue;
				}
				// The strict comparison keeps the earlier enemy in the list when two are equally
				// near; a range of 0 or less means no limit.
				if (_distance < _nearDistance)
				{
					_nearDistance = _distance;
					_nearest = enemy;
				}
			}
			return _nearest;
		}

		/// <summary>
		/// 狙う位置: 敵の命令が分かっていれば敵の行き先、分からなければ今いる位置
		/// </summary>
		private static Vector2i GetAimPos(BattlePanzer enemy, BattleCommandData enemyCmd)
		{
			if (null != enemyCmd && null != enemyCmd.move_data)
			{
				foreach (var move in enemyCmd.move_data)
				{
					// The first move entry matching both user and tank id is used, and the last
					// hex in its target list counts as that enemy's destination.
					if (move.user_id == enemy.userID && move.panzer_id == enemy.panzerID
						&& null != move.target_hex && 0 < move.target_hex.Length
						&& null != move.target_hex[move.target_hex.Length - 1])
					{
						return move.target_hex[move.target_hex.Length - 1];
					}
				}
			}
			return enemy.currentPos;
		}

		/// <summary>
		/// 他の戦車がいる・行こうとしているヘックス
		/// </summary>
		private HashSet<Vector2i> GetOccupiedHex(List<BattlePanzer> enemies, List<BattlePanzer> friends)
		{
			var _occupied = new HashSet<Vector2i>();
			if (null != enemies)
			{
				foreach (var enemy in enemies)
				{
					if (null != enemy && !enemy.isDead && enemy != m_Panzer)
					{
						// Enemies block only the hex they stand on.
						_occupied.Add(enemy.currentPos);
					}
				}
			}
			if (null != friends)
			{
				foreach (var friend in friends)
				{
					if (null != friend && !friend.isDead && friend != m_Panzer)
					{
						// 味方は行き先もふさがっているものとする
						_occupied.Add(friend.currentPos);
						_occupied.Add(friend.targetPos);
					}
				}
			}
			return _occupied;
		}

		/// <summary>
		/// 入れるヘックスか (マップ内・進入可・他の戦車がいない)
		/// </summary>
		private bool IsEnterable(Vector2i hex, HashSet<Vector2i> occupied)
		{
			// Without map data nothing is enterable, so the step map holds only the start hex.
			if (null == m_MapData)
			{
				return false;
			}
			var _info = m_MapData.GetHexInfo(hex);
			if (null == _info || _info.no_entry)
			{
				return false;
			}
			return !occupied.Contains(hex);
		}

		/// <summary>
		/// 今いる位置から入れるヘックスまでの歩数 (幅優先探索)
		/// </summary>
		private Dictionary<Vector2i, int> SearchSteps(Vector2i start, HashSet<Vector2i> occupied)
		{
			var _steps = new Dictionary<Vector2i, int>();
			var _queue = new Queue<Vector2i>();
			// The start hex gets 0 without any enterable check, so the tank's own hex is always in
			// the map.
			_steps[start] = 0;
			_queue.Enqueue(start);
			while (0 < _queue.Count)
			{
				var _hex = _queue.Dequeue();
				int _next = _steps[_hex] + 1;
				foreach (var offset in NEIGHBOUR_OFFSET)
				{
					var _neighbour = BattleUtil.HexOffset(_hex, offset);
					// The first visit gives a hex its fewest steps, because breadth-first order
					// reaches nearer hexes first.
					if (_steps.ContainsKey(_neighbour) || !IsEnterable(_neighbour, occupied))
					{
						continue;
					}
					_steps[_neighbour] = _next;
					_queue.Enqueue(_neighbour);
				}
			}
			return _steps;
		}

		/// <summary>
		/// hex から dir を向くと aim が攻撃範囲に入るか
		/// </summary>
		private bool IsAttackPosition(Vector2i hex, Direction dir, Vector2i aim)
		{
			var _range = m_Panzer.GetAttackRange(dir);
			if (null == _range)
			{
				// A direction with no attack range can never hit.
				return false;
			}
			foreach (var offset in _range)
			{
				if (null != offset && BattleUtil.HexOffset(hex, offset) == aim)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// aim を攻撃できるヘックスと向きのうち、一番早く着けるものを探す
		/// (歩数を優先し、同じなら向きを変える回数が少ないもの)
		/// </summary>
		private bool FindAttackPosition(Vector2i current, Direction currentDir, Vector2i aim, Dictionary<Vector2i, int> steps, out Vector2i hex, out Direction dir)
		{
			hex = null;
			dir = currentDir;
			int _bestCost = int.MaxValue;
			for (int d = 0; d < (int)Direction.DIRECTION_NUM; ++d)
			{
				var _dir = (Direction)d;
				var _range = m_Panzer.GetAttackRange(_dir);
				if (null == _range)
				{
					continue;
				}
				foreach (var offset in _range)
				{
					if (null == offset)
					{
						continue;
					}
					// The candidate hex is worked back from aim through this offset and is kept
					// only if the step map reached it.
					var _pos = BattleUtil.HexOffsetReverse(aim, offset);
					int _step;
					if (!steps.TryGetValue(_pos, out _step))
					{
						continue;
					}
					// 着いた時の向きは進んできた方向とみなす
					var _arriveDir = (0 == _step) ? currentDir : BattleUtil.GetDirection(current, _pos);
					// One step costs DIRECTION_NUM, more than the largest turn count, which is
					// half of it, so fewer steps always win; e.g. with 6 directions, 2 steps and 3
					// turns cost 15 and 3 steps with no turn cost 18.
					int _cost = _step * (int)Direction.DIRECTION_NUM + GetRotateCount(_arriveDir, _dir);
					// The strict comparison keeps the first hit on ties, which is the lower
					// direction index.
					if (_cost < _bestCost)
					{
						_bestCost = _cost;
						hex = _pos;
						dir = _dir;
					}
				}
			}
			return null != hex;
		}

		/// <summary>
		/// 入れるヘックスのうち aim に一番近いもの (同じなら歩数が少ないもの)
		/// </summary>
		private static Vector2i FindApproachPosition(Vector2i aim, Dictionary<Vector2i, int> steps)
		{
			Vector2i _best = null;
			int _bestDistance = int.MaxValue;
			int _bestStep = int.MaxValue;
			foreach (var pair in steps)
			{
				int _distance = BattleUtil.HexDisntance(pair.Key, aim);
				// Ties on distance go to fewer steps, and ties on both keep the hex the dictionary
				// listed first.
				if (_distance < _bestDistance || (_distance == _bestDistance && pair.Value < _bestStep))
				{
					_best = pair.Key;
					_bestDistance = _distance;
					_bestStep = pair.Value;
				}
			}
			return _best;
		}

		/// <summary>
		/// hex で aim の方を向く向き. 攻撃範囲に入れられる向きがあれば、今の向きから一番回らずに済むもの.
		/// </summary>
		private Direction GetFacing(Vector2i hex, Direction currentDir, Vector2i aim)
		{
			// If no facing puts aim in range, the tank just faces the direction toward aim.
			var _best = BattleUtil.GetDirection(hex, aim);
			int _bestCount = int.MaxValue;
			for (int d = 0; d < (int)Direction.DIRECTION_NUM; ++d)
			{
				var _dir = (Direction)d;
				int _count = GetRotateCount(currentDir, _dir);
				// Among facings that hit aim, the one with the fewest turns from currentDir wins,
				// and ties keep the lower index.
				if (_count < _bestCount && IsAttackPosition(hex, _dir, aim))
				{
					_best = _dir;
					_bestCount = _count;
				}
			}
			return _best;
		}

		/// <summary>
		/// 向きを変える回数 (60度単位)
		/// </summary>
		private static int GetRotateCount(Direction from, Direction to)
		{
			int _num = (int)Direction.DIRECTION_NUM;
			int _diff = System.Math.Abs((int)from - (int)to) % _num;
			// The shorter way round is taken; e.g. with 6 directions, from 5 to 0 the difference
			// is 5 and the result is min(5, 1) = 1.
			return System.Math.Min(_diff, _num - _diff);
		}
	}
}
