/*
 * Drives the opening of a tank gacha draw through the same two-step tap sequence as the character
 * start movie, using one center background texture in place of the door textures. SetData resets
 * the base, marks the movie for auto skip, and locks both Resume and is_locking. It then queues
 * ViewTap and CheckChara for PlayAction, and sets the textures, speech label and voice group.
 * ViewTap releases both locks after starting the tap prompt. CheckChara shows the icon and voice
 * if the data allows it. A voice still playing keeps IsPlaying true, and Stop halts it before
 * hiding the root.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LantaTec.GachaMovie {

    //----------------------------------------------------------------------
    // ガチャムービー：スタート(戦車)
    //----------------------------------------------------------------------
    [Serializable]
    public class PanzerStartMovie : GachaMovie {

        [DisplayName("タップオブジェクト")]
        public GameObject tapObj;                           // タップ促進オブジェ
        [DisplayName("確定テクスチャ")]
        public DWTexture centerBGTex;                       // 背景テクスチャ
        [DisplayName("キャラアイコン(親)")]
  	    public GameObject charaIconObj;                     // キャラアイコン
        [DisplayName("キャラアイコン(テクスチャ)")]
  	    public DWTexture charaIconTex;                      // キャラアイコンテクスチャ
        [DisplayName("キャラアイコン(ラベル)")]
  	    public UILabel charaTextLabel;                      // キャラアイコンテキストラベル

        /// <summary>
        /// Taken from the data's icon flag; CheckChara checks it before showing the icon or playing
        /// the voice.
        /// </summary>
        private bool enableCharaIcon;                       // アイコン表示出来るかどうか
        /// <summary>
        /// Locked in SetData and unlocked by ViewTap, so an early tap cannot resume playback before
        /// the prompt appears.
        /// </summary>
        private bool lockResume;                            // Resume(タップ再開)出来るかどうか
        /// <summary>
        /// May be null; every use below checks it first.
        /// </summary>
        private VoiceDataGroup voiceGroup;                  // ボイスデータ

        /// <summary>
        /// Does nothing until ViewTap has unlocked it. After that, it resumes the paused animations
        /// and particles and hides the tap prompt.
        /// </summary>
        public override void Resume()
        {
            if (lockResume) return;

            base.Resume();
            if (tapObj != null)
            {
                GameObjectExtension.SafeActive(tapObj, false);
            }
        }

        /// <summary>
        /// 再生中か
        /// </summary>
        public override bool IsPlaying
        {
            get
            {
                // Reports playing while the character's voice runs, even if the animations have
                // finished.
                if (voiceGroup != null && voiceGroup.voice_list != null
                && voiceGroup.voice_list.isPlaying)
                {
                    return true;
                }

                return base.IsPlaying;
            }
        }

        public override void Stop()
        {
            // Only a voice that is playing is stopped; the base class then deactivates the root
            // object.
            if (voiceGroup != null && voiceGroup.voice_list != null
            && voiceGroup.voice_list.isPlaying)
            {
                voiceGroup.voice_list.Stop();
            }
            base.Stop();
        }

        //--------------------------------------------------------
        //  データ登録
        //--------------------------------------------------------
        public override void SetData(GachaMovieData _data)
        {
            this.Init();
            // Flags the start movie for auto skip; the result movies set this flag to false.
            this.is_auto_skip = true;

            if(_data == null) return;

            var data = _data as PanzerStartMovieData;
            if(data == null) return;

            // This movie also raises is_locking, which the base class exposes through isLocking;
            // both flags stay set until ViewTap runs.
            lockResume = true;
            this.is_locking = true;

            // PlayAction runs one queued entry per call: the first shows the tap prompt and frees
            // the locks, and the second shows the icon and starts the voice.
            actionList.Add(ViewTap);                        // タップ促進オブジェ表示
            actionList.Add(CheckChara);                     // キャラ画像があるかチェック

            // Used without a null check, so the center texture field must be assigned on the
            // movie.
            centerBGTex.ChangeTexture(data.centerBGTex);                    // 確定テクスチャ
            this.enableCharaIcon = data.enableIcon;                         // アイコン表示出来るか
            // A missing icon texture leaves the previous one in place.
            if (data.charaIconTex != null)
            {
                charaIconTex.ChangeTexture(data.charaIconTex);              // キャラアイコン
            }
            // ボイスデータ
            if (data.voiceGroup != null && !string.IsNullOrEmpty(data.voiceGroup.voice_data.word))
            {
                // Written only for a non-empty word, so the label keeps its old text otherwise.
                // voice_data is dereferenced unchecked and must be present.
                UILabelExtension.SafeText(this.charaTextLabel, data.voiceGroup.voice_data.word);
            }
            // Kept even when null, for IsPlaying, Stop and CheckChara to consult.
            voiceGroup = data.voiceGroup;                                   // ボイスデータ
        }

        //--------------------------------------------------------
        // タップ促進オブジェ表示
        //--------------------------------------------------------
        public void ViewTap()
        {
            // タップ促進オブジェ表示
            if (tapObj != null)
            {
                GameObjectExtension.SafeActive(tapObj, true);
                // With clips A, B and C on the prompt, A plays immediately and B and C are queued
                // to follow in that order.
                List<string> list = new List<string>();
                // tapObj must carry an Animation component, since the result is used without a
                // null check.
                Animation anime = tapObj.GetComponent<Animation>();
                foreach (AnimationState ani in anime)
                {
                    list.Add(ani.name);
                }
                int index = 0;
                foreach (string name in list)
                {
                    if (index == 0)
                    {
                        anime.Play(name);
                    }
                    else
                    {
                        anime.PlayQueued(name);
                    }
                    ++index;
                }
            }

            // Both locks are released whether or not tapObj exists, so the movie cannot stay
            // locked once this step has run.
            this.lockResume = false;
            this.is_locking = false;
        }

        //--------------------------------------------------------
        // 背景にキャラが乗っているか
        //--------------------------------------------------------
        public void CheckChara()
        {
            if (charaIconObj != null && this.enableCharaIcon)
            {
                // Shown only when the icon object exists and the data enabled it.
                GameObjectExtension.SafeActive(charaIconObj, true);            // アイコン表示

                if (voiceGroup != null)
                {
                    // voice_list is called without a null check, so any voice group supplied must
                    // include it.
                    voiceGroup.voice_list.Play(CommonCharaVoiceList.EVoiceType.eGachaAction, voiceGroup.voice_data.voice_resource, true, 1f);
                }
            }
        }
    }
}
