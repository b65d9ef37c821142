/*
 * Drives the result screen for a tank gacha draw. SetData resets the base and turns auto skip off.
 * When given PanzerResultMovieData, it sets the main texture, the New icon, the rank text in the
 * rarity label and the rarity popup, skipping any view object that is not assigned. It queues no
 * actions and plays no voice, so Stop and IsPlaying behave exactly as in the base class.
 */
using UnityEngine;
using System;

namespace LantaTec.GachaMovie {

    //----------------------------------------------------------------------
    // ガチャムービー：リザルト(戦車)
    //----------------------------------------------------------------------
    [Serializable]
    public class PanzerResultMovie : GachaMovie {

        [DisplayName("メインテクスチャ")]
        public DWTexture mainTex;                       // メインテクスチャ
        [DisplayName("Newアイコン")]
        public GameObject newObj;                       // Newアイコン表示オブジェ
        [DisplayName("レアリティラベル")]
        public UILabel rarityLabel;                     // レアリティラベル
		[DisplayName("レア度ポップオブジェ")]
        public GameObject rarityPopupObj;                       // レアリティポップアップ

        //--------------------------------------------------------
        //  データ登録
        //--------------------------------------------------------
        public override void SetData(GachaMovieData _data)
        {
            this.Init();
            this.is_auto_skip = false;

            // The reset and the auto-skip flag are applied before this check, so null or wrongly
            // typed data still leaves the movie reset and non-skipping.
            if(_data == null) return;

            var data = _data as PanzerResultMovieData;
            if(data == null) return;

            if (mainTex != null)
            {
                mainTex.ChangeTexture(data.mainTex);                    // フレームテクスチャ
            }
            if(newObj != null)
            {
                newObj.SetActive(data.isNew);                           // Newアイコン表示
            }
            if (rarityLabel != null)
            {
                // The tank's rank is shown as plain text rather than as star objects.
                UILabelExtension.SafeText(rarityLabel, data.rank);      // 戦車ランク
            }
			if (rarityPopupObj != null)
            {
				// レアリティポップアップの表示有無
				GameObjectExtension.SafeActive(rarityPopupObj, data.enable_rarity_popup);
			}
        }
    }
}
