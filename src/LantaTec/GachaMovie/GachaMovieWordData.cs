using UnityEngine;

namespace LantaTec.GachaMovie {

    //----------------------------------------------------------------------
    // ガチャムービー：キャラセレクト：ボイス
    //----------------------------------------------------------------------
    [System.Serializable]
    public class GachaMovieWordData : SceneVoiceData
    {
    }
}
