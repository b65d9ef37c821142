/*
 * Base behaviour for windows that open and close with optional animation clips and, when
 * m_PopupEnable is set, stack as popups. Each popup opened raises the shared g_PopupZCount, lowers
 * its local Z by 100 and raises its UIPanel depths by 10000 per level, and links itself after the
 * current top through Prev and Next. Close runs a coroutine that waits for child button animations
 * and the close clip, calls the close callback and undoes the offsets, then either runs a reserved
 * Open or unlinks itself, hands the background back and deactivates or destroys the object. Awake
 * must run first so clips are registered before Open plays them.
 */
using UnityEngine;
using System.Collections;
using DrariLia;

/// <summary>
/// ウィンドウの基礎クラス。ほとんどのウィンドウはこのクラスを継承します
///</summary>
[RequireComponent(typeof(Animation))]
[ComponentOrder(typeof(Animation))]
public abstract class WindowBase : CMNBehaviour
{
 
    //定数
    public const float POPUP_Z_POS      = 100.0f;                                           //ポップアップのずらすZ値
    public const int POPUP_DEPTH        = 10000;                                            //ポップアップの深さ値

    /// <summary>
    /// Shared by every WindowBase; with g_PopupZCount it forms the popup stack that ResetPopup
    /// clears.
    /// </summary>
    private static WindowBase g_TopPopup;                                                  //最も手前のウィンドウ

    [BeginGroup("WindoBase Properties")]                                                   //ウィンドウのプロパティ定義
    [DisplayName("オープンアニメーション")]
    public AnimationClip    m_OpenAnimation;                                                //オープンアニメーション
    [DisplayName("クローズアニメーション")]
    public AnimationClip    m_CloseAnimation;                                               //クローズアニメーション
    [DisplayName("ポップアップフラグ"), EndGroup, Tooltip("有効だとZ値が100手前になる")]
    public bool             m_PopupEnable       = false;                                    //ポップアップフラグ

    public static int g_PopupZCount = 0;                                                    //ポップアップZカウント

    private int             m_PopupZPos         = 0;                                        //Zをずらした値
    protected bool          m_Open              = false;                                    //現在開いている
    protected bool          m_Opening           = false;                                    //現在開いている途中
    protected bool          m_Closing           = false;                                    //現在閉じている途中
    private bool            m_AddZEnable        = false;                                    //もうすでにポップアップ用にZをずらして処理をしているか

    protected System.Action m_OpenFunction;                                                 //オープン時に行われる関数
    protected System.Action m_CloseFunction;                                                //クローズ時に行われる関数
    protected System.Action m_TopUpdateFunction;                                            //最前列になるたび行われる関数（Escapeキー戻り用）

    private GameObject      m_BackGround        = null;                                     //背景オブジェクト

    protected bool          m_ReserveOpen       = false;                                    //予約オープン中

    protected Transform     myTransform;                                                    //トランスフォーム
    protected Animation     myAnimation;                                                    //アニメーションコンポーネント  
    protected UIPanel        myPanel;                                                        //UIに表示するために、Panelを取得する

    protected UIPanel           bgPanel;
    private WindowBase          m_PrePopup = null;                                          //自分の直前に開かれているポップアップ
    private WindowBase          m_NextPopup = null;                                         //自分の後に開かれているポップアップ
    private int                 m_bgLayer = 0;
    private int                 m_bgDepth = 0;

    /// <summary>
    /// 最も手前のポップアップ
    /// </summary>
    private WindowBase TopPopup
    {
        get {
            return g_TopPopup;
        }
        // Assigning a new top walks back through the Prev chain calling each window's
        // m_TopUpdateFunction, so every popup below the new top is called too, not only the top.
        set {
            g_TopPopup = value;
            if (g_TopPopup != null) {
                WindowBase tp = g_TopPopup;
                while (tp != null) {
                    if (tp.m_TopUpdateFunction != null)
                    {
                        tp.m_TopUpdateFunction.Invoke();
                    }
                    tp = tp.Prev;
                }
            }
        }
    }

