/*
 * Empty request whose reply carries the present box entries as one PresentBoxData array.
 */
using System;
using LantaTec;

// プレゼントリスト取得要求
[Serializable]
public class RequestData_MypageGetPresentList : RequestData_Base {
} // RequestData_MypageGetPresentList

// プレゼントリスト取得応答
[Serializable]
public class ResponseData_MypageGetPresentList : ResponseData_Base {
		public PresentBoxData[]	presentData;
} // ResponseData_MypageGetPresentList
