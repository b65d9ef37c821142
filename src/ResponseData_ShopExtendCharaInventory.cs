/*
 * Response payload giving the maximum card count before and after the extension, plus currency
 * data.
 */
using UnityEngine;
using System;
using CrypGame;
using CrypData;

///レスポンス用データ エージェント枠拡張
[System.Serializable]
public class ResponseData_ShopExtendCharaInventory : ResponseData_Base
{
  public int card_num_max_before;
  public int card_num_max_after;
  public LantaTec.ShopVMoneyData vmoney_data;
}
