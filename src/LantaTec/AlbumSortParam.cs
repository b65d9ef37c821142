/*
 * Holds the two values an album sort works from: a school id that starts at zero and a character
 * short name.
 */
using UnityEngine;

namespace LantaTec
{
    //  アルバムソート
    public class AlbumSortParam
    {
        public int school_id    = 0;                                    // 学校情報
        public string short_name;                                       // キャラ
    }

}
