/*
 * Extends the friend profile with two flags: whether the user is already a friend, and whether a
 * friend request has already been sent to them.
 */
using UnityEngine;

namespace LantaTec {
    //　フレンドの情報
    public class FriendProfileInfoData : FriendProfileData
    {
        public bool is_friend;                                      // フレンド済かどうか
        public bool is_request;                                     // フレンド登録申請済かどうか
    }

}
