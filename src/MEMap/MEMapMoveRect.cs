/*
 * Finds every hex a unit can reach from a start hex, heading and frame budget on the hex map held
 * in the registered map data. SearchMoveRect seeds a point list with the start hex and repeatedly
 * calls CheckMoveRect, which expands each unfinished point in all six directions through
 * CalcHexTime. CalcHexTime charges the frames to move into the neighbour (CalcDistSpeed) and to
 * turn toward it (CalcRotSpeed). It records what time is left with SetMovePoint and SetDirPoint. A
 * hex is stored once but keeps the best remaining time for each arrival heading, and an
 * improvement reopens it so that later passes spread the gain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////
// マップ上で移動できる範囲を求める
////////////////////////////////

namespace MEMap
{


    /// <summary>
    /// SetData must be called before SearchMoveRect, because CheckMoveRect and CalcHexTime read
    /// m_MapData without checking it; no other state is kept between searches.
    /// </summary>
    public class MEMapMoveRect
    {

        /// <summary>
        /// Neighbour directions run counterclockwise from the right, 60 degrees apart, so a value
        /// times HEX_ROT is its heading: Right 0, TopRight 60, TopLeft 120, Left 180, BottomLeft
        /// 240, BottomRight 300.
        /// </summary>
        public enum Direction
        {
            Right       = 0,    // 右
            TopRight        ,   // 右上
            TopLeft         ,   // 左上
            Left            ,   // 左
            BottomLeft      ,   // 左下
            BottomRight     ,   // 右下

            /// <summary>
            /// Count sentinel that ends the direction loop in CheckMoveRect; GetHex1Move has no
            /// case for it.
            /// </summary>
            DIRECTION_NUM,
        }


        ///
        /// 方向と時間の差分データ
        ///

        public struct DirPoint
        {
            /// <summary>
            /// Heading in degrees that the unit had on arriving at the hex.
            /// </summary>
            public float dir;
            /// <summary>
            /// Frames still left after arriving with that heading.
            /// </summary>
            public int tm;
            public DirPoint(float _dir, int _tm) {
                dir = _dir;
                tm = _tm;
            }
            public void Set(float _dir, int _tm) {
                dir = _dir;
                tm = _tm;
            }
        }


        ///
        /// 移動用データ
        ///

        public class MovePoint
        {
            public Vector2i         hex;                    // マップ番号
            /// <summary>
            /// One entry per distinct arrival heading; SetDirPoint keeps only the largest remaining
            /// time for each heading.
            /// </summary>
            public List<DirPoint>   dirList;                // ヘックスの各方向から来た場合の最短時間
            /// <summary>
            /// Set once CheckMoveRect has expanded the point, and cleared again by SetMovePoint
            /// when one of its headings gains time.
            /// </summary>
            public bool             calcFinish;             // 計算終了したか

            public MovePoint(Vector2i _hex, float _dir, int _tm)
            {
                dirList = new List<DirPoint>();
                dirList.Add(new DirPoint(_dir, _tm));
                hex = _hex;
                calcFinish = false;

            }
        }

        public const float              HEX_ROT = 60.0f;        // ヘックスの回転量
        public const float              HEX_SIZE = 64.0f;       // ヘックスの大きさ

        public float                    HexDistance;            // ヘックス横移動距離
        /// <summary>
        /// Centre distance to the four diagonal neighbours, the length of the (HEX_SIZE/2,
        /// HEX_SIZE*3/4) offset: sqrt(32² + 48²) ≈ 57.7 pixels.
        /// </summary>
        public float                    HexDistance2;           // ヘックス縦移動距離

        private MEMapData               m_MapData;              // マップデータ



        ///
        /// コンストラクタ
        ///

        public MEMapMoveRect()
        {
            // Left and right neighbours lie one full HEX_SIZE (64 pixels) apart.
            HexDistance = HEX_SIZE;
            HexDistance2 = Vector2.Distance(new Vector2(HEX_SIZE * 0.5f, HEX_SIZE * 0.75f), Vector2.zero);
        }


        ///
        /// マップデータを登録
        ///
        ///<param name="map_data">マップデータ</param>
        ///

        public void SetData(MEMapData map_data)
        {
            m_MapData = map_data;
        }


        ///
        /// 移動できる領域を求める
        ///
        ///<param name="move_speed">移動速度 (ピクセル/フレーム)</param>
        ///<param name="dir_speed">回転速度 (度数法/フレーム)</param>
        ///<param name="type">移動できるタイプ(複数指定可)</param>
        ///<param name="hex">現在位置マップ番号</param>
        ///<param name="dir">パンツァーの向き</param>
        ///<param name="tm">余り時間</param>
        ///<returns>移動できるマップ番号リスト</returns>
        ///

        public List<Vector2i> SearchMoveRect(float move_speed, float dir_speed, int type, Vector2i hex, float dir, int tm)
        {
            List<MovePoint> listPoint = new List<MovePoint>();

            // A zero speed would be a divisor in CalcDistSpeed and in the turn-time division, so
            // the search returns an empty list instead.
            if (move_speed == 0 || dir_speed == 0) {
                CMNDebug.Log("error zero speed !!!");
                return new List<Vector2i>();
            }

            // The start hex is seeded with the caller's heading and full time and is always part
            // of the result.
            listPoint.Add(new MovePoint(hex, dir, tm));

            // Counts expansion passes; after 100 further passes the loop stops and the points
            // found so far are returned.
            int count = 0;
            while (CheckMoveRect(listPoint, move_speed, dir_speed, type)) {

                // 無限ループ回避 (ただし、100回は大きめの評価ですけどね。)

                if (count >= 100) {
                    CMNDebug.Log("Loop Over !!!");
                    break;
                }
                count++;
            }


            List<Vector2i> result_list = new List<Vector2i>();
            bool jump_flg = false;

            // The result lists each reached hex once, in discovery order, with the start hex
            // first.
            foreach (MovePoint mp in listPoint) {
                if (!jump_flg) {
                    result_list.Add(mp.hex);
                }
                jump_flg = false;
            }

            return result_list;
        }


        ///
        /// 移動できる領域を求める
        ///
        ///<param name="listPoint">移動データリスト</param>
        ///<param name="move_speed">移動速度 (ピクセル/フレーム)</param>
        ///<param name="dir_speed">回転速度 (度数法/フレーム)</param>
        ///<param name="type">移動できるタイプ(複数指定可)</param>
        ///<returns>移動データが更新されたか</returns>
        ///

        private bool CheckMoveRect(List<MovePoint> listPoint, float move_speed, float dir_speed, int type)
        {
            bool is_update = false;

            // listPoint.Count is read on each step, so points appended during this pass by
            // SetMovePoint are expanded in the same pass.
            for (int i = 0; i < listPoint.Count; i++) {

                MovePoint mp = listPoint[i];

                if (!mp.calcFinish) {
                    float speed_rate = 1.0f;

                    // A hex missing from the map data leaves the origin speed rate at 1.0.
                    MEMapHex map = m_MapData.GetHexInfo(mp.hex);

                    if (map != null) {
                        // type is a bit mask of allowed terrain types, and bit map.type picks the
                        // rate: with type 0b101, terrain types 0 and 2 use map.speed and all
                        // others use map.diff_speed.
                        if ((type & (1 << map.type)) != 0) {
                            speed_rate = map.speed;
                        } else {
                            speed_rate = map.diff_speed;
                        }
                    }


                    // 各方向を処理する

                    for (Direction dir = Direction.Right; dir < Direction.DIRECTION_NUM; ++dir) {
                        // The rate of the hex being left goes in as hex_speed_rate; the
                        // neighbour's own rate is looked up inside CalcHexTime.
                        bool flg = CalcHexTime(listPoint, mp, GetHex1Move(mp.hex, dir), dir, move_speed, dir_speed, speed_rate, type);

                        if (flg)
                            is_update = true;

                    }

                }
                // Also set on already finished points; a point that SetMovePoint reopens after
                // this line stays open for the next pass.
                mp.calcFinish = true;
            }

            // True when at least one neighbour received a SetMovePoint call in this pass, which
            // keeps the search loop in SearchMoveRect running.
            return is_update;
        }



        ///
        /// 1マス分動かした結果を求める
        ///
        ///<param name="hex">元のマップ番号</param>
        ///<param name="dirType">移動方向</param>
        ///<returns>移動したマップ番号</returns>
        ///

        private Vector2i GetHex1Move(Vector2i hex, Direction dirType) {
            // Offset coordinates in which odd rows sit half a hex to the right. For example,
            // TopRight from (3,1) goes to (4,2), but from the even row (3,2) it goes to (3,3). A
            // negative odd y gives a remainder of -1, which still counts as odd.
            switch(dirType) {
                case Direction.Right:        return new Vector2i(hex.x + 1, hex.y);
                case Direction.TopRight:     return ((hex.y % 2) != 0 ? new Vector2i(hex.x + 1, hex.y + 1) : new Vector2i(hex.x, hex.y + 1));
                case Direction.TopLeft:      return ((hex.y % 2) != 0 ? new Vector2i(hex.x, hex.y + 1) : new Vector2i(hex.x - 1, hex.y + 1));
                case Direction.Left:         return new Vector2i(hex.x - 1, hex.y);
                case Direction.BottomLeft:   return ((hex.y % 2) != 0 ? new Vector2i(hex.x, hex.y - 1) : new Vector2i(hex.x - 1, hex.y - 1));
                case Direction.BottomRight: return ((hex.y % 2) != 0 ? new Vector2i(hex.x + 1, hex.y - 1) : new Vector2i(hex.x, hex.y - 1));
            }

            return null;
        }



        ///
        /// 1マス分動いた距離を調べる
        ///
        ///<param name="dirType">移動方向</param>
        ///<returns>距離</returns>
        ///

        private float GetHex1Dist(Direction dirType) {
            // Only horizontal steps span the full hex width; the four diagonal steps use
            // HexDistance2.
            switch(dirType) {
                case Direction.Right:
                case Direction.Left:
                    return HexDistance;
                default:
                    return HexDistance2;
            }
        }











        ///
        /// ヘックスの1マス分の移動時間を求める
        ///
        ///<param name="listPoint">移動データリスト</param>
        ///<param name="mp">移動データ</param>
        ///<param name="hex">移動先ヘックス番号</param>
        ///<param name="dirType">現在の方向</param>
        ///<param name="move_speed">移動速度 (ピクセル/フレーム)</param>
        ///<param name="dir_speed">回転速度 (度数法/フレーム)</param>
        ///<param name="hex_speed_rate">移動元のHexの速度倍率</param>
        ///<param name="type">移動できるタイプ</param>
        ///<returns>移動領域に含まれるか</returns>


        private bool CalcHexTime(List<MovePoint> listPoint, MovePoint mp, Vector2i hex, Direction dirType, float move_speed, float dir_speed, float hex_speed_rate, int type)
        {
            // Fractional modifier of the destination hex, added to 1.0 below: 0 keeps move_speed,
            // -0.5 halves it.
            float hex_speed_type_rate = 0.0f;

            MEMapHex map = m_MapData.GetHexInfo(hex);

            if (map != null) {
                // Impassable hexes and hexes outside the map data are never added to the reachable
                // set.
                if (map.no_entry) {                 // 進入不可ならば、終了にする。
                    return false;
                }
                if ((type & (1 << map.type)) != 0) {
                    hex_speed_type_rate = map.speed;
                } else {
                    hex_speed_type_rate = map.diff_speed;
                }
            } else {
                return false;
            }
            

            // 移動時間を求める

            // A destination rate of -1 or less gives no forward speed; the neighbour is never reached.
            if (hex_speed_type_rate <= -1.0f) {
                return false;
            }
            // The first half of the step uses the origin hex's rate and the second half uses the
            // destination's, rounded up to whole frames.
            int move_tm = (int)Math.Ceiling(CalcDistSpeed(dirType, move_speed * (1.0f + hex_speed_rate), move_speed * (1.0f + hex_speed_type_rate)));

            
            // 旋回時間を求める

            float dir_speed2 = dir_speed * (1.0f + hex_speed_rate);
            // An origin rate of -1 or less leaves no turning speed, so nothing is reachable from
            // this hex in any direction.
            if (dir_speed2 > 0) {
                DirPoint dp;
                // Picks the stored arrival heading that leaves the most time after turning to face
                // the step direction, and returns the turn angle for that heading.
                float rot_dist = CalcRotSpeed(out dp, mp.dirList, (float)dirType * HEX_ROT, dir_speed2);
                if (rot_dist >= 0) {
                    // Example: a 60-degree turn at 2 degrees per frame costs 30 frames.
                    int rotate_tm = (int)Math.Ceiling(rot_dist / dir_speed2);

                    // 次のHEXに移る時間を求める

                    int tm2 = dp.tm - (move_tm + rotate_tm);
                    
                    // Only a strictly positive remainder counts. For example, starting with 100
                    // frames at speed 4, rate 0 and heading 0, a Right step costs 8 + 8 frames and
                    // no turn, so (x+1, y) is stored with heading 0 and 84 frames.
                    if (tm2 > 0) {
                        return SetMovePoint(listPoint, new Vector2i(hex.x, hex.y), (float)dirType * HEX_ROT, tm2);
                    }

                }

            }


            return false;
        }




        ///
        /// 移動時間を求める
        ///
        ///<param name="dirType">方向Type</param>
        ///<param name="first_hex_speed">最初のHexの速度</param>
        ///<param name="next_hex_speed">次のHexの速度</param>
        ///<returns>移動時間 (フレーム)</returns>
        ///

        private float CalcDistSpeed(Direction dirType, float first_hex_speed, float next_hex_speed)
        {
            float c2 = first_hex_speed;
            float all_dist = GetHex1Dist(dirType);

            // Example: a Right step (64 pixels) at 4 pixels per frame takes ceil(32/4) = 8 frames
            // for the first half. At 5 pixels per frame it takes 7 frames, which already covers 35
            // pixels, so the second leg is shorter.
            int move_tm = (int)Math.Ceiling(all_dist * 0.5f / c2); // HEXのサイズの半分までの時間を求める
            float moved_dist = move_tm * c2;

            // The distance not covered by whole frames of the first speed is crossed at the
            // destination speed: 32 pixels at 2 pixels per frame adds 16 frames.
            int move_tm2 = (int)Math.Ceiling((all_dist - moved_dist) / next_hex_speed);

            return move_tm + move_tm2;
        }


        ///
        /// 回転時間を求める
        ///
        ///<param name="dp">移動データ</param>
        ///<param name="dirList">方向データリスト</param>
        ///<param name="dir">移動先に行くための方向角度</param>
        ///<param name="dir_speed">回転速度 (度数法/フレーム)</param>
        ///<returns>回転の差の値</returns>
        ///

        private float CalcRotSpeed(out DirPoint dp, List<DirPoint> dirList, float dir, float dir_speed)
        {
            int select = 0;
            float min = 180.0f;
            int max_tm = 0;

            for (int i = 0; i < dirList.Count; i++) {
                // The difference is folded to the shorter way round, 0 to 180 degrees: 300 against
                // 0 gives 60.
                float ang = Math.Abs(dirList[i].dir - dir);

                if (ang > 180) {
                    ang = 360 - ang;
                }

                int tm2 = dirList[i].tm - (int)Math.Ceiling((ang / dir_speed));

                // Example: entries (0°, 100 frames) and (120°, 110 frames) toward 60° at 2 degrees
                // per frame leave 70 and 80 frames, so the 120° entry is chosen with a 60-degree
                // turn. If no entry leaves a positive time, the first entry and 180 are returned.
                if (max_tm < tm2) {
                    max_tm = tm2;
                    min = ang;
                    select = i;
                }
            }

            // dp gets the chosen entry's stored time before turning; the caller subtracts both the
            // turn and the move costs from it.
            dp = new DirPoint(dirList[select].dir, dirList[select].tm);

            return min;
        }

        ///
        /// 移動データの登録
        ///
        ///<param name="listPoint">移動データリスト</param>
        ///<param name="hex">移動先</param>
        ///<param name="dir">方向</param>
        ///<param name="tm">余った時間</param>
        ///<returns>登録成功したか (true 成功)</returns>
        ///

        private bool SetMovePoint(List<MovePoint> listPoint, Vector2i hex, float dir, int tm)
        {
            // Points are matched by coordinates, so each hex appears once in listPoint.
            foreach (MovePoint point in listPoint) {
                if (point.hex.x == hex.x && point.hex.y == hex.y) {
                    // An existing hex is reopened for expansion only when its time for this
                    // heading improved; the method still returns true if there was no improvement.
                    if (SetDirPoint(point.dirList, dir, tm)) {
                        point.calcFinish = false;
                    }

                    return true;
                }
            }

            // New points start unfinished, so CheckMoveRect expands them in the current or the
            // next pass.
            listPoint.Add(new MovePoint(hex, dir, tm));

            return true;
        }



        ///
        /// 方向データを登録
        ///
        ///<param name="dirList">方向データリスト</param>
        ///<returns>更新されたならばtrueを返す</returns>
        ///

        private bool SetDirPoint(List<DirPoint> dirList, float dir, int tm)
        {
            for (int i = 0; i < dirList.Count; i++) {
                // Exact float comparison works because the headings stored here are always whole
                // multiples of HEX_ROT computed the same way.
                if (dirList[i].dir == dir) {
                    if (dirList[i].tm < tm) {
                        // DirPoint is a struct, so the copy is changed and written back into the
                        // list.
                        DirPoint p = dirList[i];
                        p.tm = tm;
                        dirList[i] = p;
                        return true;
                    } else {
                        return false;
                    }
                }
            }

            dirList.Add(new DirPoint(dir, tm));

            return true;
        }

    }
        
}
