/*
 * Drives the opening of a character gacha draw in two tap-driven steps. SetData resets the base,
 * marks the movie for auto skip, locks Resume, and queues ViewTap then CheckChara for the base
 * PlayAction to run one per call. It also sets the door textures, the character icon and its
 * speech label, and the voice group. ViewTap shows the tap prompt, plays its clips in sequence and
 * releases the Resume lock. CheckChara shows the character icon and starts its voice when the data
 * allowed it. While that voice plays, IsPlaying stays true, and Stop silences it before hiding the
 * root object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LantaTec.GachaMovie {

    //----------------------------------------------------------------------
    // ガチャムービー：スタート(キャラ)
    //----------------------------------------------------------------------
    [Serializable]
    public class CharaStartMovie : GachaMovie {

        [DisplayName("タップオブジェクト")]
        public GameObject tapObj;                           // タップ促進オブジェ
        [DisplayName("左扉：正面")]
        public DWTexture leftDoorFrontTex;                  // 左扉：正面テクスチャ
        [DisplayName("左扉：側面")]
        public DWTexture leftDoorSideTex;                   // 左扉：側面テクスチャ
        [DisplayName("右扉：正面")]
        public DWTexture rightDoorFrontTex;                 // 右扉：正面テクスチャ
        [DisplayName("右扉：側面")]
        public DWTexture rightDoorSideTex;                  // 右扉：側面テクスチャ
        [DisplayName("キャラアイコン(親)")]
  	    public GameObject charaIconObj;                     // キャラアイコン
        [DisplayName("キャラアイコン(テクスチャ)")]
  	    public DWTexture charaIconTex;                      // キャラアイコンテクスチャ
        [DisplayName("キャラアイコン(ラベル)")]
  	    public UILabel charaTextLabel;                      // キャラアイコンテキストラベル

        /// <summary>
        /// Copied from the data in SetData; CheckChara shows the icon only when this is true.
        /// </summary>
        private bool enableCharaIcon;                       // アイコン表示出来るかどうか
        /// <summary>
        /// Set by SetData and cleared by ViewTap, so a tap cannot resume the paused movie before
        /// the tap prompt has appeared.
        /// </summary>
        private bool lockResume;                            // Resume(タップ再開)出来るかどうか
        /// <summary>
        /// Stored by SetData even when null. IsPlaying, Stop and CheckChara each check it before
        /// use.
        /// </summary>
        private VoiceDataGroup voiceGroup;                  // ボイスデータ

        /// <summary>
        /// Ignored while locked. Once ViewTap has run, it restores the paused animations and
        /// particles through the base class and then hides the tap prompt, since the tap it asked
        /// for has happened.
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
                // A voice still playing counts as playing even after every animation has ended, so
                // a caller waiting on IsPlaying also waits for the spoken line to finish.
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
            // The voice is halted only if it is currently playing; the base class then hides the
            // root object either way.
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
            // Start movies flag themselves for auto skip, whereas both result movies clear this
            // flag.
            this.is_auto_skip = true;

            if(_data == null) return;

            var data = _data as CharaStartMovieData;
            if(data == null) return;

            // Resume is locked before the actions are queued; only ViewTap, the first action,
            // releases it.
            lockResume = true;

            // Order matters here. PlayAction runs one entry per call, so the first call shows the
            // tap prompt and the second shows the icon and starts the voice.
            actionList.Add(ViewTap);                        // タップ促進オブジェ表示
            actionList.Add(CheckChara);                     // キャラ画像があるかチェック

            // These four texture fields are used without a null check, so each must be assigned on
            // the movie.
            leftDoorFrontTex.ChangeTexture(data.leftDoorFrontTex);          // 左扉：正面
            leftDoorSideTex.ChangeTexture(data.leftDoorSideTex);            // 左扉：側面
            rightDoorFrontTex.ChangeTexture(data.rightDoorFrontTex);        // 右扉：正面
            rightDoorSideTex.ChangeTexture(data.rightDoorSideTex);          // 右扉：側面
            this.enableCharaIcon = data.enableIcon;                         // アイコン表示出来るか
            // The icon texture is replaced only when the data supplies one; otherwise the icon
            // keeps whatever texture it had before.
            if (data.charaIconTex != null)
            {
                charaIconTex.ChangeTexture(data.charaIconTex);              // キャラアイコン
            }
            // ボイスデータ
            if (data.voiceGroup != null && !string.IsNullOrEmpty(data.voiceGroup.voice_data.word))
            {
                // The label is filled only when the voice has a non-empty word; otherwise it keeps
                // its previous text. voice_data itself is read without a null check, so a voice
                // group passed in must carry one.
                UILabelExtension.SafeText(this.charaTextLabel, data.voiceGroup.voice_data.word);
            }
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
                // Clip names are gathered first. The first clip then plays at once and the rest
                // are queued, so with clips A, B and C the prompt plays A, then B, then C in that
                // order.
                List<string> list = new List<string>();
                // The result is used without a null check, so tapObj must carry an Animation
                // component.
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

            // Cleared even when tapObj is null, so once this action runs Resume is no longer
            // locked.
            this.lockResume = false;
        }

        //--------------------------------------------------------
        // 背景にキャラが乗っているか
        //--------------------------------------------------------
        public void CheckChara()
        {
            // Both the icon object and the data's enable flag are required; if either is missing,
            // this step neither shows the icon nor plays the voice.
            if (charaIconObj != null && this.enableCharaIcon)
            {
  	            GameObjectExtension.SafeActive(charaIconObj, true);            // アイコン表示

                if (voiceGroup != null)
                {
                    // voice_list is used here without a null check, so a voice group must come
                    // with one. The line played is the group's own voice resource.
                    voiceGroup.voice_list.Play(CommonCharaVoiceList.EVoiceType.eGachaAction, voiceGroup.voice_data.voice_resource, true, 1f);
                }
            }
        }
    }
}
