/*
 * Shows one banner in a list. When the list shows an item, it stores the item's click handler and
 * banner data and has the current MypageScene download the banner image into m_Texture; a click
 * passes the stored banner data to the stored handler.
 */
using UnityEngine;
using System;
using DrariLia;
using LantaTec;
using LantaTec.Model;


public class MypageBannerItem : ListItemGeneric<MypageBannerItem.Data>
{
    /// <summary>
    /// バナーのテクスチャ
    /// </summary>
    [SerializeField, DisplayName("バナーのテクスチャ")]
    UITexture m_Texture;

    /// <summary>
    /// クリックしたときに実行
    /// </summary>
    System.Action<BannerData> m_ClickButtonFunction;

    /// <summary>
    /// バナーデータ
    /// </summary>
    BannerData m_BannerData;


    protected override void OnItemShow(int index, Data item)
    {
        m_ClickButtonFunction = item.onClickFunction;
        m_BannerData = item.data;

        // The download is started with no callback, so nothing runs when it finishes.
        LoadTexture(m_Texture, null);
    }


    protected override void OnItemHide(int index, Data item)
    {
    }


    protected override void OnItemRelease(int index, Data item)
    {
    }


    public void CreateItemIcon(LinkPrefab.SendParam param)
    {
    }


    /// <summary>
    /// バナーファイルダウンロード用URL取得
    /// </summary>
    string GetBannerURL ()
    {
        // Without banner data the URL stays empty. Otherwise it is the resource URL for
        // resource/banner/ plus the banner's resource name, with .png added only when that URL is
        // non-empty.
        string url = string.Empty;

        if (m_BannerData != null){

            string reqParam = "resource/banner/";
            string fileName = m_BannerData.resource;
            url = HttpMsgPackRequest.GetResourceUrl(reqParam + fileName);
            if (!string.IsNullOrEmpty(url))
            {
                url += ".png";
            }
        }

        return url;
    }


    void LoadTexture (UITexture tex, Action<UITexture> callback)
    {
        string url = GetBannerURL();
        // The download goes through the current scene, cast as MypageScene.
        var scene = SceneBase.Instance as MypageScene;
        scene.GetWWWFileTexture(url, tex, callback);
    }


    /// <summary>
    /// クリックしたときに実行
    /// </summary>
    public void OnClickButton ()
    {
        // A click does nothing when no handler was set.
        if (m_ClickButtonFunction != null){
            m_ClickButtonFunction(m_BannerData);
        }
    }

    /// <summary>
    /// アイテムデータ.
    /// </summary>
    public struct Data
    {
        /// <summary>
        /// クリック処理.
        /// </summary>
        public Action<BannerData> onClickFunction;
        /// <summary>
        /// アイテムデータ.
        /// </summary>
        public BannerData data;
    }



}