    /// <summary>
    /// TopPopupのパブリックバージョン
    /// </summary>
    /// <value></value>
    public WindowBase topPopup
    {
        get {
            return g_TopPopup;
        }
    }

    /// <summary>
    /// 現在のウィンドウの開閉チェック、Open()を呼んだだけで開いてないので注意
    /// </summary>
    /// <returns></returns>
    public bool IsOpen
    {
        // Counts a window still playing its open clip as open, so a second Open during the
        // animation is rejected.
        get {
            return m_Open || m_Opening;
        }
    }

    /// <summary>
    /// 閉じている途中かチェック
    /// </summary>
    public bool IsClosing
    {
        get {
            return m_Closing;
        }
    }

    /// <summary>
    /// オープン時実行関数の設定
    /// </summary>
    /// <value>The open function.</value>
    public System.Action OpenFunction
    {
        set {
            m_OpenFunction = value;
        }
    }

    /// <summary>
    /// クローズ時実行関数の設定
    /// </summary>
    /// <value>The close function.</value>
    public System.Action CloseFunction
    {
        set {
            m_CloseFunction = value;
        }
    }

    /// <summary>
    ///最前列になるたび時実行関数の設定
    /// </summary>
    /// <value>The top update function.</value>
    public System.Action TopUpdateFunction
    {
        set {
            m_TopUpdateFunction = value;
        }
    }

    /// <summary>
    /// ウィンドウ背景オブジェクトの設定
    /// </summary>
    /// <value>The background.</value>
    public GameObject BackGround
    {
        get {
            return m_BackGround;
        }
        set {
            m_BackGround = value;
        }
    }

    public Animation Animation
    {
        get {
            return myAnimation;
        }
    }

    public WindowBase Prev
    {
        get {
            return m_PrePopup;
        }
        set {
            m_PrePopup = value;
        }
    }
    public WindowBase Next
    {
        get {
            return m_NextPopup;
        }
        set {
            m_NextPopup = value;
        }
    }

    public int BGLayer
    {
        get {
            return m_bgLayer;
        }
        set {
            m_bgLayer = value;
        }
    }
    public int BGDepth
    {
        get {
            return m_bgDepth;
        }
        set {
            m_bgDepth = value;
        }
    }

    /// <summary>
    /// Clears the shared count and top pointer but leaves each window's Prev and Next links as they
    /// are.
    /// </summary>
    public static void ResetPopup()
    {
        g_PopupZCount = 0;
        g_TopPopup = null;
    }

    public virtual void Awake()
    {
        //コンポーネントの取得
        myTransform = transform;
        myAnimation = GetComponent<Animation>();

        myPanel = this.gameObject.GetComponent<UIPanel>();

        //登録されているAnimationClipの取得と参照
        ConnectAllClip();
    }

    public virtual void Start()
    {
        //closingが何もわからないうちにtrueになっている事が多いのでここでfalseにしている、理由がわかっていない 
        m_Closing = false;
        //開始時ポップアップならポップアップに登録する
        if (myAnimation != null)
        {
            // A window whose Animation plays on its own is showing without Open having run, so it
            // registers as a popup here; the flag check skips windows already registered by Open.
            if (myAnimation.playAutomatically)
            {
                //特定条件下で、WindowBase論理でStart()してるはずなのに、 
                //AttachWindowBase後、Start前 に、このスクリプトのOpen()が既に呼ばれている場合
                //CheckPopup()重複発生リスクあり。 
                if (!m_Open && !m_Opening)
                    CheckPopup();
            }
        }
    }

