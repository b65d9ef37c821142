/*
 * Controls the ready button: readyButtonEnabled switches the button and its glow effect together,
 * and a click is forwarded to clickReadyCallback. The effect object is assigned by
 * NotifyCreatePrefabEffectRing when its prefab is created.
 */
using System;
using UnityEngine;
using LantaTec.Model;
using LantaTec;

/// <summary>
/// バトル操作方獲得用UIコントローラ
/// </summary>
public class BattleOperationMenuController : WindowBase, IWindowController
{
  #region パブリック設定項目

  /// <summary>
  /// Assigned from code rather than in the inspector. While it is null, clicking the ready button
  /// does nothing.
  /// </summary>
  [HideInInspector]
  public Action clickReadyCallback;

  /// <summary>準備完了ボタンのアクティブ状況</summary>
  public bool readyButtonEnabled
  {
    // Returns false when no button is assigned.
    get { return ( null != m_ReadyButton ) ? m_ReadyButton.isEnabled : false; }
    set
    {
      if ( null != m_ReadyButton ) { m_ReadyButton.isEnabled = value; }
      // The glow follows the enabled state; before NotifyCreatePrefabEffectRing runs, there is no
      // effect object to switch.
      GameObjectExtension.SafeActive( m_ReadyButtonEffect, value );
    }
  }

  /// <summary>準備完了ボタン</summary>
    public GameObject readyButtonObj { get { return ( null != m_ReadyButton ) ? m_ReadyButton.gameObject : null; } }

    [SerializeField]
    [DisplayName( "準備完了ボタン" )]
    private UIButton m_ReadyButton;

    /// <summary>準備完了ボタンのエフェクト</summary>
    private GameObject m_ReadyButtonEffect;

    #endregion

    /// <summary>初期化</summary>
    public override void Awake()
	{
		base.Awake();
	}

	#region メニュー操作[WindowBase]

	/// <summary>ウィンドウ表示</summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>ウィンドウ非表示</summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}
	#endregion

  /// <summary>グローアニメ生成時呼び出し</summary>
  public void NotifyCreatePrefabEffectRing( LinkPrefab.SendParam param )
  {
    // Stores the created glow object so that readyButtonEnabled can show and hide it.
    m_ReadyButtonEffect = param.gmo;
  }

  /// <summary>準備完了ボタン選択時</summary>
  public void OnClickButtonReady()
  {
    // The callback is invoked only if one has been set.
    if ( null != clickReadyCallback )
    {
      clickReadyCallback();
    }
	}

	public void OnValueChangeVisibleButton( bool value )
	{
	}
}
