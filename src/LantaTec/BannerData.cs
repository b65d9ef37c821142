/*
 * A serializable banner record with an id, the resource name to display, and the scene name plus
 * parameter string the banner leads to.
 */
using System;

namespace LantaTec
{
    /// <summary>
    /// 汎用バナー
    /// </summary>
    [Serializable]
    public class BannerData
    {
        public int      id;
        public string   resource;                           // バナーリソース名
        public string   scene_name;                         // シーン名
        public string   param;                              // シーンパラム
    }
}