    /// <summary>
    /// ウィンドウを開きます
    /// </summary>
    public virtual void Open()
    {
        //バックグラウンドがあるならばAWAKEと同時に生成されているはず、表示される
        if (m_BackGround != null)
        {
            // The background is shown and moved to this window's layer before the already-open
            // check, so a repeated Open still shows it.
            m_BackGround.SetActive(true);
            m_BackGround.SetLayer(this.gameObject.layer);
            BGLayer = m_BackGround.layer;
        }

        //開いていたら
        if (m_Open || m_Opening)
        {
            CMNDebug.LogWarning("すでに開いています:open = " + m_Open + ":opening = " + m_Opening + ":name = " + this.gameObject.name);
            return;
        }

        //閉じ中なら予約開始フラグを立てる。
        if (m_Closing)
        {
            // The reservation is consumed at the end of yieldClose, which calls Open again unless
            // the close is destroying the object.
            if (m_ReserveOpen)
            {
                CMNDebug.LogWarning("二重で予約しています:name = " + this.gameObject.name);
            }

            m_ReserveOpen = true;
            CMNDebug.LogWarning("Close中にOpenが呼ばれました、クローズが終わってから開きます。意図している場合は問題ありません。");
            return;
        }

        //閉じていたら
        this.gameObject.SetActive(true);
        m_Opening = true;
        // With an open clip the window stays in the opening state until yieldOpen sees the
        // Animation stop; without one it is open at once and the open callback runs synchronously,
        // before CheckPopup.
        if (m_OpenAnimation != null)
        {
            if (myAnimation != null)
            {
                myAnimation.Play(m_OpenAnimation.name);
            }
            StartCoroutine(yieldOpen());
        }
        else
        {
            m_Open = true;
            m_Opening = false;
            if (m_OpenFunction != null)
            {
                m_OpenFunction();
            }
        }

        //開始時ポップアップならポップアップに登録する
        CheckPopup();
    }

    /// <summary>
    /// 開き用のコルーチン
    /// </summary>
    /// <returns>The open.</returns>
    private IEnumerator yieldOpen()
    {
        // Polls once per frame. If Close began during the animation, m_Open stays false, yet the
        // open callback still runs.
        while (myAnimation != null && myAnimation.isPlaying)
        {
            yield return 0;
        }

        m_Opening = false;
        if (!m_Closing)
        {
            m_Open = true;
        }

        //アニメーションが終わったらスケールのずれをなおす
        transform.localScale = Vector3.one;

        if (m_OpenFunction != null)
        {
            m_OpenFunction();
        }
    }

    /// <summary>
    /// ウィンドウを閉じます
    /// </summary>
    /// <param name="deleteEnable">閉じた後にオブジェクトを破棄するか</param>
    public virtual void Close(bool deleteEnable = false)
    {
        //閉じていたら
        if (m_Closing)
        {
            CMNDebug.LogWarning("Close中にCloseが呼ばれました");
            return;
        }

        m_Open = false;
        m_Closing = true;

        //閉じているのでポップアップ数を減らす
        if (m_PopupEnable)
        {
            // The count drops as soon as Close is called, not when the close animation ends, and
            // is clamped at 0 if Close runs more often than the popup was registered.
            g_PopupZCount--;
            if (g_PopupZCount < 0)
            {
                g_PopupZCount = 0;
                CMNDebug.LogWarning("エラー：ポップアップカウントが0未満になりました！");
            }
        }

        //クローズしようとした瞬間にアクティブでなければスキップ
        if (gameObject.activeSelf)
        {
            // Coroutines cannot start on an inactive object, so then the close only clears
            // m_Closing; callbacks, offset restore and stack unlinking do not run.
            StartCoroutine(yieldClose(deleteEnable));
        }
        else
        {
            m_Closing = false;
        }


    }

