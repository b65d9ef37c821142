/*
 * Plays the presentation for one tank being destroyed in battle. Play locks scene input and map
 * pinching, then pans the map to the target. It can show a finishing-blow cut-in for the
 * attacker's side, then plays a hit effect and a class-based sound and starts the target's
 * destruction. After that it shows a defeat announcement, with an optional drop-item animation
 * running alongside it, and then a defeat message voiced by the target. Cut-in objects are created
 * lazily under the scene's UI panel and cached in fields, so later calls reuse them. Waits and
 * animation speeds follow BattleData's double-speed and slow-speed flags, and input and pinching
 * are restored only when Play runs to its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

namespace Battle
{
    /// <summary>
    /// Component that holds the cut-in prefabs and runs the destruction sequence as a coroutine
    /// started by the caller.
    /// </summary>
    public class PanzerDestroyInvoke : CMNBehaviour
    {
        /// <summary>
        /// Prefab for the announcement played right after the target starts its destruction.
        /// </summary>
        [DisplayName("撃破アナウンスプレハブ"), DisallowNullOrEmpty]
        public GameObject cutinAnnouncePrefab;
        [DisplayName("敗北メッセージプレハブ"), DisallowNullOrEmpty]
        public GameObject cutinMessagePrefab;
        [DisplayName("ドロップアイテムプレハブ"), DisallowNullOrEmpty]
        public GameObject dropItemPrefab;
        /// <summary>
        /// The finishing-blow cut-in has one prefab per army side, chosen from the attacker's
        /// group.
        /// </summary>
        [BeginGroup("とどめカットインプレハブ"), DisplayName("左軍用"), SerializeField, DisallowNullOrEmpty]
        private GameObject m_CutinLastAttackPrefabLeft;
        [DisplayName("右軍用"), SerializeField, EndGroup, DisallowNullOrEmpty]
        private GameObject m_CutinLastAttackPrefabRight;

        /// <summary>
        /// Instances created from the prefabs on first use; they stay parented to the UI panel and
        /// are only toggled active between uses.
        /// </summary>
        private CutinDefeatAnnounce m_CutinDefeatAnnounce;
        private CutinDefeatMessage m_CutinDefeatMessage;
        private CutinLastAttack m_CutinLastAttackLeft;
        private CutinLastAttack m_CutinLastAttackRight;

        /// <summary>
        /// Coroutine; the caller should run it to completion, because input unlock and pinch
        /// re-enable happen only at its final steps.
        /// </summary>
        public IEnumerator Play(BattlePanzer target, BattlePanzer attacker, BattleHeaderController header)
        {

            // If either tank is null the coroutine ends at once and locks nothing.
            if (null != target && null != attacker)
            {
                var scene = SceneBase.Instance as AppScene;
                if (null != scene)
                {
                    scene.LockInput();
                }

                // Pinch zoom is turned off so the user cannot move the camera while it pans to the
                // target.
                BattleManager.mapControl.SetPinchEnable(false);

                // 指定パネルへの移動処理
                bool movingCallback = false;
                var movingStartTime = Time.time;
                // Longest wait for the pan before the finishing cut-in starts anyway: 1 s at
                // double speed, 2 s at slow speed, 1.5 s otherwise.
                var finishWaitTiime = BattleData.doubleSpeed ? 1f : BattleData.slowSpeed ? 2f : 1.5f;
                // Pan speed is 16 at double speed, 4 at slow speed and 8 otherwise; the callback
                // only raises a flag that the finishing cut-in polls.
                BattleManager.mapControl.SetMoving(
                    target.transform.localPosition,
                    BattleData.doubleSpeed ? 16f : BattleData.slowSpeed ? 4f : 8f,
                    delegate()
                    {
                        // Captured local, read by the wait loop below; if effects are skipped
                        // nothing reads it.
                        movingCallback = true;
                    },
                    true,
                    true
                );

                // With effects skipped, the whole finishing-blow cut-in and its voice are omitted,
                // but the pan has still been started.
                if (!BattleData.skipEffect)
                {
                    CutinLastAttack cutinLastAttack = null;
                    // Only the left group selects the left prefab; every other group value uses
                    // the right one.
                    if (attacker.group == LantaTec.EBattlePanzerGroup.left)
                    {
                        if (null == m_CutinLastAttackLeft)
                        {
                            // Setting parent keeps world position, so local position and scale are
                            // copied from the prefab afterwards to place it as authored inside the
                            // panel.
                            var go = CMNUtil.InstantiatePrefub(m_CutinLastAttackPrefabLeft, m_CutinLastAttackPrefabLeft.name);
                            go.transform.parent = SceneBase.Instance.UIPanel().transform;
                            go.transform.localPosition = m_CutinLastAttackPrefabLeft.transform.localPosition;
                            go.transform.localScale = m_CutinLastAttackPrefabLeft.transform.localScale;
                            m_CutinLastAttackLeft = go.GetComponent<CutinLastAttack>();
                            // Created inactive and shown later, after its data and textures are
                            // ready.
                            go.SetActive(false);
                        }
                        cutinLastAttack = m_CutinLastAttackLeft;
                    }
                    else
                    {
                        if (null == m_CutinLastAttackRight)
                        {
                            var go = CMNUtil.InstantiatePrefub(m_CutinLastAttackPrefabRight, m_CutinLastAttackPrefabRight.name);
                            go.transform.parent = SceneBase.Instance.UIPanel().transform;
                            go.transform.localPosition = m_CutinLastAttackPrefabRight.transform.localPosition;
                            go.transform.localScale = m_CutinLastAttackPrefabRight.transform.localScale;
                            m_CutinLastAttackRight = go.GetComponent<CutinLastAttack>();
                            go.SetActive(false);
                        }
                        cutinLastAttack = m_CutinLastAttackRight;
                    }

                    // A prefab without a CutinLastAttack component leaves the field null, and this
                    // step is skipped.
                    if (null != cutinLastAttack)
                    {
                        // The voice is looked up for the captain seat only.
                        var voiceData = attacker.GetVoiceData(10321, new LantaTec.ESeatType[] { LantaTec.ESeatType.eCaptain });
                        cutinLastAttack.SetData(attacker, voiceData);
                        // Waits for the scene's texture change to finish after SetData, before
                        // anything is shown.
                        yield return StartCoroutine(SceneBase.Instance.WaitChangeTexture());
                        // Stops waiting at whichever comes first, the pan callback or the time
                        // limit; for example, at normal speed a pan still running after 1.5 s no
                        // longer delays the cut-in.
                        while (!movingCallback && Time.time - movingStartTime < finishWaitTiime)
                        {
                            yield return 0;
                        }
                        SEPlayer.PlayOneShot("team_skill");
                        attacker.PlayVoice(voiceData, BattleCharaVoiceList.EVoicePriority.eEffect);
                        cutinLastAttack.gameObject.SetActive(true);
                        cutinLastAttack.Animation.Play();
                        // The clip speed is set right after Play so the cut-in follows the current
                        // battle speed.
                        cutinLastAttack.Animation[cutinLastAttack.Animation.clip.name].speed = BattleData.animationSpeed;
                        while (cutinLastAttack.Animation.isPlaying)
                        {
                            yield return 0;
                        }
                        cutinLastAttack.gameObject.SetActive(false);
                        // The sequence also waits for the attacker's voice, which may outlast the
                        // animation.
                        while (attacker.isVoicePlaying)
                        {
                            yield return 0;
                        }
                    }
                }

                // エフェクト再生
                BattleLogger.PutDestroyLog(target);
                if (!BattleData.skipEffect)
                {
                    // The hit effect and sound play only when effects are not skipped; logging and
                    // destruction below happen in every case.
                    CMNBehaviour<BattleManager>.Instance.PlayEffect("ef_c_hit_01", target, 0);
                    try
                    {
                        // classification is a string parsed to the enum; a string that fails to
                        // parse throws, and the catch below only logs, so just the sound is lost;
                        // a parsed value other than these three cases plays no sound.
                        var classification = (EPanzerClassification)System.Enum.Parse(typeof(EPanzerClassification), target.data.classification);
                        switch (classification)
                        {
                            case EPanzerClassification.light:
                                SEPlayer.PlayOneShot("light_panzer_hit");
                                break;
                            case EPanzerClassification.medium:
                                SEPlayer.PlayOneShot("middle_panzer_hit");
                                break;
                            case EPanzerClassification.heavy:
                                SEPlayer.PlayOneShot("heavy_panzer_hit");
                                break;
                        }
                    }
                    catch (System.Exception)
                    {
                        CMNDebug.LogWarning("convert panzer classification error. classification=" + target.data.classification + " target=" + target.ToString());
                    }
                    // Pause for the hit effect: 0.4, 1.2 or 0.8 s by speed mode.
                    yield return new WaitForSeconds(BattleData.doubleSpeed ? 0.4f : BattleData.slowSpeed ? 1.2f : 0.8f);
                }
                // Destruction starts after the hit effect, or at once when effects are skipped.
                target.StartDestroy();

                // ドロップアイテム
                var dropData = BattleData.GetDropItem(target);

                // カットイン
                if (null == m_CutinDefeatAnnounce)
                {
                    // Unlike the other cut-ins it is not deactivated here, since it is activated
                    // immediately below anyway.
                    var go = CMNUtil.InstantiatePrefub(cutinAnnouncePrefab, cutinAnnouncePrefab.name);
                    go.transform.parent = SceneBase.Instance.UIPanel().transform;
                    go.transform.localPosition = cutinAnnouncePrefab.transform.localPosition;
                    go.transform.localScale = cutinAnnouncePrefab.transform.localScale;
                    m_CutinDefeatAnnounce = go.GetComponent<CutinDefeatAnnounce>();
                }
                // If the prefab lacks a CutinDefeatAnnounce component, the drop is credited to the
                // header directly with no animation.
                if (null != m_CutinDefeatAnnounce)
                {
                    m_CutinDefeatAnnounce.SetData(target);
                    m_CutinDefeatAnnounce.gameObject.SetActive(true);

                    m_CutinDefeatAnnounce.Animation.Play();
                    m_CutinDefeatAnnounce.Animation[m_CutinDefeatAnnounce.Animation.clip.name].speed = BattleData.animationSpeed;

                    // A null dropData means nothing dropped for this target.
                    if (dropData != null)
                    {
                        var go = CMNUtil.InstantiatePrefub(dropItemPrefab, dropItemPrefab.name);
                        go.transform.parent = SceneBase.Instance.UIPanel().transform;
                        go.transform.localPosition = dropItemPrefab.transform.localPosition;
                        go.transform.localScale = dropItemPrefab.transform.localScale;

                        // Started without yield, so the drop animation runs alongside the
                        // announcement; the header count is updated only when that animation
                        // finishes, possibly after Play moves on.
                        StartCoroutine(WaitDropItemAnimation(go, dropData, header));
                    }


                    // Play continues only after the announcement animation ends.
                    while (m_CutinDefeatAnnounce.Animation.isPlaying)
                    {
                        yield return 0;
                    }
                    m_CutinDefeatAnnounce.gameObject.SetActive(false);
                }
                else
                {
                    if (dropData != null)
                    {
                        header.AddDropItemNum(dropData);
                    }
                }


                // With effects skipped, the defeat message and the target's voice are omitted.
                if (!BattleData.skipEffect)
                {
                    // カットイン
                    if (null == m_CutinDefeatMessage)
                    {
                        var go = CMNUtil.InstantiatePrefub(cutinMessagePrefab, cutinMessagePrefab.name);
                        go.transform.parent = SceneBase.Instance.UIPanel().transform;
                        go.transform.localPosition = cutinMessagePrefab.transform.localPosition;
                        go.transform.localScale = cutinMessagePrefab.transform.localScale;
                        m_CutinDefeatMessage = go.GetComponent<CutinDefeatMessage>();
                        go.SetActive(false);
                    }

                    if (null != m_CutinDefeatMessage)
                    {
                        // 会話
                        var voiceData = target.GetVoiceData(10307);
                        m_CutinDefeatMessage.SetData(target, voiceData);
                        // Same texture wait as for the finishing cut-in, so the message appears
                        // only once its data is ready.
                        yield return StartCoroutine(SceneBase.Instance.WaitChangeTexture());
                        target.PlayVoice(voiceData, BattleCharaVoiceList.EVoicePriority.eEffect);
                        m_CutinDefeatMessage.gameObject.SetActive(true);
                        m_CutinDefeatMessage.animation.Play();
                        m_CutinDefeatMessage.animation[m_CutinDefeatMessage.animation.clip.name].speed = BattleData.animationSpeed;
                        while (m_CutinDefeatMessage.animation.isPlaying)
                        {
                            yield return 0;
                        }
                        m_CutinDefeatMessage.gameObject.SetActive(false);
                        // Waits for the target's voice so the next action does not cut it off.
                        while (target.isVoicePlaying)
                        {
                            yield return 0;
                        }
                    }
                }

                // Closing pause before input returns: 0.3, 0.8 or 0.5 s by speed mode.
                yield return new WaitForSeconds(BattleData.doubleSpeed ? 0.3f : BattleData.slowSpeed ? 0.8f : 0.5f);

                if (null != scene)
                {
                    scene.UnLockInput();
                }
                // In the tutorial, pinching stays disabled after the sequence.
                if (!BattleData.isTutorial)
                {
                    BattleManager.mapControl.SetPinchEnable(true);
                }
            }
        }


        /// <summary>
        /// ドロップアイテムの演出を待つ
        /// </summary>
        /// <param name="go">ドロップ演出Prefubのgameobject</param>
        /// <param name="drop">ドロップアイテム</param>
        /// <param name="header">ヘッダー</param>
        /// <returns></returns>
        private IEnumerator WaitDropItemAnimation(GameObject go, BattleDropItemData drop, BattleHeaderController header)
        {
            var ditem = go.GetComponent<BattleDropItem>();
            // Rarity is passed to the drop object only when it has a BattleDropItem component; the
            // animation plays either way.
            if (null != ditem)
            {
                ditem.rarity = drop.rarity;
            }

            SEPlayer.PlayOneShot("item_drop");

            var anim = go.GetComponent<Animation>();
            anim.Play();
            // The clip speed follows BattleData.animationSpeed, like the cut-ins.
            anim[anim.clip.name].speed = BattleData.animationSpeed;

            while (anim.isPlaying) { yield return 0; }

            // The header count is added only after the animation ends, then the temporary object
            // is destroyed because a new one is made for each drop.
            header.AddDropItemNum(drop);
            Destroy(go);
        }
    }
}
