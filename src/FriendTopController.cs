/*
 * Drives the friend top menu window: SetData fills the header text, the player's friend code and
 * two "new" badges, and the three button handlers switch to the friend list, search or request
 * list submenus through the current scene. Enable and Disable show or hide the whole window
 * object.
 */
using UnityEngine;

public class FriendTopController : AppWindowBase, IWindowController
{
    [SerializeField]
    [DisplayName(@"フレンドコード")]
    UILabel m_uiFriendCode;

    [DisplayName(@"フレンドNEW")]
    [SerializeField] GameObject m_objFriendNew;

    [DisplayName(@"申請NEW")]
    [SerializeField] GameObject m_objRequestNew;

    public void Enable()
    {
        gameObject.SetActive(true);
    }
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="friendCode">Friend code.</param>
    /// <param name="friendNew">If set to <c>true</c> friend new.</param>
    /// <param name="requestNew">If set to <c>true</c> request new.</param>
    public void SetData( string friendCode, bool friendNew, bool requestNew )
    {
        // The header text is read from the "Friend" text table by id 130010 and set before
        // SettingMenu runs.
        m_MenuData.text = DrariLia.TextData.GetText( "Friend", 130010 );
        SettingMenu();

        m_uiFriendCode.SafeText( friendCode );
        // Each badge is shown only when its flag is true and hidden otherwise, so a later call
        // with false clears it.
        m_objFriendNew.SetActive( friendNew );
        m_objRequestNew.SetActive( requestNew );
    }

    /// <summary>
    /// フレンドリストボタンを押した
    /// </summary>
    public void OnClickButton_FriendList()
    {
        // The current scene must be an AppScene, since a failed cast gives null.
        AppScene tAppScene = DrariLia.SceneBase.Instance as AppScene;

        // The submenu id is passed as its int value.
        tAppScene.OpenMenuAnimWait( ( int )AppScene.eSUB_MENU.FRIEND_LIST, true, true );
    }

    /// <summary>
    /// フレンド検索ボタンを押した
    /// </summary>
    public void OnClickButton_FriendSearch()
    {
        AppScene tAppScene = DrariLia.SceneBase.Instance as AppScene;

        tAppScene.OpenMenuAnimWait( ( int )AppScene.eSUB_MENU.FRIEND_SEARCH, true, true );
    }

    /// <summary>
    /// フレンド申請一覧ボタンを押した
    /// </summary>
    public void OnClickButton_FriendOfferList()
    {
        AppScene tAppScene = DrariLia.SceneBase.Instance as AppScene;

        // Opens the friend request list submenu, with the same two flags as the other buttons.
        tAppScene.OpenMenuAnimWait( ( int )AppScene.eSUB_MENU.FRIEND_OFFERLIST, true, true );
    }
}
