/*
 * Drives the result screen for a character gacha draw. SetData resets the base action list, turns
 * auto skip off and, when given CharaResultMovieData, fills in the views. It swaps the main
 * texture, shows or hides the New icon, lights one star object per rarity point, toggles the
 * rarity popup and starts the acquisition voice. It keeps that voice so that Stop can silence it
 * before the base class hides the root object. No actions are queued, so PlayAction does nothing
 * for this movie.
 */
using UnityEngine;
using System;

namespace LantaTec.GachaMovie {

    //----------------------------------------------------------------------
    // ガチャムービー：リザルト(キャラ)
    //----------------------------------------------------------------------
    [Serializable]
    public class CharaResultMovie : GachaMovie {

        [DisplayName("メインテクスチャ")]
        public DWTexture mainTex;                           // メインテクスチャ
        [DisplayName("Newアイコン")]
        public GameObject newObj;                           // Newアイコン表示オブジェ
        [DisplayName("レアリティ(★)")]
        public GameObject[] rarityArray;                    // レアリティ(★)オブジェ
        [DisplayName("レア度ポップオブジェ")]
        public GameObject rarityPopupObj;                   // レアリティポップアップオブジェ

        /// <summary>
        /// Set only when the data carries a voice. Stop uses it to cut the voice off; it stays null
        /// until a SetData supplies one.
        /// </summary>
        private CommonCharaVoiceList voiceData;             // ボイスデータ

        /// <summary>
        /// The voice is stopped first, and then the base class deactivates the root object.
        /// </summary>
        public override void Stop()
        {
            if (voiceData != null)
            {
                voiceData.Stop();
            }
            base.Stop();
        }

        //--------------------------------------------------------
        //  データ登録
        //--------------------------------------------------------
        public override void SetData(GachaMovieData _data)
        {
            this.Init();
            this.is_auto_skip = false;

            // Init and the auto-skip flag are applied before these checks, so null or wrongly
            // typed data still leaves the movie reset and non-skipping, with its views unchanged.
            if(_data == null) return;

            var data = _data as CharaResultMovieData;
            if(data == null) return;

            if (mainTex != null)
            {
                mainTex.ChangeTexture(data.mainTex);                    // フレームテクスチャ
            }
            if(newObj != null)
            {
                newObj.SetActive(data.isNew);                           // Newアイコン表示
            }
            if(rarityArray != null)
            {
                // Star i is shown only while i is below the rarity. With rarity 3 and five star
                // objects, indexes 0 to 2 show and 3 and 4 hide. A rarity of 0 hides them all, and
                // a rarity above the array length shows every star.
                for (int i = 0; i < rarityArray.Length; ++i)
                {
                    if (rarityArray[i] != null)
                    {
                        GameObjectExtension.SafeActive(rarityArray[i], i < data.rarity);         // レア度：星
                    }
                }
            }
			if(rarityPopupObj != null)
			{
				// ポップオブジェ
                GameObjectExtension.SafeActive(this.rarityPopupObj, data.enable_rarity_popup);
			}

            if (data.voice != null)
            {
                // Remembered so that Stop can halt this voice later. When later data has no voice,
                // the earlier reference is kept.
                voiceData = data.voice;
                voiceData.Play(CommonCharaVoiceList.EVoiceType.eGachaGet, -1, true, 1f);
            }
        }
    }
}
