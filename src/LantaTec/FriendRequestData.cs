/*
 * Identifies one incoming friend request by the requester's user id, and records whether it has
 * been read; both default to unset.
 */
using UnityEngine;

//　フレンド申請の情報
namespace LantaTec
{
    public class FriendRequestData
    {
        public int      user_id = 0;                                // フレンド申請者のID
        public bool     is_read = false;                            // 既読フラグ
    }
}
