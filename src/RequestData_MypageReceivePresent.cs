/*
 * Sends a list of present IDs to claim together; the reply carries the presents received, the
 * present box list and the current count.
 */
using System;
using LantaTec;

// プレゼント一括受取要求
[Serializable]
public class RequestData_MypageReceivePresent : RequestData_Base {
		public int[]				mail_id_list;				// プレゼントIDリスト
} // RequestData_MypageReceivePresent

// プレゼント一括受取応答
[Serializable]
public class ResponseData_MypageReceivePresent : ResponseData_Base {
		public PresentBoxData[]		mail_list_success;			// 受け取り成功したプレゼントデータ
		public PresentBoxData[]		mail_list;					// プレゼントボックス情報
		public int					mail_num;					// 現在のギフトの量
} // ResponseData_MypageReceivePresent
