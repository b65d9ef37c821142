/*
 * Defines the data objects passed to each movie's SetData. The empty base type lets SetData accept
 * any of them. Each movie casts the argument to its own type and returns when the cast fails, so
 * passing the wrong kind leaves that movie reset but otherwise untouched. Start data carries the
 * textures, a voice group and an icon flag. Result data carries the main texture, a New flag, a
 * rarity count or rank text, and the rarity popup flag.
 */
using UnityEngine;

namespace LantaTec.GachaMovie {
    //----------------------------------------------------------------------
    // ガチャムービー：データ(基底)
    //----------------------------------------------------------------------
    public class GachaMovieData {
    }

    //----------------------------------------------------------------------
    // ガチャムービー：スタート(キャラ)
    //----------------------------------------------------------------------
    public class CharaStartMovieData : GachaMovieData {
        public Texture leftDoorFrontTex;                    // 左扉：正面テクスチャ
        public Texture leftDoorSideTex;                     // 左扉：側面テクスチャ
        public Texture rightDoorFrontTex;                   // 右扉：正面テクスチャ
        public Texture rightDoorSideTex;                    // 右扉：側面テクスチャ
        /// <summary>
        /// May be null; the movie then keeps the icon texture it already shows.
        /// </summary>
        public Texture charaIconTex;                        // キャラアイコンテクスチャ
        /// <summary>
        /// If its word is non-empty, the word fills the icon label. Its voice resource is played
        /// when CheckChara shows the icon.
        /// </summary>
        public VoiceDataGroup voiceGroup;                   // ボイスデータ
        /// <summary>
        /// Only when this is true does CheckChara show the icon and start the voice.
        /// </summary>
        public bool enableIcon;                             // アイコン有効化(表示可能状態化)
    }

    //----------------------------------------------------------------------
    // ガチャムービー：スタート(戦車)
    //----------------------------------------------------------------------
    public class PanzerStartMovieData : GachaMovieData {
        /// <summary>
        /// Applied to the movie's center background texture.
        /// </summary>
        public Texture centerBGTex;                         // 確定テクスチャ
        /// <summary>
        /// As with the character start data, null leaves the movie's current icon texture in place.
        /// </summary>
        public Texture charaIconTex;                        // キャラアイコンテクスチャ
        public VoiceDataGroup voiceGroup;                   // ボイスデータ
        /// <summary>
        /// Gates the icon and voice in the same way as the character start data.
        /// </summary>
        public bool enableIcon;                             // アイコン有効化(表示可能状態化)
    }

    //----------------------------------------------------------------------
    // ガチャムービー：リザルト(キャラ)
    //----------------------------------------------------------------------
    public class CharaResultMovieData : GachaMovieData {
        public Texture mainTex;                             // メインテクスチャ
        public bool isNew;                                  // Newアイコン表示
        /// <summary>
        /// The number of stars shown. Star objects at indexes below this value are switched on, so
        /// 0 hides them all and values above the star count show every star.
        /// </summary>
        public int rarity;                                  // レアリティ(★の数)
        /// <summary>
        /// Played when the data is set, and kept by the movie so that Stop can silence it; null
        /// means no voice.
        /// </summary>
        public CommonCharaVoiceList voice;                  // ボイスデータ
        /// <summary>
        /// Shows or hides the rarity popup object whenever the movie has one assigned.
        /// </summary>
        public bool enable_rarity_popup;                    // レア度ポップアップの表示有無
    }

    //----------------------------------------------------------------------
    // ガチャムービー：リザルト(戦車)
    //----------------------------------------------------------------------
    public class PanzerResultMovieData : GachaMovieData {
        public Texture mainTex;                             // メインテクスチャ
        public bool isNew;                                  // Newアイコン表示
        /// <summary>
        /// Shown as text in the rarity label, whereas the character result shows rarity with star
        /// objects.
        /// </summary>
        public string rank;                                 // 戦車ランク
        public bool enable_rarity_popup;                    // レア度ポップアップの表示有無
    }
}
