/*
 * Extends the friend profile with the time a request was made and the seconds, added to that time,
 * after which a response is no longer accepted.
 */
using UnityEngine;

namespace LantaTec {
    //　フレンドリクエストの情報
    public class FriendProfileRequestData : FriendProfileData
    {
        public string  request_time;                                // リクエストの時間
        public int     valid_to_sec;                                // 応答の有効期限（リクエストの時間に足す）
    }

}
