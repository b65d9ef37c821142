/*
 * Request and response payloads for extending tank repair slots; the request adds no fields to its
 * base, while the response returns the new maximum and currency values.
 */
using UnityEngine;
using CrypGame;
using CrypData;

///リクエスト スロット拡張
[System.Serializable]
public class RequestData_ShopExtendTankRepairSlot : RequestData_Base
{
  	///<summary>インスタンス生成</summary>
	public RequestData_ShopExtendTankRepairSlot()
	{
 	}
}

///レスポンス スロット拡張
[System.Serializable]
public class ResponseData_ShopExtendTankRepairSlot : ResponseData_Base
{
  public int tank_repair_num_max;
  public int tank_repair_extend_vmoney_value;
  public LantaTec.ShopVMoneyData vmoney_data;
}
