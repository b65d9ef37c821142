/*
 * Shows a number on a UI label, tinted by whether it is damage or recovery, then plays this
 * object's Animation at the battle speed. A coroutine checks each frame until playback stops, then
 * calls the optional finish callback and hides the object. Awake must have cached the Animation
 * before PopupStart is called.
 */
using UnityEngine;
using System.Collections;
using DrariLia;

[RequireComponent(typeof(Animation))]
public class DamagePopup : CMNBehaviour
{
    public enum PopupType
    {
        Damage = 0,
        Recovery,
    }

    //ビジュアルデータ

    [SerializeField, DisplayName("数値ラベル"), DisallowNullOrEmpty]
    private UILabel m_UILabel = null;

    [SerializeField, DisplayName("ダメージ時の色")]
    private Color m_DamageColor = Color.white;

    [SerializeField, DisplayName("回復時の色")]
    private Color m_RecoverColor = Color.white;

    //制御データ

    //アニメーションの終了時に呼び出すコールバック
    [HideInInspector]
    public System.Action animationFinishCallback;

    //アニメーションコンポーネント
    Animation m_Animation;

    #region MonoBehaviour

    void Awake()
    {
        this.m_Animation = GetComponent<Animation>();
    }

    #endregion

    /// <summary>
    /// ポップの始動
    /// </summary>
    public void PopupStart(PopupType type, int value)
    {
        // White is kept for any value outside the two enum members, such as an int cast to
        // PopupType.
        var uiTextColor = Color.white;

        switch (type)
        {
        case PopupType.Damage:
            uiTextColor = this.m_DamageColor;
            break;

        case PopupType.Recovery:
            uiTextColor = this.m_RecoverColor;
            break;
        }

        this.m_UILabel.color = uiTextColor;
        this.m_UILabel.text = value.ToString();
        // The object is activated first, because a coroutine cannot be started on an inactive
        // GameObject.
        this.gameObject.SetActive(true);

        //再生キック
        this.m_Animation.Play();
        // The speed is set on the default clip's state after Play; for example, a speed of 2
        // halves the playback time.
        this.m_Animation[this.m_Animation.clip.name].speed = BattleData.animationSpeed;

        //アニメーション終了を監視
        StartCoroutine(WaitAnimationEnd());
    }

    /// <summary>
    /// アニメーションの終了を監視
    /// </summary>
    IEnumerator WaitAnimationEnd()
    {
        while (m_Animation.isPlaying)
        {
            yield return 0;
        }

        //終了コールバック発火
        if (animationFinishCallback != null)
        {
            animationFinishCallback();
        }

        // The callback runs while the object is still active; deactivating it afterwards also
        // stops this coroutine.
        this.gameObject.SetActive(false);
    }
}
