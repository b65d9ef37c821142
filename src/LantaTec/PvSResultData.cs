/*
 * Serializable result of a ranking event for the player. It holds their ranking position and the
 * position border reached, the event rank id with its text and border, the start and end of the
 * ranking range, and the rewards as item records.
 */
using UnityEngine;
using System;

namespace LantaTec
{
    [Serializable]
    public class PvSResultData
    {
        public int     ranking_position;                // プレーヤー順位
        public int     position_border;                 // 獲得順位ボーダー
        public int     event_rank;                      // イベント段位ID
        public string  rank_name;                       // 段位テキスト
        public int     rank_border;                     // 学園戦段位ボーダー
        public int     ranking_start;                   // ランキング開始位置
        public int     ranking_end;                     // ランキング終了位置
        public ItemData[] reward_list;                  // 報酬リスト
    }
}
