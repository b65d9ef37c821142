/*
 * Empty request whose reply holds one flag that tells whether push notifications are suspended.
 */
using System;
using LantaTec;

// オプション設定値取得要求
[Serializable]
public class RequestData_OptionGetOption : RequestData_Base {
} // RequestData_OptionGetOption

// オプション設定値取得応答
[Serializable]
public class ResponseData_OptionGetOption : ResponseData_Base {
		public bool			pn_suspend;			// プッシュ通知を一時停止するか
} // ResponseData_OptionGetOption
