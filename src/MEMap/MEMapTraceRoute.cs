/*
 * Finds a route between two cells of a hex map whose rows are offset, using an A*-style search
 * over nodes that each carry a cost so far (gs) and an estimated total (fs). StartRoute checks the
 * endpoints and seeds the open list, and CalcRoute then calls NextRoute repeatedly, either to
 * completion or in bounded batches that can be resumed. The open list, the per-cell node grid and
 * the best goal node are kept between those calls. Step costs and blocked cells come from two
 * replaceable delegates. By default these charge movement and turning time, scaled by terrain
 * speed rates read from the map data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEMap
{
	/// <summary>
	/// 経路探索クラス.
	/// </summary> 
	public class MEMapTraceRoute
	{
		/// <summary>
		/// NON means no search is active, NEXT means the step budget ran out mid-search, END means
		/// a route was built, and NG means the open list emptied with no goal reached.
		/// </summary>
		public enum CALC
		{
			NON = 0,
			NEXT = 1,
			END = 2,
			NG = 3,
		}

		/// <summary>
		/// The order matches DirToAngle, which turns counterclockwise in 60 degree steps from
		/// Right; NUM is only the count of directions.
		/// </summary>
		public enum PanzerDir
		{
			Right = 0,
			TopRight,
			TopLeft,
			Left,
			BottomLeft,
			BottomRight,
			NUM,
		}
		
		const float SEARCH_RANGE = 10;
		public const float HEX_ROT = 60;
		public const float HEX_SIZE = 64;

		//マップのサイズ
		private Vector2i m_maxHex = new Vector2i(0,0);


		/// <summary>
		/// Indexed [x, y], with one slot per cell holding the latest node built for it; it is
		/// recreated by StartRoute and dropped when CalcRoute finishes.
		/// </summary>
		Node[,] m_checkNodes;//チェック済みのノード
		/// <summary>
		/// While this is null, closed nodes are skipped; once it is set, the search keeps running
		/// only to prune nodes or to find a cheaper goal.
		/// </summary>
		Node m_goalNode;//ゴールのノード
		
		//ルート結果格納
		List<Vector2i> m_Route;
		public List<Vector2i> Route{ get{ return m_Route;} }
		
		Vector2i m_startHex;//開始マス
		Vector2i m_goalHex;//終了マス
		float m_rotSpeed;
		float m_moveSpeed;
		float m_sideDistance;
		float m_otherDistance;
		int m_type;
		
		/// <summary>
		/// Neighbour offsets for even rows: GetDir reads (0,1) as TopRight and (-1,1) as TopLeft
		/// here.
		/// </summary>
		Vector2i[] m_DirVec1 = new Vector2i[]{new Vector2i(0, 1), 
											new Vector2i(1, 0), 
											new Vector2i(0, -1), 
											new Vector2i(-1, -1),
											new Vector2i(-1, 0), 
											new Vector2i(-1, 1)};
		
		/// <summary>
		/// Neighbour offsets for odd rows, where (1,1) is TopRight and (0,1) is TopLeft.
		/// </summary>
		Vector2i[] m_DirVec2 = new Vector2i[]{new Vector2i(1, 1), 
											new Vector2i(1, 0), 
											new Vector2i(1, -1), 
											new Vector2i(0, -1), 
											new Vector2i(-1, 0), 
											new Vector2i(0, 1)};

		/// <summary>
		/// Returns the cost of stepping from _nowHex to the adjacent _nextHex while facing
		/// _nowAngle degrees.
		/// </summary>
		public delegate float CalcTraceRouteCost(Vector2i _nowHex, Vector2i _nextHex, float _nowAngle);
		private CalcTraceRouteCost m_CalcCost;
		public CalcTraceRouteCost CalcDelegate{ set{m_CalcCost = value;}}
		
		/// <summary>
		/// Returns true when the cell must be excluded; NextRoute never asks it about the goal
		/// cell.
		/// </summary>
		public delegate bool CheckTraceRouteHex(Vector2i _checkHex);
		private CheckTraceRouteHex m_CheckHex;
		public CheckTraceRouteHex CheckDelegate{ set{m_CheckHex = value;}}
		
		private MEMapData m_MapData;

		private List<Node> m_openNodeList;

		/// <summary>
		/// The default delegates are bound to this instance and read m_MapData and m_type, so
		/// SetMapData must run before any search.
		/// </summary>
		public MEMapTraceRoute(CalcTraceRouteCost _method = null, CheckTraceRouteHex _method2 = null)
		{
			m_sideDistance = HEX_SIZE;
			// The length of (32,48), about 57.7, is the step distance for the four diagonal
			// directions; horizontal steps use 64.
			m_otherDistance = Vector2.Distance(new Vector2(32, 48), Vector2.zero);
			
			if(_method == null){
				m_CalcCost = new CalcTraceRouteCost(DefaultCalcCost);
			}else{
				m_CalcCost = _method;
			}
			
			if(_method2 == null){
				m_CheckHex = new CheckTraceRouteHex(DefaultCheckHex);
			}else{
				m_CheckHex = _method2;
			}
		}
		
		/// <summary>
		/// Runs the whole search in one call and returns the same list object exposed by Route, or
		/// null on bad endpoints or when no route exists.
		/// </summary>
		public List<Vector2i> GetRoute(
			Vector2i _startHex, 
			Vector2i _goalHex, 
			float _moveSpeed, 
			float _rotSpeed,
			float _nowAngle,
			int _type
		)
		{
			if(StartRoute(_startHex,_goalHex,_moveSpeed,_rotSpeed,_nowAngle,_type) == false)
			{
				return null;
			}
			else
			{
				CALC ret = CalcRoute(int.MaxValue);
				if(ret == CALC.END)
				{
					return m_Route;
				}
			}
			return null;
		}

		public bool StartRoute(
			Vector2i _startHex, 
			Vector2i _goalHex, 
			float _moveSpeed, 
			float _rotSpeed,
			float _nowAngle,
			int _type
		)
		{
			// m_maxHex stays (0,0) until SetMapData is called, so every request fails here before
			// that.
			if(	_startHex.x < 0 || _startHex.x >= m_maxHex.x ||
			   	_startHex.y < 0 || _startHex.y >= m_maxHex.y ||
			   	_goalHex.x < 0 || _goalHex.x >= m_maxHex.x ||
			   	_goalHex.y < 0 || _goalHex.y >= m_maxHex.y)
			{
				return false;
			}

			//情報を記録
			m_startHex = _startHex;
			m_goalHex = _goalHex;
			m_rotSpeed = _rotSpeed;
			m_moveSpeed = _moveSpeed;
			m_type = _type;
			
			// Only the goal cell is checked for entry; the start cell's own terrain is not tested.
			MEMapHex hexInfo = m_MapData.GetHexInfo(m_goalHex);
			if(hexInfo == null || hexInfo.no_entry)
			{
				return false;
			}
			
			//オープンノードのリストを作成
			m_openNodeList = new List<Node>();
			m_checkNodes = new Node[m_maxHex.x,m_maxHex.y];
			
			//開始位置用のノードを作成
			Node start_node = new Node(_startHex,HEX_SIZE,_nowAngle,m_startHex,m_goalHex,null);
			m_openNodeList.Add(start_node);
			
			return true;
		}
		
		/// <summary>
		/// Runs at most num NextRoute steps, and at least one even when num is 0 or less; returning
		/// NEXT leaves all state in place so a later call resumes.
		/// </summary>
		public CALC CalcRoute(int num = int.MaxValue)
		{
			if(m_openNodeList == null)
			{
				return CALC.NON;
			}
			int i = 0;
			// Finding the goal does not stop this loop; it continues until the open list empties,
			// so a cheaper path can replace the one already found.
			while(m_goalNode == null || m_openNodeList.Count > 0)
			{
				NextRoute(m_openNodeList);
				if(m_openNodeList.Count <= 0)
				{//情報がなくなったようであれば
					break;
				}
				i++;
				if(num <= i)
				{
					return CALC.NEXT;
				}
			}
			
			// With these cleared, further CalcRoute calls return NON until StartRoute is called
			// again.
			m_openNodeList = null;
			m_checkNodes = null;
			
			if(m_goalNode == null)
			{//目的地のノードが指定時半開で存在してない場合
				return CALC.NG;
			}
			else
			{
				//最終結果を取得した
				//目的地からルートをたどり逆順で配列を作っているので反転
				m_Route.Reverse();
				m_goalNode = null;
				return CALC.END;
			}
			
		}
		
		private void NextRoute(List<Node> _nodeList)
		{
			//一番安いコストのノードを探し
			float minFs = float.MaxValue;
			Node minNode = null;

			// Walking backward keeps RemoveAt from shifting unvisited entries; with "<=", ties go
			// to the lowest index, which is the earliest-added node.
			for(int i = _nodeList.Count-1;0 <= i;i--)
			{
				Node n = _nodeList[i];
				
				if(m_goalNode == null && n.done)
				{//到着用ノードが仮そこになく、調査済みのノードの場合は操作しない
					continue;
				}
				
				// A node whose cost so far already exceeds the goal's total cannot improve on it.
				if(m_goalNode != null && n.gs > m_goalNode.fs)
				{//ゴールノードが既にあり、現在の積算値が現在のノードの積算値より大きい場合はそのノードを無視
					_nodeList.RemoveAt(i);
				}
				else if(n.fs <= minFs) //最も少ないコストのノードを見つける時は"<="または"<"を使用
				{
					minFs = n.fs;
					minNode = n;
				}
				
			}

			if(minNode == null)
			{//もう探索するノードがすくなくなった時は終了
				return;
			}
			
			//現在調べているノードは調査済みに
			minNode.done = true;
			_nodeList.Remove(minNode);
			
			//現在のノードが目的地のマスの場合
			if(minNode.hex == m_goalHex)
			{
				if(m_goalNode == null || m_goalNode.fs > minNode.fs)
				{
					m_goalNode = minNode;
					
					//ルートを再構成して結果用ルートリストを作っとく
					m_Route = new List<Vector2i>();
					for(Node n = m_goalNode;n != null;n = n.prev)
					{
						m_Route.Add(n.hex);
					}
				}
				return;
			}			
			
			//ノードから移動可能なノードをオープンリストに追加
			Vector2i[] dirVec = null;
			// Row parity selects the offset table; y is non-negative here because cells are
			// bounds-checked.
			if( (minNode.hex.y % 2) == 0)
			{
				dirVec = m_DirVec1;
			}
			else
			{
				dirVec = m_DirVec2;
			}
			
			for(int i = 0;i < dirVec.Length;i++)
			{
				int updateX = minNode.hex.x + dirVec[i].x;
				int updateY = minNode.hex.y + dirVec[i].y;
				if(	updateX < 0 || updateX >= m_maxHex.x ||
					updateY < 0 || updateY >= m_maxHex.y)
				{//移動先が索敵範囲外の場合
					continue;
				}
				
				Node updateNode = m_checkNodes[updateX, updateY];
				
				if(minNode.prev != null && updateNode == minNode.prev)
				{//移動元のマスとかかっていた場合は除外
					continue;
				}
				
				// Once a goal exists, closed cells may be reopened when a cheaper path reaches
				// them.
				if(m_goalNode == null && m_checkNodes[updateX, updateY] != null && m_checkNodes[updateX, updateY].done)
				{//到着済のノードがない場合で、登録済みで調査済みのノードは除外
					continue;
				}
				
				Vector2i nextHex = new Vector2i(updateX,updateY);
				
				if(	m_goalHex != nextHex &&
					m_CheckHex(nextHex))
				{//指定しているĴッグ以外でマスがつかえないときは除外
					continue;
				}
				
				float css = m_CalcCost(minNode.hex,nextHex,minNode.angle);
				//次のマスへのコストを足し、上記で追加したコストが最小ならノードを構成
				if( updateNode == null || 
					(minNode.gs + css + Node.GetDist(updateNode.hex, m_goalHex)) < updateNode.fs)
				{
					// The arrival direction becomes the node's angle, which is the _nowAngle used
					// when costing its own neighbours.
					float nextAngle = DirToAngle(GetDir(minNode.hex,nextHex));
					// A fresh node replaces the slot, so its done flag starts false.
					m_checkNodes[updateX, updateY] = new Node(nextHex,1,nextAngle,m_startHex,m_goalHex,minNode);
					m_checkNodes[updateX, updateY].gs = minNode.gs + css;
					m_checkNodes[updateX, updateY].fs = m_checkNodes[updateX, updateY].gs + Node.GetDist(m_checkNodes[updateX, updateY].hex, m_goalHex);
					if( !_nodeList.Contains(m_checkNodes[updateX, updateY]) )
					{//作成に掴ったノードがまだオープンリストで探索されていない場合は追加
						_nodeList.Add(m_checkNodes[updateX, updateY]);
					}
				}
			}
		}
		
		public void SetMapData(MEMapData _mapData)
		{
			m_MapData = _mapData;
			m_maxHex = _mapData.size;
		}
		
		/// <summary>
		/// For example, a move cost of 12 plus a turn cost of 10 gives 22.
		/// </summary>
		public float DefaultCalcCost(Vector2i _nowHex, Vector2i _nextHex, float _nowAngle)
		{
			//現在のマスのスピードレート取得
			MEMapHex nowHexInfo = m_MapData.GetHexInfo(_nowHex);
			float nowSpeedRate = GetSpeedRate(nowHexInfo,m_type);
			//次のマスのスピードレート取得
			MEMapHex nextHexInfo = m_MapData.GetHexInfo(_nextHex);
			float nextSpeedRate = GetSpeedRate(nextHexInfo,m_type);

			//現在と次のマスのスピードレートから距離コストを計算
			int moveCost = CalcMoveCost(_nowHex,_nextHex,nowSpeedRate,nextSpeedRate);
			int rotCost = CalcRotCost(_nowHex,_nextHex,_nowAngle,nowSpeedRate);
			//回転用コストと距離用コスをを足して返す
			return (float)moveCost + (float)rotCost;
		}
		
		/// <summary>
		/// True means blocked; without map data every cell counts as passable.
		/// </summary>
		public bool DefaultCheckHex(Vector2i _checkHex)
		{
			MEMapHex hexInfo = null;
			if(m_MapData != null)
			{
				hexInfo = m_MapData.GetHexInfo(_checkHex);
				if(hexInfo == null)
				{
					return true;
				}
				else if(hexInfo.no_entry || GetSpeedRate(hexInfo, m_type) <= 0)
				{
					return true;
				}
			}
			return false;
		}
		
		//移動コスト計算.
		//座標から方向と距離を補正して割り出し現在マスのスピードと次のマスのスピードから移動にかかるコストを計算
		private int CalcMoveCost(Vector2i _nowHex, Vector2i _nextHex, float nowSpeedRate, float nextSpeedRate)
		{
			//今いるマスと次にいくマスから方向を割り出し移動する距離を計算
			float dir_to_distance = DirToDistance(GetDir(_nowHex,_nextHex));
			//今いるマスのスピードから現在マスの中心まで移動にかかる時間を計算
			float nowSpeed = m_moveSpeed * nowSpeedRate;
			// Example: a Right move (64) with m_moveSpeed 4 and rate 1 gives ceil(64/2/4) = 8; at
			// a next rate of 2 the remaining 64-32 = 32 costs ceil(32/8) = 4, for a total of 12.
			int cost = (int)Math.Ceiling(dir_to_distance/2/nowSpeed);
			//次のマスのスピードから次のマスの中心までの移動にかかる時間を計算
			float nextSpeed = m_moveSpeed * nextSpeedRate;
			// The rest, past what those whole ticks covered, is costed at the next cell's speed, as
			// MEMapMoveRect times a move.
			cost += (int)Math.Ceiling((dir_to_distance-cost*nowSpeed)/nextSpeed);
			return cost;
		}
		
		//回転コスト計算
		//現在の角度から次に向く方向への角度補正値とマスのスピードから回転にかかるコストを計算
		private int CalcRotCost(Vector2i _nowHex, Vector2i _nextHex, float _nowAngle, float nowSpeedRate)
		{
			float nextAngle = DirToAngle(GetDir(_nowHex,_nextHex));
			//現在の角度から次に向く方向を計算し
			float diffAngle = GetAngle(_nowAngle,nextAngle);
			// Example: a turn from 0 to 300 degrees is 60, so at m_rotSpeed 6 and rate 1 it costs
			// ceil(60/6) = 10.
			float speed = m_rotSpeed * nowSpeedRate;
			//移動にかかるコストを計算
			return (int)Math.Ceiling(diffAngle/speed);
		}
		
		//現在の戦車の向いている方向から次に向かうマスの方向までの角度補正値
		private float GetAngle(float _now, float _next)
		{
			// Takes the shorter way round: 0 and 300 give 300, which becomes 60.
			float diff = Mathf.Abs(_now - _next);
			if(diff <= 180){
				return diff;
			}else{
				return 360 - diff;
			}
		}
		
		//現在のマスから次のマスまでの方向算出
		private PanzerDir GetDir(Vector2i _nowHex, Vector2i _nextHex)
		{
			// A zero y offset is horizontal; otherwise the x offset is read according to the
			// parity of the current row, since the two row types shift differently.
			Vector2i dir = _nextHex - _nowHex;
			
			if(dir.y == 0)
			{
				if(dir.x > 0)
				{
					return PanzerDir.Right;
				}else{
					return PanzerDir.Left;
				}
			}
			else
			{
				if( (_nowHex.y % 2) == 0)
				{
					if(dir.x == 0)
					{
						if(dir.y > 0)
						{
							return PanzerDir.TopRight;
						}else{
							return PanzerDir.BottomRight;
						}
					}
					else
					{
						if(dir.y > 0)
						{
							return PanzerDir.TopLeft;
						}else{
							return PanzerDir.BottomLeft;
						}
					}
				}
				else
				{
					if(dir.x == 0)
					{
						if(dir.y > 0)
						{
							return PanzerDir.TopLeft;
						}else{
							return PanzerDir.BottomLeft;
						}
					}
					else
					{
						if(dir.y > 0)
						{
							return PanzerDir.TopRight;
						}else{
							return PanzerDir.BottomRight;
						}
					}
				}
			}
		}
		
		//指定方向への角度を算出
		private float DirToAngle(PanzerDir _dir)
		{
			// NUM and any other value fall through to 0.
			switch(_dir)
			{
				case PanzerDir.Right:
					return 0;
				case PanzerDir.TopRight:
					return HEX_ROT;
				case PanzerDir.TopLeft:
					return 120;
				case PanzerDir.Left:
					return 180;
				case PanzerDir.BottomLeft:
					return 240;
				case PanzerDir.BottomRight:
					return 300;
			}
			return 0;
		}
		
		//方向から移動する距離を算出
		private float DirToDistance(PanzerDir _dir)
		{
			switch(_dir)
			{
				case PanzerDir.Right:
				case PanzerDir.Left:
					return m_sideDistance;
			}
			return m_otherDistance;
		}
		
		private float GetSpeedRate(MEMapHex hexInfo, int _type)
		{
			if(hexInfo != null)
			{
				//指定のタイプビット位置
				if( ((1 << hexInfo.type) & _type) != 0)
				{
					return 1.0f + hexInfo.speed;
				}else{
					return 1.0f + hexInfo.diff_speed;
				}
			}
			return 1.0f;//データがない場合は地形の影響なし
		}
	}
	
	//検索用ノードクラス
	public class Node
	{
		public Vector2i hex = new Vector2i(0, 0);
		public Node prev;
		public float fs, gs;
		public bool done;
		
		public float angle;

		public Node(Vector2i _hex, float hex_scale, float _angle, Vector2i _startHex, Vector2i _goalHex, Node _prev = null)
		{
			hex = _hex;
			// With the start scale, gs is the distance from the start; for other nodes NextRoute
			// overwrites gs and fs right away.
			gs = GetDist(_startHex, _hex) * hex_scale;
			fs = gs + GetDist(_hex, _goalHex) * hex_scale;
			prev = _prev;
			angle = _angle;
		}

		/// <summary>
		/// Manhattan distance on raw offset coordinates: (1,2) to (4,0) gives 3 + 2 = 5.
		/// </summary>
		public static float GetDist(Vector2i _v1, Vector2i _v2)
		{
			//x と yの合計値を距離短縮用に計算
			return (float)Math.Abs(_v1.x - _v2.x) + (float)Math.Abs(_v1.y - _v2.y);
		}
	}
}
