/*
 * Serializable records for present box mail. Each message holds its sender, subject, body,
 * validity, deadline, send time, the text shown for its receive limit, and its attachments. Each
 * attachment extends the item record with its mail id and the attached item's type number and id.
 */
using System;

namespace LantaTec {
    [Serializable]
    public class PresentBoxData {
		public int mail_id;				// メールID
		public string type;				// 種別(personal=一人宛て、event=イベント配布、limited=全員配布期限有り、permanent=全員配布期限無し、item_bag=アイテムBAGから受け取り)
		public int sender_id;			// 送信者ID
		public string sender_name;		// 送信者キャラ名
		public string subject;			// 件名
		public string body;				// 本文
		public int valid_days;			// メールの有効期限（日）
		public PresentAttachmentData[] attachment;	// 添付ファイル
		public int valid_to;			// メールの期日
		public int sent_date;			// 送信時間
		public string receive_limit_text; // 受取期限を画面に表示する時のテキスト
	}
	
	[Serializable]
    public class PresentAttachmentData : ItemData {
		public int mail_id;				// メールID
		public int data_type;			// 添付されているアイテム種別No
		public int data_id;				// 添付されているアイテムID
	}
}