    private IEnumerator yieldClose(bool deleteEnable)
    {
        //アニメーションの待機
        //ウィンドウ
        //とボタンの
        //アニメーションが終わるまで待つ
        yield return StartCoroutine(WaitButtonAnimation());

        if (myAnimation != null && (m_CloseAnimation != null))
        {
            //始まるアニメーションがあるなら
            myAnimation.Play(m_CloseAnimation.name);
            while (myAnimation.isPlaying)
            {
                yield return 0;
            }
        }

        //クローズの関数を呼ぶ
        if (m_CloseFunction != null)
        {
            m_CloseFunction();
        }

        //後に追加ポップアップがあった場合でも
        //Z値を戻しておかないと次のウィンドウが開いた時にズレる(CheckPopup()が呼ばれるため）
        CheckRestoreZ();

        m_Closing = false;
        // m_Closing is cleared first so the reopening Open does not reserve again; a reserved Open
        // is dropped when the close destroys the object.
        if (m_ReserveOpen && !deleteEnable)
        {
            m_ReserveOpen = false;
            Open();
        }
        else
        {
            //前のポップアップがバックグラウンドを触っていた場合は戻す。
            if (m_PopupEnable && (g_PopupZCount != 0))
            {
                // A popup that is not the top is spliced out by joining its neighbours; the top
                // instead gives the background Prev's saved depth and layer and makes Prev the
                // top, which calls the top-update functions. When the count is already 0 this is
                // skipped and ResetPopup clears the stack below.
                if (TopPopup != this)
                {
                    if (Prev != null)
                        Prev.Next = this.Next;
                    if (Next != null)
                        Next.Prev = this.Prev;
                }
                else
                {
                    if (Prev != null)
                    {
                        if ((m_BackGround != null) && (bgPanel != null))
                        {
                            bgPanel.depth = Prev.BGDepth;
                            m_BackGround.SetLayer(Prev.BGLayer);
                        }
                        TopPopup = Prev;
                    }
                }
            }

            // The shared background is hidden only once no popups remain, so it stays behind any
            // popup still open.
            if (m_BackGround != null && g_PopupZCount == 0)
            {
                m_BackGround.SetActive(false);
                ResetPopup();
            }
            else if (m_PopupEnable && g_PopupZCount == 0)
            {
                ResetPopup();
            }

            if (deleteEnable)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// ポップアップチェックを行う
    /// </summary>
    private void CheckPopup()
    {
        //ポップアップなら
        if (m_PopupEnable)
        {
            //前に開いているポップアップがある場合
            //zを戻しておく
            CheckRestoreZ();

            // Each registration takes the next level: the first popup gets level 1, Z minus 100
            // and child panel depths plus 10000; a second opened over it gets level 2, Z minus 200
            // and plus 20000.
            g_PopupZCount++;
            m_PopupZPos = g_PopupZCount;
            if (!m_AddZEnable)
            {
                //Zをずらす（DepthによってSpriteRend1以降のSprite化が大幅に遅れる事と、パーティクルはDepthでは奥行きが消えるので今回はこっち
                Vector3 pos = myTransform.localPosition;
                pos.z = pos.z - (m_PopupZPos * POPUP_Z_POS);
                myTransform.localPosition = pos;

                //Depth操作
                if (myPanel != null)
                {
                    int addDepth = m_PopupZPos * POPUP_DEPTH;

                    
                    //子供のDepthをポップアップの深さずらす
                    UIPanel[] renders = this.gameObject.GetComponentsInChildren<UIPanel>();
                    // GetComponentsInChildren includes this object's own UIPanel, so myPanel.depth
                    // is already raised when the background depth is taken from it below.
                    foreach (UIPanel render in renders)
                    {
                        render.depth = render.depth + addDepth;
                    }

                    //背景Panelの取得
                    if (m_BackGround != null)
                    {
                        if (bgPanel == null)
                            bgPanel = m_BackGround.GetComponent<UIPanel>();
                        //親のポップアップ又は背景-1
                        bgPanel.depth = myPanel.depth - 1;
                        // The background panel sits one below this popup's raised panel depth; the
                        // value is saved so that when a later popup on top closes it can restore
                        // it through Prev.BGDepth.
                        BGDepth = bgPanel.depth;
                    }

                }

                m_AddZEnable = true;
            }

            //★ポップアップしてきtがもうトップがある場合はToppopupをPrevに保存
            if (TopPopup != null)
            {
                // Stops a window that is already the top from linking to itself when it registers
                // again.
                if (TopPopup != this)
                {
                    TopPopup.Next = this;
                    Prev = TopPopup;
                }
            }

            TopPopup = this;
        }
    }


    private void CheckRestoreZ()
    {
        if (m_AddZEnable)
        {
            // Restoring uses the level stored when the offset was applied, not the current count,
            // so it undoes exactly what was added: a popup raised at level 2 subtracts 20000 from
            // each child panel depth and adds 200 to its Z.
            int addDepth = m_PopupZPos * POPUP_DEPTH;

            //子供のDepthをポップアップの深さ戻す
            UIPanel[] renders = this.gameObject.GetComponentsInChildren<UIPanel>();
            foreach (UIPanel render in renders)
            {
                render.depth = render.depth - addDepth;
            }

            //Zを戻す
            Vector3 pos = myTransform.localPosition;
            pos.z = pos.z + m_PopupZPos * POPUP_Z_POS;
            myTransform.localPosition = pos;
            m_AddZEnable = false;
        }
    }

    /// <summary>
    ///オープンクローズのアニメーションを繋げる
    /// </summary>
    public void ConnectAllClip()
    {
        if (myAnimation != null)
        {
            //オープンコネクト
            if (m_OpenAnimation != null)
            {
                //animationに使用予定のclipを登録
                bool connectFrag = true;
                // Iterating an Animation yields its AnimationStates; a clip is added only when no
                // state already has its name, because Play looks clips up by name.
                foreach (AnimationState aniState in myAnimation)
                {
                    if (aniState.name == m_OpenAnimation.name)
                    {
                        connectFrag = false;
                    }
                }

                if (connectFrag)
                {
                    myAnimation.AddClip(m_OpenAnimation, m_OpenAnimation.name);
                }
            }

            //クローズコネクト
            if (m_CloseAnimation != null)
            {
                //animationに使用予定のclipを登録
                bool connectFrag = true;
                foreach (AnimationState aniState in myAnimation)
                {
                    if (aniState.name == m_CloseAnimation.name)
                    {
                        connectFrag = false;
                    }
                }

                if (connectFrag)
                {
                    myAnimation.AddClip(m_CloseAnimation, m_CloseAnimation.name);
                }
            }
        }
    }

    /// <summary>
    /// ウィンドウオープンアニメーションが再生中かをチェック
    /// </summary>
    public bool CheckStartAnimation()
    {
        if (myAnimation != null)
        {
            if (m_OpenAnimation != null)
            {
                // True only while the open clip itself is playing; without an Animation or open
                // clip the result is always false.
                return myAnimation.IsPlaying(m_OpenAnimation.name);
            }
        }
        //演出なしで開く場合は何もせず開く
        return false;
    }

    public bool CheckCloseAnimation()
    {
        //非アクティブならfalse
        if (gameObject != null && gameObject.activeSelf == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// ウィンドウがアニメーションしているかをチェック
    /// </summary>
    /// <returns></returns>
    public bool CheckAnimation()
    {
        //オープン中
        if (m_Opening)
        {
            return true;
        }

        //クローズ中
        if (m_Closing)
        {
            return true;
        }

        return false;
    }

    //---------------------------------------------
    /// ChildButtonが入っている場合
    /// <summary>
    ///ボタンアニメーションが終わるまで待つ;
    /// </summary>
    /// <returns>The button animation.</returns>
    private IEnumerator WaitButtonAnimation()
    {
        //ChildButtonを子供から取得
        PlayAnimationTrigger[] list = this.gameObject.GetComponentsInChildren<PlayAnimationTrigger>();
        // The trigger list is taken once when closing starts; each frame checks whether any is
        // still playing, skipping destroyed ones, and exits on the first frame where none is.
        while (true)
        {
            bool isPlaying = false;
            //ひとつでもplayingならisPlayingはtrue
            if (list != null)
            {
                foreach (PlayAnimationTrigger trigger in list)
                {
                    if (trigger != null)
                    {
                        if (trigger.IsPlaying())
                        {
                            isPlaying = true;
                            break;
                        }
                    }
                }
            }

            //アニメーションが全部終わっていたら抜ける
            if (!isPlaying)
            {
                break;
            }

            yield return null;//アニメーション待機
        }
    }
}
