/*
 * Shows a speech balloon that follows a target Transform and closes itself after a timed wait.
 * Open is a coroutine: it sets the text, opens through WindowBase, waits for an interval scaled by
 * the battle speed, then closes. It keeps following the target until the window is neither open
 * nor closing. LateUpdate moves the balloon onto the target each frame while a target is set.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// バトルメッセージ用UIコントローラ
/// </summary>
public class BattleMessageBalloonController : WindowBase, IWindowController
{
	#region メニュー操作[WindowBase]

	/// <summary>
	/// ウィンドウ表示
	/// 
	/// ・ウィンドウの開閉時に生じるアニメーションを処理する場合は、
	///   Open()メソッドをオーバーライドして実装するとよい。
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>
	/// ウィンドウ非表示
	/// 
	/// ・ウィンドウの開閉時に生じるアニメーションを処理する場合は、
	///   Close()メソッドをオーバーライドして実装するとよい。
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}
	#endregion

	#region パブリック設定項目

	[SerializeField]
	[DisplayName( "テキストラベル" )]
	private UILabel m_LabelMessage;

    /// <summary>メッセージを表示時間(秒)</summary>
    [DisplayName("セリフ表示時間(秒)")]
    [FloatClamp(0.0f)]
    public float showMessageInterval = 1.5f;	// 秒

    #endregion

    #region メッセージ
    /// <summary>
	/// メッセージ表示
	/// </summary>
	public System.Collections.IEnumerator Open( string message, Transform target )
	{
		// The text is set before opening, so the fade-in shows the new message.
		UILabelExtension.SafeText( m_LabelMessage, message );

		// 出現時に一瞬だけ前の情報が残るのでフェード表示は任せる(初期非表示)
		m_TargetTransform = target;
		base.Open();

		// 再生速度を反映
		this.myAnimation[ m_OpenAnimation.name ].speed = BattleData.animationSpeed;

		// Double speed halves the interval and slow speed doubles it, so 1.5 becomes 0.75 or 3.0.
		// If both are set, double speed wins.
		float interval = BattleData.doubleSpeed ? this.showMessageInterval / 2.0f : 
            BattleData.slowSpeed ? this.showMessageInterval * 2.0f : this.showMessageInterval;

		// 指定時間メッセージを表示し、指定時間が過ぎたら終了
		yield return new WaitForSeconds( interval );
		// The close animation's speed is applied right after Close is requested.
		this.Close( false );

		// 再生速度を反映
		this.myAnimation[ m_CloseAnimation.name ].speed = BattleData.animationSpeed;

		// フェード終了まで待ち
        while (this.IsOpen || this.IsClosing)
        {
            // Waits one frame per pass until the close fade has finished.
            yield return null;
        }
		// Following stops only after the fade, so the balloon stays on its target while it fades
		// out.
		m_TargetTransform = null;
	}
	#endregion

	private Transform m_TargetTransform;

	/// <summary>
	/// LateUpdate runs after all Update calls in a frame, so the balloon picks up any movement the
	/// target made that frame.
	/// </summary>
	private void LateUpdate()
	{
        if (null != m_TargetTransform)
        {
            this.transform.position = this.m_TargetTransform.position;
        }
    }
}
