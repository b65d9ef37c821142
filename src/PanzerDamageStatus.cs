/*
 * Holds inspector references to six labels covering damage, being unable to sortie, repair in
 * progress, repair done and recovery time; it declares no methods.
 */
using UnityEngine;
using DrariLia;
using GarviToCS;

//
// パンツァーのダメージ表示
//
public class PanzerDamageStatus : CMNBehaviour
{
  //--------------------------------------------------

  // ステータスエリア
  [BeginGroup("ステータス")]
  [UnityEngine.SerializeField, DisplayName("ダメージラベル")]
  public UILabel    m_DamageLabel;
  
  [UnityEngine.SerializeField, DisplayName("出撃不可ラベル")]
  public UILabel    m_CanNotSallyTextLabel;

  [UnityEngine.SerializeField, DisplayName("修理中ラベル")]
  public UILabel    m_RepairLabel;

  [UnityEngine.SerializeField, DisplayName("修理完了ラベル")]
  public UILabel    m_RepairCompLabel;
  
  [UnityEngine.SerializeField, DisplayName("回復時間(テキスト)ラベル")]
  public UILabel    m_RepairTimeTextLabel;
  
  /// <summary>
  /// EndGroup here closes the inspector group opened by BeginGroup on m_DamageLabel.
  /// </summary>
  [UnityEngine.SerializeField, DisplayName("回復時間(値)ラベル"), EndGroup]
  public UILabel    m_RepairTimeValueLabel;

  //--------------------------------------------------
}
