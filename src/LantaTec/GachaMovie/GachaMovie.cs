/*
 * Base class for the gacha movie screens. It owns the root object, which Play activates and Stop
 * deactivates. It holds a queue of step actions that PlayAction runs one per call. It also keeps
 * the Animation and ParticleSystem lists that Pause freezes and Resume restarts, recording each
 * animation's elapsed time so playback continues from the same point. Subclasses call Init at the
 * start of SetData and then fill actionList; until Init has run there is no list, and PlayAction
 * does nothing. IsPlaying treats a pause, or any non-looping animation still running under the
 * root, as playing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LantaTec.GachaMovie {

    //----------------------------------------------------------------------
    // ガチャムービー：基底
    //----------------------------------------------------------------------
    [Serializable]
    public class GachaMovie {
        public GameObject         obj;

        /// <summary>
        /// The animations frozen by Pause. Resume relies on this array keeping the same non-null
        /// entries between the two calls, because times are matched to them by position.
        /// </summary>
        public Animation[]        waitAnimArray;    // 停止対象Animation
        public ParticleSystem[]   waitParticleArray;// 停止対象Particle
        /// <summary>
        /// Created fresh by Init and filled by subclasses; PlayAction runs each entry once, in
        /// order.
        /// </summary>
        protected List<Action>      actionList;       // 進行Action
        /// <summary>
        /// Position of the next action PlayAction will run; Init resets it to 0.
        /// </summary>
        private   int               actionIndex;      // 現在actionリスト index
        /// <summary>
        /// The elapsed time of each non-null entry in waitAnimArray, in array order. Pause records
        /// these times; Resume reads them and then drops the list.
        /// </summary>
        private   List<float>        pause_time_list;

        protected bool  is_pausing;                         // 一時停止中か？
        /// <summary>
        /// The base class never changes this flag; PanzerStartMovie sets it in SetData and clears
        /// it in ViewTap.
        /// </summary>
        protected bool  is_locking;                         // 描画中か？
        protected bool  is_waitAfterStart;                  // スキップ開始から、自動再生の予定があるか？
        protected bool is_auto_skip;

        public bool isPausing { get { return is_pausing; } }
        public bool isLocking { get { return is_locking; } }
        public bool isWaitAfterStart { get { return is_waitAfterStart; } }
        public bool isAutoSkip { get { return is_auto_skip; } }
        
        //--------------------------------------------------------
        //  再生中か
        //--------------------------------------------------------
        public virtual bool IsPlaying
        {
            get
            {
                // A paused movie reports itself as playing, so a caller waiting for the end does
                // not move on while playback is frozen.
                if (isPausing)
                {
                    return true;
                }

                // Only Animations on active objects under the root are found, because of the
                // default overload. Looping clips are ignored so that an idle loop cannot keep the
                // movie reporting as playing forever. obj, and each clip, are used without a null
                // check.
                Animation[] animeArray = obj.GetComponentsInChildren<Animation>();
                foreach(Animation a in animeArray)
                {
                    if(a != null && a.isPlaying && a.clip.wrapMode != WrapMode.Loop)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        //--------------------------------------------------------
        //  初期化
        //--------------------------------------------------------
        public virtual void Init()
        {
            // A new list replaces the old one, so actions queued by an earlier SetData are dropped
            // and the step index starts again at 0.
            actionIndex = 0;
            actionList = new List<Action>();
        }

        //--------------------------------------------------------
        //  再生
        //--------------------------------------------------------
        public virtual void Play()
        {
            GameObjectExtension.SafeActive(this.obj, true);
        }

        //--------------------------------------------------------
        //  停止
        //--------------------------------------------------------
        public virtual void Stop()
        {
            GameObjectExtension.SafeActive(this.obj, false);
        }

        //--------------------------------------------------------
        //  一時停止
        //--------------------------------------------------------
        public virtual void Pause() {
            // A second Pause is ignored. Animation.Stop rewinds the clips, so pausing again would
            // otherwise record the rewound times over the real ones.
            if (is_pausing) return;

            if (waitAnimArray != null && waitAnimArray.Length > 0) {
                // 一時停止に入る前に、再生経過時間を記録する
                pause_time_list = new List<float>();
                foreach (Animation a in waitAnimArray) {
                    if (a != null) {
                        // The time is read before Stop rewinds the clip. Only the Animation's
                        // default clip is recorded and later restored.
                        pause_time_list.Add(a[a.clip.name].time);
                        a.Stop();
                    }
                }
                // is_pausing becomes true only if at least one of the two lists is non-empty. A
                // movie with neither list never enters the paused state, and Resume then does
                // nothing.
                is_pausing = true;
            }
            if (waitParticleArray != null && waitParticleArray.Length > 0) {
                foreach (ParticleSystem a in waitParticleArray) {
                    if (a != null) {
                        // Passing true also pauses the particle system's child systems.
                        a.Pause(true);
                    }
                }
                is_pausing = true;
            }
        }

        //--------------------------------------------------------
        //  一時停止再開
        //--------------------------------------------------------
        public virtual void Resume() {
            // Without a prior Pause there are no recorded times, so Resume returns at once.
            if (!is_pausing) return;
            // 停止対象AnimationStateを再開
            if ( waitAnimArray != null && waitAnimArray.Length > 0) {
                // The index advances only for non-null animations, matching Pause, which appended
                // one time per non-null entry. With entries A, null and B, A reads time 0 and B
                // reads time 1.
                int index = 0;
                foreach (Animation a in waitAnimArray) {
                    if (a != null) {
                        // Restores the recorded time before Play, so the clip continues from where
                        // Pause stopped it rather than from the start.
                        a[a.clip.name].time = pause_time_list[index];
                        a.Play();
                        ++index;
                    }
                }
                // Dropped after use; the next Pause records a new list.
                pause_time_list = null;
            }
            // 停止対象ParticleSystemを再開
            if (waitParticleArray != null && waitParticleArray.Length > 0) {
                foreach (ParticleSystem a in waitParticleArray) {
                    if (a != null) {
                        a.Play(true);
                    }
                }
            }
            // Cleared even if both lists were empty, so the next Pause is accepted.
            is_pausing = false;
        }

        //--------------------------------------------------------
        //  データ登録
        //--------------------------------------------------------
        public virtual void SetData(GachaMovieData _data)
        {
            // The base class only resets; subclasses override this to cast the data to their own
            // type and queue their actions.
            Init();
        }

        //--------------------------------------------------------
        //  進行アクション
        //--------------------------------------------------------
        public void PlayAction()
        {
            // Returns without effect if Init has not run, if nothing was queued, or if every
            // action has already run, so extra calls past the end do nothing.
            if (actionList == null || actionList.Count == 0 || actionList.Count <= actionIndex)
            {
                return;
            }
            // A null entry is skipped, but it still uses up its step, because the index advances
            // either way.
            if (actionList[actionIndex] != null)
            {
                actionList[actionIndex]();
            }

            ++actionIndex;
        }
    }
}
