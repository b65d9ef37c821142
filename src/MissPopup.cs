/*
 * Works like DamagePopup without a label or colors. PopupStart shows the object, plays the
 * Animation assigned in the Inspector at the battle speed, and waits for playback to end before
 * calling the optional callback and hiding itself.
 */
using UnityEngine;
using System.Collections;
using DrariLia;

public class MissPopup : CMNBehaviour
{
    [DisplayName("アニメーションインスタンス")]
    [SerializeField] Animation m_Animation;

    //アニメーションの終了時に呼び出すコールバック
    [HideInInspector]
    public System.Action animationFinishCallback;

    #region プロパティ

    /// <summary>
    /// アニメーション
    /// </summary>
    public Animation animation
    {
        get
        {
            return m_Animation;
        }
    }

    #endregion
    /// <summary>
    /// ポップの始動
    /// </summary>
    public void PopupStart()
    {
        // This must come before StartCoroutine, since an inactive object cannot start a coroutine.
        this.gameObject.SetActive(true);

        //再生キック
        this.animation.Play();
        this.animation[this.animation.clip.name].speed = BattleData.animationSpeed;

        //アニメーション終了を監視
        StartCoroutine(WaitAnimationEnd());
    }

    /// <summary>
    /// アニメーションの終了を監視
    /// </summary>
    IEnumerator WaitAnimationEnd()
    {
        // Checked once per frame, because yield return 0 resumes on the next frame.
        while (animation.isPlaying)
        {
            yield return 0;
        }

        //終了コールバック発火
        if (animationFinishCallback != null)
        {
            animationFinishCallback();
        }

        this.gameObject.SetActive(false);
    }

}
