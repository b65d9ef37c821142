/*
 * Shows one character album entry in an unloading list. OnItemShow stores the entry's index, data
 * and click callback, passes the full character texture path to the base show routine, and greys
 * out unregistered entries. OnItemHide passes the same path to the hide routine. OnClickButton
 * forwards the stored data to the callback, and the static Compare orders entries by the sort mode
 * held in RuntimeData.
 */
using System;
using UnityEngine;
using LantaTec;

public class CharaAlbumListItem : CmnUnloadListItem<CharaAlbumListItem.Data>
{
    [SerializeField]
    [DisplayName("生徒画像")]
    private UITexture m_TexChara;

    [SerializeField]
    [DisplayName("ボタン")]
    private UIButton m_ButtonListItem;

    private int itemId;
    private AlbumCharaData m_AlbumData;
    private Action<AlbumCharaData> m_ClickButtonFunction;

    public struct Data { public bool selected; public int selectNumber; public AlbumCharaData data; public Action<AlbumCharaData> onClickFunction; }

    protected override void Awake()
    {
        // Set before base.Awake runs, so the base setup already has the character texture as its
        // main texture.
        m_MainTexture = m_TexChara;
        base.Awake();
    }

    protected override void OnItemShow(int index, Data item)
    {
        itemId = index;
        m_AlbumData = item.data;
        m_ClickButtonFunction = item.onClickFunction;

        // The path is built only when data is present.
        if (m_AlbumData != null)
        {
            string textureFilePath = AppUtil.GetPathCharaTexture(m_AlbumData.resource, ECharaTextureType.eFull, m_AlbumData.resource_type);
            OnItemShowFunc(textureFilePath);
        }

        if (m_AlbumData != null && m_TexChara != null && m_ButtonListItem != null)
        {
            // Both branches set both the button and the tint, so the look depends only on the
            // current entry: unregistered ones show a black silhouette and cannot be clicked.
            if (m_AlbumData.registered)
            {
                m_ButtonListItem.enabled = true;
                m_TexChara.color = Color.white;
            }
            else
            {
                m_ButtonListItem.enabled = false;
                m_TexChara.color = Color.black;
            }
        }
    }

    protected override void OnItemHide(int index, Data item)
    {
        if (item.data != null)
        {
            // The path is rebuilt from the hidden item's own data, not from m_AlbumData, with the
            // same arguments as OnItemShow, so both calls name the same texture.
            string textureFilePath = AppUtil.GetPathCharaTexture(item.data.resource, ECharaTextureType.eFull, item.data.resource_type);
            OnItemHideFunc(textureFilePath);
        }
    }

    protected override void OnItemRelease(int index, Data item)
    {
    }

    //╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍ Event Listener ╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍╍

    private void SelectedItem()
    {
        var count = parentAdapter.ItemCount;
        for (int i = 0; i < count; ++i)
        {
            // Data is a struct, so the indexer returns a copy; writing it back is what makes the
            // changed selected flag stick. Only the entry at itemId ends up selected.
            Data data = (Data)parentAdapter[i];
            data.selected = (i == itemId);
            parentAdapter[i] = data;
        }
    }

    public void OnClickButton()
    {
        if (m_ClickButtonFunction != null)
        {
            m_ClickButtonFunction(m_AlbumData);
        }
    }

    public static int Compare(Data x, Data y)
    {
        if (x.data == null || y.data == null)
        {
            return -1;
        }

        int xx = 0;
        int yy = 0;
        // Only the two date modes set keys here; any other mode leaves both at 0, so the item_id
        // then character_id tie-break decides, in ascending order.
        ESortTypeParam sortType = (ESortTypeParam)RuntimeData.PanzerCatalogSortTypeParam;
        bool upOrDown = true;
        switch (sortType)
        {
            case ESortTypeParam.eDateUp:
            case ESortTypeParam.eDateDown:
                xx = x.data.character_id;
                yy = y.data.character_id;
                upOrDown = (sortType == ESortTypeParam.eDateUp) ? true : false;
                break;
            default:
                break;
        }

        if (xx == yy)
        {
            xx = x.data.item_id;
            yy = y.data.item_id;

            if (xx == yy)
            {
                xx = x.data.character_id;
                yy = y.data.character_id;
            }
        }

        // 昇順・降順によっての結果の導出
        if (upOrDown == true)
        {
            if (xx < yy)
            {
                return -1;
            }
            if (xx > yy)
            {
                return 1;
            }
        }
        else
        {
            // Descending swaps the signs: with eDateDown and character_id 3 against 5, xx < yy
            // gives 1, so x sorts after y.
            if (xx < yy)
            {
                return 1;
            }
            if (xx > yy)
            {
                return -1;
            }
        }
        return 0;
    }
}
