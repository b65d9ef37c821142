/*
 * Serializable base data for a tank frame. It extends the common item record with the model id and
 * resource, a classification, a cost, base HP, the seat layout, model-level names, the country of
 * manufacture and a sell price. PanzerData builds on it: its frame HP and seat properties read hp
 * and crew, and its Name and ShortName read the model names rather than the inherited ones.
 */
using UnityEngine;
using System;

    
namespace LantaTec {
    //=========================================================================
    // 戦車フレームデータ
    //=========================================================================
    [Serializable]
    public class PanzerFrameData : ItemData {
        public int 		model_id;       // モデルID
        public string 	model_resource; // モデルリソース名
        public string	classification;	// 戦車分類名
        public int		cost;			// コスト
        /// <summary>
        /// The base HP, which PanzerData adds to its parts' HP when it computes MaxHp.
        /// </summary>
        public int		hp;				// 体力
        /// <summary>
        /// The seat layout; PanzerData sets it to an empty array on construction and reads it for
        /// SeatCount and GetSeatData.
        /// </summary>
        public SeatData[] crew;         // 席

        /// <summary>
        /// The tank's own name and short name, kept separate from the inherited item names that
        /// FrameName and FrameShortName return.
        /// </summary>
        public string name_model;       // 戦車名称(OP変更に伴い追加、2020/3/18)
        public string short_name_model; // 戦車略称(OP変更に伴い追加、2020/3/18)

        public string made_in;          // 製造国
        public int sell_price;          // 売却金額

        public string ModelResource { get { return model_resource; } }
    }
}
