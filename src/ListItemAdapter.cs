/*
 * Presents a list of data entries as a paged grid inside an NGUI scroll view, and attaches item
 * components only to the lines near the visible area. There are two modes. When a prefab is set,
 * Create makes one container per entry and instantiates or reuses pooled prefab components on
 * demand. When no prefab is set, Start adopts the existing children as fixed items. Both paths run
 * Initialize, set ItemCount, build itemMatrix (line and slot to item index), then call
 * SetScrollBounds and Reposition to size the view and place containers. Each LateUpdate converts
 * the scroll position into Index, LineIndex and PageIndex, raises events, and hides or shows items
 * as lines enter or leave the drawn range. In loop mode, containers are shifted by whole multiples
 * of scrollSize so the content repeats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// リストアイテムを管理するコンポーネント
/// </summary>
[AddComponentMenu("VelveRix/UI/List Item Adapter")]
[ExecuteInEditMode]
public class ListItemAdapter : CMNBehaviour, IEnumerable
{
    #region 内包クラス
    /// <summary>
    /// Used both for the grid fill order (gridDir) and for the scroll axis (scrollDir); SetupMatrix
    /// and EditorReposition choose their fill pattern by comparing the two.
    /// </summary>
    public enum Direction
    {
        Horizontal = 0,     //!< 横方向
        Vertical,           //!< 縦方向
    }

    /// <summary>
    /// Any value other than None makes Initialize hook the scroll view's stop callbacks so
    /// OnStoppedMoving snaps to a line or page; PageFit also makes SetupMatrix round the matrix up
    /// to whole pages.
    /// </summary>
    public enum FitType
    {
        None = 0,           //!< なし
        LineFit,            //!< 行長辺サイズフィット
        PageFit,            //!< ページサイズフィット
    }

    /// <summary>
    /// One entry per data element. container is the Transform placed in the grid; item is the
    /// component currently attached under it, null while the entry is off screen and has none;
    /// unused marks a component that is hidden and queued in itemPool but still parented to this
    /// container; containerPosition is the base position recorded by Update or Start and offset in
    /// loop mode.
    /// </summary>
    public struct ItemData
    {
        public bool unused;                 //!< 未使用フラグ
        public int index;                   //!< 番号
        public object data;                 //!< データ
        public MonoBehaviour item;          //!< アイテム
        public Transform container;         //!< 親オブジェクト
        public Vector3 containerPosition;   //!< 親の初期座標
    }
    #endregion

#pragma warning disable 649
    /// <summary>
    /// When assigned, the adapter is driven by Create and builds its own containers; when null,
    /// Start takes over the existing children instead (see IsProgrammable).
    /// </summary>
    [SerializeField]
    private GameObject prefab;              //!< アイテムのプレハブ
    /// <summary>
    /// When true, LateUpdate calls scrollPanel.Refresh after pooled components have been moved to
    /// other containers during a frame.
    /// </summary>
    [SerializeField]
    private bool nguiWidgetUpdate;          //!< NGUIのウィジェットもスクロールさせる
    /// <summary>
    /// Wraps the index setters with modulo, turns off restrictWithinPanel and iOSDragEmulation in
    /// Initialize, and makes LateUpdate move containers by whole cycles of scrollSize.
    /// </summary>
    [SerializeField]
    private bool loop;                      //!< ループフラグ
    [SerializeField]
    private FitType fitType;                //!< 座標フィットの種類
    [SerializeField]
    private Direction gridDir;              //!< グリッドの進行方向
    [SerializeField]
    private float gridRowPadding = 0;       //!< グリッドの行間（Padding）
    [SerializeField]
    private float gridColumnPadding = 0;    //!< グリッドの列間（Padding）
    /// <summary>
    /// Gap after the last line of each page; used instead of the row or column padding by
    /// Reposition, and included in pageSize, lineLastSize and scrollSize.
    /// </summary>
    [SerializeField]
    private float gridPagePadding = 0;      //!< グリッドのページ間（margin）
    /// <summary>
    /// The four margins are subtracted from the bounds size in SetScrollBounds and used to offset
    /// and widen the clip region in EditorScrollPositioning.
    /// </summary>
    [SerializeField]
    private float gridLeftMargin = 0;       //!< グリッドの左マージン
    [SerializeField]
    private float gridRightMargin = 0;      //!< グリッドの右マージン
    [SerializeField]
    private float gridBottomMargin = 0;     //!< グリッドの下マージン
    [SerializeField]
    private float gridTopMargin = 0;        //!< グリッドの上マージン
#pragma warning restore 649

    /// <summary>
    /// Axis the list scrolls along. With Horizontal, a line is a column of gridRowCount cells; with
    /// Vertical, a line is a row of gridColumnCount cells.
    /// </summary>
    [SerializeField]
    private Direction scrollDir = Direction.Vertical;   //!< グリッドの行列方向
    /// <summary>
    /// ConvertGrid overwrites this and gridHeight with the UIGrid cell size when a UIGrid is
    /// present.
    /// </summary>
    [SerializeField]
    private float gridWidth = 10;           //!< グリッドのセルの幅
    [SerializeField]
    private float gridHeight = 10;          //!< グリッドのセルの高さ
    /// <summary>
    /// gridRowCount times gridColumnCount cells make one page; ItemCount divides by this product to
    /// get PageCount.
    /// </summary>
    [SerializeField]
    private int gridRowCount = 1;           //!< グリッドのセルの行数
    [SerializeField]
    private int gridColumnCount = 1;        //!< グリッドのセルの列数
    /// <summary>
    /// Checked by the Index setter, which plays audioName through SEPlayer every time Index
    /// changes.
    /// </summary>
    [SerializeField]
    private bool scrollSound = true;        //!< スクロールサウンド
    [SerializeField]
    private string audioName = "swipe";     //!< 再生オーディオ名

    /// <summary>
    /// Null before Create or Start has run and after Clear or OnDestroy; most members index into it
    /// directly.
    /// </summary>
    ItemData[] items;                   //!< アイテムデータのリスト
    /// <summary>
    /// itemMatrix[line, slot] holds an item index or -1 for an empty slot; it has LineCount rows,
    /// or whole pages of rows under PageFit, and ItemPerLine columns.
    /// </summary>
    int[,] itemMatrix = new int[0, 0];  //!< アイテム（行列）
    UIPanel scrollPanel;                //!< スクロールパネル
    CMNUIScrollView scrollView;         //!< スクロールビュー
    Transform scrollTrans;              //!< スクロールビューのトランスフォーム
    /// <summary>
    /// Indices of entries whose component is hidden and may be moved to another container. An entry
    /// can be reshown before it is dequeued, so LateUpdate skips dequeued indices whose unused flag
    /// is already cleared.
    /// </summary>
    Queue<int> itemPool;                //!< アイテムプール

    /// <summary>
    /// oldLineMin and oldLineMax hold the line range drawn by the last LateUpdate; resetting them
    /// to 0 and -1 makes the next pass redraw the whole range without hiding anything first.
    /// </summary>
    int oldLineMin;                     //!< 行数の最小値
    int oldLineMax = -1;                //!< 行数の最大値

    /// <summary>
    /// Set once by Initialize; every scroll method returns early until it is true.
    /// </summary>
    bool isInitialized;                 //!< 初期化フラグ
    /// <summary>
    /// Set by OnEnable during play; the smooth and paged scroll methods require it.
    /// </summary>
    bool isStarted;                     //!< 起動フラグ
    /// <summary>
    /// Cleared by Create and Sort so that the next Update records the positions Reposition gave the
    /// containers; loop offsets in LateUpdate are applied only after that.
    /// </summary>
    bool isContainerInitialized;        //!< 親オブジェクトの初期化フラグ

    /// <summary>
    /// Length of one page along the scroll axis, including the page padding.
    /// </summary>
    float pageSize;                     //!< ページの大きさ
    float lineSize;                     //!< 行の大きさ（パディング込み）
    float lineLastSize;                 //!< 行の大きさ（ページ間の余白込み）
    /// <summary>
    /// Length of one loop cycle: the whole content plus one page padding, so the first line follows
    /// the last at page-padding distance.
    /// </summary>
    float scrollSize;                   //!< スクロールビューの大きさ（ページ間の余白込み）
    /// <summary>
    /// Largest scroll value when not looping; it is the bounds size minus the clip size plus both
    /// soft edges.
    /// </summary>
    float scrollValueLimit;             //!< スクロールの上限値

    /// <summary>
    /// Target line for MoveScrollByLine. LateUpdate resyncs it to the current line only while no
    /// SpringPanel is running, so repeated moves during a spring add up.
    /// </summary>
    int smoothTarget;                   //!< スクロールのスムージング目標行数
    /// <summary>
    /// Line number taken straight from the scroll position, before the LineIndex setter wraps or
    /// clamps it; the drawn range is centred on it.
    /// </summary>
    int rawLineIndex;                   //!< 行の見栄えを考慮しないインデックス

    /// <summary>
    /// Both limit flags start true, so the first LateUpdate that finds the view away from an edge
    /// raises OnLimitScrolling with false.
    /// </summary>
    bool _IsScrollMinLimid = true;      //!< スクロールの最小値に達しているか
    bool _IsScrollMaxLimid = true;      //!< スクロールの最大値に達しているか

    int _Index;                         //!< インデックス
    int _LineIndex;                     //!< 行のインデックス
    int _PageIndex;                     //!< ページのインデックス
    int _ItemCount;                     //!< アイテム数

    #region イベントハンドラ
    /// <summary>
    /// 作成完了時に呼ばれるハンドラ
    /// </summary>
    public event Action OnCreated;

    /// <summary>
    /// インデックス変更時に呼ばれるハンドラ
    /// </summary>
    public event Action OnIndexChanged;

    /// <summary>
    /// 行変更時に呼ばれるハンドラ
    /// </summary>
    public event Action OnLineChanged;

    /// <summary>
    /// ページ変更時に呼ばれるハンドラ
    /// </summary>
    public event Action OnPageChanged;

    /// <summary>
    /// スクロールの限界値でスクロールされた時に呼ばれるハンドラ
    /// </summary>
    public event Action<bool, bool> OnLimitScrolling;

    /// <summary>
    /// スクロールが停止したときに呼ばれるハンドラ
    /// </summary>
    public event Action OnStoppedScrolling;
    #endregion

    #region プロパティ
    /// <summary>
    /// 列挙対象
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        // Yields the data of each entry in order; items must already be built by Create or Start,
        // because foreach over a null array throws.
        foreach (var item in items) {
            yield return item.data;
        }
    }

    /// <summary>
    /// 添え字でデータを取得・格納
    /// </summary>
    public object this[int index] {
        get { return  items[index].data; }
        // Storing data immediately pushes it to the entry's component when that component is
        // shown; hidden or component-less entries pick it up when LateUpdate next shows them.
        set {
            items[index].data = value;
            if (items[index].item != null && !items[index].unused) {
                OnItemShow(items[index]);
            }
        }
    }

    /// <summary>
    /// リストアイテムのコンポーネントコレクション
    /// </summary>
    public BehaviourCollection Behaviours {
        // Each call returns a new wrapper that reads the adapter live while enumerating, so it
        // reflects later changes.
        get { return new BehaviourCollection(this); }
    }

    /// <summary>
    /// リストアイテムのオブジェクトコレクション
    /// </summary>
    public ObjectCollection Objects {
        get { return new ObjectCollection(this); }
    }

    /// <summary>
    /// インデックス
    /// </summary>
    public int Index {
        get { return _Index; }
        // Loop mode wraps with modulo, so with ItemCount 5 a value of 7 becomes 2; otherwise the
        // value is clamped to 0..4. An empty list gives 0. The event and the sound fire only when
        // the stored value actually changes.
        private set {
            int val = value;

            // ループか判定
            if (loop) {
                val = ItemCount > 0 ? val % ItemCount : 0;
            } else {
                val = ItemCount > 0 ? Mathf.Clamp(value, 0, ItemCount - 1) : 0;
            }

            // 前回と値が違うか判定
            if (_Index != val) {
                _Index = val;

                // イベントハンドラが登録されていたら呼出し
                if (OnIndexChanged != null) OnIndexChanged();

                // スクロールサウンドが設定されていたら再生
                if (scrollSound) SEPlayer.PlayOneShot(audioName, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// 行インデックス
    /// </summary>
    public int LineIndex {
        get { return _LineIndex; }
        // Same wrap-or-clamp rule as Index, using LineCount; OnLineChanged fires only on a change.
        private set {
            int val = value;

            // ループか判定
            if (loop) {
                val = LineCount > 0 ? val % LineCount : 0;
            } else {
                val = Mathf.Clamp(value, 0, LineCount - 1);
            }

            // 前回と値が違うか判定
            if (_LineIndex != val) {
                _LineIndex = val;

                // イベントハンドラが登録されていたら呼出し
                if (OnLineChanged != null) OnLineChanged();
            }
        }
    }

    /// <summary>
    /// ページインデックス
    /// </summary>
    public int PageIndex {
        get { return _PageIndex; }
        // Same wrap-or-clamp rule using PageCount; OnPageChanged fires only on a change.
        private set {
            int val = value;

            // ループか判定
            if (loop) {
                val = PageCount > 0 ? val % PageCount : 0;
            } else {
                val = Mathf.Clamp(value, 0, PageCount - 1);
            }

            // 前回と値が違うか判定
            if (_PageIndex != val) {
                _PageIndex = val;

                // イベントハンドラが登録されていたら呼出し
                if (OnPageChanged != null) OnPageChanged();
            }
        }
    }

    /// <summary>
    /// アイテム数
    /// </summary>
    public int ItemCount {
        get { return _ItemCount; }
        // Setting the item count also derives PageCount and LineCount, and PageCount must come
        // first because LineCount starts from the full pages.
        private set {
            _ItemCount = value;
            // Example: 7 items, 3 rows, 2 columns: ceil(7 / 6) gives 2 pages.
            PageCount = Mathf.CeilToInt((float)ItemCount / (gridRowCount * gridColumnCount));
            // Lines in all full pages. Continuing the example with vertical scroll, LinePerPage is
            // 3, so LineCount starts at 3 and those lines hold 3 × ItemPerLine = 6 items.
            LineCount = LinePerPage * (PageCount - 1);

            // 端数も考慮して行数を加算
            int rem = ItemCount - LineCount * ItemPerLine;
            if (rem > 0) {
                if (scrollDir == Direction.Horizontal) {
                    // 列単位にスクロールする場合
                    if (gridDir == Direction.Horizontal) {
                        // Fill order along the scroll axis: the leftover items take one line each
                        // until the page's lines run out, so rem 4 with 3 lines per page adds 3.
                        LineCount += Mathf.Min(rem, LinePerPage);
                    } else {
                        // Fill order across the line: leftover items fill whole lines first, so
                        // the added lines are rem divided by ItemPerLine rounded up.
                        LineCount += (rem - 1) / ItemPerLine + 1;
                    }
                }
                else {
                    // 行単位にスクロールする場合
                    if (gridDir == Direction.Horizontal) {
                        // Grid filling across each row while scrolling vertically; in the example
                        // (1 − 1) / 2 + 1 adds 1 line, giving LineCount 4.
                        LineCount += (rem - 1) / ItemPerLine + 1;
                    } else {
                        // Grid filling down each column while scrolling vertically: one line per
                        // leftover item, capped at the lines in a page.
                        LineCount += Mathf.Min(rem, LinePerPage);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 行数
    /// </summary>
    public int LineCount { get; private set; }

    /// <summary>
    /// ページ数
    /// </summary>
    public int PageCount { get; private set; }

    /// <summary>
    /// 行毎のアイテム数
    /// </summary>
    public int ItemPerLine {
        // Scrolling horizontally, each line is a column, so it holds one item per row.
        get { return scrollDir == Direction.Horizontal ? gridRowCount : gridColumnCount; }
    }

    /// <summary>
    /// ページ毎の行数
    /// </summary>
    public int LinePerPage {
        get { return scrollDir == Direction.Horizontal ? gridColumnCount : gridRowCount; }
    }

    /// <summary>
    /// ページ毎のアイテム数
    /// </summary>
    public int ItemPerPage {
        get { return gridColumnCount * gridRowCount; }
    }

    /// <summary>
    /// スクロール値
    /// </summary>
    public float ScrollValue {
        get {
            // The scroll view moves its transform opposite to the content, so negating x makes
            // both axes report a distance from the start that grows as the user scrolls forward;
            // scrollTrans must already be set by Initialize.
            return scrollDir == Direction.Horizontal ? -scrollTrans.localPosition.x : scrollTrans.localPosition.y;
        }
    }

    /// <summary>
    /// ループか
    /// </summary>
    public bool IsLoop {
        get { return loop; }
    }

    /// <summary>
    /// 行長辺サイズフィットか
    /// </summary>
    public bool IsLineFit {
        get { return fitType == FitType.LineFit; }
    }

    /// <summary>
    /// ページサイズフィットか
    /// </summary>
    public bool IsPageFit {
        get { return fitType == FitType.PageFit; }
    }

    /// <summary>
    /// プレハブが設定されているか
    /// </summary>
    public bool IsProgrammable {
        // Chooses between the two modes: prefab-driven containers built by Create, or fixed
        // children adopted by Start.
        get { return prefab != null; }
    }

    /// <summary>
    /// スクロールの最小値に達しているか
    /// </summary>
    public bool IsScrollMinLimid {
        get { return _IsScrollMinLimid; }
        private set {
            if (_IsScrollMinLimid != value) {
                // The first argument of OnLimitScrolling tells which edge changed: true for the
                // minimum edge here, false for the maximum edge below.
                _IsScrollMinLimid = value;
                if (OnLimitScrolling != null) OnLimitScrolling(true, value);
            }
        }
    }

    /// <summary>
    /// スクロールの最大値に達しているか
    /// </summary>
    public bool IsScrollMaxLimid {
        get { return _IsScrollMaxLimid; }
        private set {
            if (_IsScrollMaxLimid != value) {
                _IsScrollMaxLimid = value;
                if (OnLimitScrolling != null) OnLimitScrolling(false, value);
            }
        }
    }
    #endregion

    #region メソッド
    /// <summary>
    /// カレントデータを取得
    /// </summary>
    public T First<T>()
    {
        // Returns the data at the current Index, cast to T; the cast throws if the stored data is
        // a different type.
        return (T)items[Index].data;
    }

    /// <summary>
    /// データを取得
    /// </summary>
    public T GetItem<T>(int index)
    {
        return (T)items[index].data;
    }

    /// <summary>
    /// リストアイテムのコンポーネントを取得
    /// </summary>
    public MonoBehaviour GetBehaviour(int index)
    {
        return items[index].item;
    }

    /// <summary>
    /// リストアイテムのトランスフォームを取得
    /// </summary>
    public Transform GetObject(int index)
    {
        if (IsProgrammable) {
            // In prefab mode, a container's only child is the prefab instance, which is absent
            // while the entry is off screen, so null is returned; in child mode, the container
            // itself is the item object.
            return items[index].container.childCount == 0 ? null : items[index].container.GetChild(0);
        } else {
            return items[index].container;
        }
    }

    /// <summary>
    /// 構造体で作成
    /// </summary>
    public void Create<T>(T[] items, Comparison<T> comparison = null) where T : struct
    {
        // プレハブが無ければ戻る
        if (!IsProgrammable) return;

        // 初期化
        Initialize();

        // ソート
        var newList = new List<T>(items);
        // The caller's array is copied into newList, so sorting reorders the copy only; each
        // struct value is stored boxed in ItemData.data.
        if (comparison != null) newList.Sort(comparison);
        // ItemCount must be set before SetupMatrix, which sizes the matrix from LineCount and
        // PageCount.
        ItemCount = newList.Count;

        // アイテムプール
        itemPool = new Queue<int>();

        // リストアイテムを作成
        var newItems = new ItemData[ItemCount];
        if (this.items != null) {
            // Runs to the longer of the old and new lengths. Entries present in both keep their
            // container and component, and old entries past the new length are released and
            // destroyed; for example, going from 10 to 6 keeps 0–5 and destroys 6–9.
            for (int i = 0, imax = newItems.Length, jmax = this.items.Length; i < imax || i < jmax; ++i) {
                if (i < imax && i < jmax) {
                    // プールに格納
                    newItems[i] = this.items[i];

                } else if (i < jmax) {
                    // 未使用になっていなければ開放
                    if (this.items[i].item != null && !this.items[i].unused) OnItemRelease(this.items[i]);

                    // リストアイテムがプールされていたら削除
                    if (this.items[i].item != null) {
                        // The component's GameObject is destroyed before its container, so the
                        // release callback above ran while the object still existed.
                        ObjectManager.DestroyImmediate(this.items[i].item.gameObject);
                    }

                    // リストアイテムの親オブジェクトを削除
                    if (this.items[i].container != null) {
                        ObjectManager.DestroyImmediate(this.items[i].container.gameObject);
                    }
                }
            }
        }

        this.items = newItems;
        SetupMatrix();

        // リストアイテムのトランスフォームを作成
        var parent = transform;
        for (int i = 0; i < ItemCount; ++i) {
            // A reused container is renamed and given new data. Any component still on it is
            // hidden and pooled, so LateUpdate can hand components out again to the lines now
            // visible.
            if (this.items[i].container != null) {
                this.items[i].unused = false;
                this.items[i].index = i;
                this.items[i].data = newList[i];
                this.items[i].container.name = i.ToString();
                if (this.items[i].item != null) {
                    // コンポーネントをプールに格納
                    OnItemHide(this.items[i]);
                    itemPool.Enqueue(i);

                    this.items[i].unused = true;
                }
            } else {
                this.items[i].unused = false;
                this.items[i].index = i;
                this.items[i].data = newList[i];
                this.items[i].item = null;
                // A new entry gets an empty container named by its index under this transform, on
                // this object's layer, with no component until LateUpdate shows it.
                var obj = ObjectManager.Create(i.ToString(), parent);
                obj.layer = gameObject.layer;
                this.items[i].container = obj.transform;
            }
        }

        // パネルの中心を親の中心に
        SetScrollBounds();

        // Reposition places the containers. Clearing isContainerInitialized makes the next Update
        // record those positions, and resetting the line range forces LateUpdate to draw from
        // scratch.
        Reposition();
        isContainerInitialized = false;
        oldLineMin = 0;
        oldLineMax = -1;

        // LateUpdate is run immediately so the visible lines already have components and data when
        // OnCreated fires.
        LateUpdate();

        // イベントハンドラが登録されていたら呼出し
        if (OnCreated != null) OnCreated();
    }

    /// <summary>
    /// リストアイテムを削除
    /// </summary>
    public void Clear()
    {
        // プレハブが無ければ戻る
		if (!IsProgrammable) return;

        // 削除
        if (items != null) {
            // Components still shown get OnItemRelease, then every component and container is
            // destroyed.
            foreach (var item in items) {
                // 未使用になっていなければ開放
                if (item.item != null && !item.unused) OnItemRelease(item);

                // リストアイテムがプールされていたら削除
                if (item.item != null) {
                    ObjectManager.DestroyImmediate(item.item.gameObject);
                }

                // リストアイテムの親オブジェクトを削除
                if (item.container != null) {
                    ObjectManager.DestroyImmediate(item.container.gameObject);
                }
            }
        }

        // リストを空にする
        items = null;
        itemMatrix = null;
        itemPool = null;

        // パラメータリセット
        Index = 0;
        LineIndex = 0;
        PageIndex = 0;
        // Resetting the count also recalculates PageCount and LineCount, to 0.
        ItemCount = 0;

        // With no items, Scroll only resets the scroll view position, and only if Initialize has
        // already run.
        Scroll(Index);
    }

    /// <summary>
    /// ソート
    /// </summary>
    public void Sort<T>(Comparison<T> comparison)
    {
        // プレハブが無ければ戻る
        if (!IsProgrammable) return;

        // 初期化されていなければ戻る
        if (!isInitialized) return;

        // ソート
        var newList = new List<ItemData>(items);
        // Whole ItemData entries are sorted by their data, so containers and components travel
        // with their data; every entry must hold data castable to T.
        newList.Sort((x, y) => comparison((T)x.data, (T)y.data));
        items = newList.ToArray();
        newList = null;
        SetupMatrix();

        // アイテムプール
        itemPool = new Queue<int>();

        // インデックスのみ振り直し
        for (int i = 0; i < ItemCount; ++i) {
            // インデックスを再設定
            items[i].index = i;
            // After sorting, each container is renamed to its new position in the list.
            items[i].container.name = i.ToString();
            // Every attached component is hidden and pooled so LateUpdate redistributes them to
            // the lines visible in the new order.
            if (items[i].item != null) {
                // コンポーネントをプールに格納
                OnItemHide(items[i]);
                itemPool.Enqueue(i);

                items[i].unused = true;
            }
        }

        // Moves containers to the grid cells of their new indices; the flags and line range are
        // reset as in Create.
        Reposition();
        isContainerInitialized = false;
        oldLineMin = 0;
        oldLineMax = -1;

        LateUpdate();
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    public void Refresh()
    {
        // Re-sends data to every shown component, for example after data objects were changed in
        // place.
        for (int i = 0; i < ItemCount; ++i) {
            if (items[i].item != null && !items[i].unused) {
                OnItemShow(items[i]);
            }
        }
    }

    /// <summary>
    /// スクロール
    /// </summary>
    public void Scroll(Vector3 position, bool smooth)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted && smooth) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            // An empty list has no item positions, so the view is only reset to its start.
            scrollView.ResetPosition();
            return;
        }

        if (smooth) {
            float val = 0;
            if (scrollDir == Direction.Horizontal) {
                // Horizontal item positions are positive x, while vertical positions are zero or
                // negative y, so the absolute value gives the distance from the start in both
                // cases.
                val = position.x;
            } else {
                val = Mathf.Abs(position.y);
            }

            // ループでない場合クランプして戻りを判定する
            if (!loop) {
                // Without looping, the target is kept between the start and scrollValueLimit; in
                // loop mode any distance is allowed.
                val = Mathf.Clamp(val, 0, Mathf.Abs(scrollValueLimit));
            }

            // スクロールのスムージングを開始
            var newPosition = scrollTrans.localPosition;
            if (scrollDir == Direction.Horizontal) {
                // Converts the distance back into scroll view transform coordinates, with x
                // negated as in ScrollValue.
                newPosition.x = -val;
            } else {
                newPosition.y = val;
            }

            var spring =  scrollView.GetComponent<SpringPanel>();
            // If a spring is already heading to the same target, it is left running rather than
            // restarted.
            if (spring != null && spring.enabled && newPosition.x == spring.target.x && newPosition.y == spring.target.y) return;
            if (newPosition.x != scrollTrans.localPosition.x || newPosition.y != scrollTrans.localPosition.y) {
                // Starts an NGUI SpringPanel toward the target with strength 13, only when the
                // target differs from the current position.
                SpringPanel.Begin(scrollView.gameObject, newPosition, 13);
            }
        } else {
            if (scrollDir == Direction.Horizontal) {
                // Moves by the difference between the current and target distances. Example:
                // transform x −100 (ScrollValue 100) and target x 300 give an offset of −200,
                // moving the transform to −300. This path is not clamped.
                float offset = -scrollTrans.localPosition.x - position.x;
                scrollView.MoveRelative(new Vector3(offset, 0, 0));
            } else {
                float offset = -scrollTrans.localPosition.y - position.y;
                scrollView.MoveRelative(new Vector3(0, offset, 0));
            }

            // スムージングをキャンセル
            var spring =  scrollView.GetComponent<SpringPanel>();
            // Disabling the spring stops any smooth scroll in progress from pulling the view away
            // from the jump.
            if (spring != null) {
                spring.enabled = false;
            }
        }
    }

    /// <summary>
    /// スクロール：可視範囲に入るように座標を指定してスクロール
    /// </summary>
    public void LookScroll(int index, bool smooth)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted && smooth) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        index = Mathf.Clamp(index, 0, ItemCount - 1);

        var v = items[index].container.localPosition;
        // The item's distance from the start along the scroll axis, in the same sense as
        // ScrollValue.
        float val = scrollDir == Direction.Horizontal ? v.x : -v.y;
        // An item before the current view start is scrolled to the start of the view.
        if (val < ScrollValue) {
            Scroll(v, smooth);
        } else {
            // Otherwise the target is pulled back by the view length minus one line, so the item
            // would sit on the last visible line. Example: 3 rows of height 10, row padding 2 and
            // page padding 4 give pageSize 38, so the shift is 38 − 4 − 12 = 22. An item at 60
            // with ScrollValue 20 scrolls to 38, while an item already inside the view causes no
            // scroll.
            val -= (pageSize - gridPagePadding - lineSize);
            if (val > ScrollValue) {
                if (scrollDir == Direction.Horizontal) {
                    v.x = val;
                } else {
                    v.y = -val;
                }
                Scroll(v, smooth);
            }
        }
    }

    /// <summary>
    /// スクロール
    /// </summary>
    public void Scroll(int index)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        // Jumps without smoothing and without the isStarted check, so OnEnable and Start can use
        // it.
        index = Mathf.Clamp(index, 0, ItemCount - 1);

        // スクロール
        Scroll(items[index].container.localPosition, false);
    }

    /// <summary>
    /// スメージングしながらスクロール
    /// </summary>
    public void SmoothScroll(int index)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        index = Mathf.Clamp(index, 0, ItemCount - 1);

        // スクロール
        Scroll(items[index].container.localPosition, true);
    }

    /// <summary>
    /// スメージングしながらスクロール（行単位）
    /// </summary>
    public void SmoothScrollByLine(int index)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        // 行の値をループかチェック
        int mtxIndex = itemMatrix.GetLength(0);
        if (loop) {
            // The line is wrapped into the matrix rows, treating negatives as well: with 4 rows,
            // −1 becomes 3. It is then capped at LineCount − 1, because under PageFit the matrix
            // can have more rows than lines.
            index = Mathf.Min((index % mtxIndex + mtxIndex) % mtxIndex, LineCount - 1);
        } else {
            index = Mathf.Clamp(index, 0, LineCount - 1);
        }
        // The scroll target is the container of the item in the line's first slot.
        index = itemMatrix[index, 0];

        // スクロール
        Scroll(items[index].container.localPosition, true);
    }

    /// <summary>
    /// ページ単位でスクロール
    /// </summary>
    public void ScrollByPage(int index)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        // 終端チェック
        int tmp = index;

        // クランプ
        index = Mathf.Clamp(index, 0, PageCount - 1);
        // Page k starts at item k × ItemPerPage, which SetupMatrix places in the first slot of the
        // page's first line in either fill order.
        index = index * gridRowCount * gridColumnCount;

        // スクロール
        var position = items[index].container.localPosition;
        // For the last page, the target is the end limit rather than the page start, so a partial
        // last page is aligned with the end of the view.
        if (tmp == PageCount - 1) {
            if (scrollDir == Direction.Horizontal) {
                position.x = scrollValueLimit;
            } else {
                position.y = -scrollValueLimit;
            }
        }
        Scroll(position, false);
    }

    /// <summary>
    /// スメージングしながらページ単位でスクロール
    /// </summary>
    public void SmoothScrollByPage(int index)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        // 終端チェック
        int tmp = index;

        // クランプ
        index = Mathf.Clamp(index, 0, PageCount - 1);
        index = index * gridRowCount * gridColumnCount;

        // スクロール
        var position = items[index].container.localPosition;
        if (tmp == PageCount - 1) {
            if (scrollDir == Direction.Horizontal) {
                position.x = scrollValueLimit;
            } else {
                // The smooth path of Scroll takes the absolute value of y, so this value gives the
                // same end target as the negated one in ScrollByPage.
                position.y = scrollValueLimit;
            }
        }
        Scroll(position, true);
    }

    /// <summary>
    /// スメージングしながらスクロール（行単位）
    /// </summary>
    public void MoveScrollByLine(int offset)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        // オフセット0は無視
        if (offset == 0) return;

        var spring = scrollView.GetComponent<SpringPanel>();
        // With no spring running, the step is measured from smoothTarget, which LateUpdate keeps
        // on the current line.
        if (spring == null || !spring.enabled) {
            int mtxIndex = itemMatrix.GetLength(0);
            int val = smoothTarget;

            // 行の値をループかチェック
            if (loop) {
                val = Mathf.Min((val % mtxIndex + mtxIndex) % mtxIndex, LineCount - 1);
            } else {
                val = Mathf.Clamp(val, 0, LineCount - 1);
            }
            int index = itemMatrix[val, 0];

            float lineValue = 0;
            if (scrollDir == Direction.Horizontal) {
                lineValue = items[index].container.localPosition.x;
            } else {
                lineValue = -items[index].container.localPosition.y;
            }

            if (offset < 0) {
                // Backward: if the current line starts at or after the view, a full step is taken.
                // If the view is partway into that line, snapping back to the line's start counts
                // as one step, so offset + 1 is used; for example, offset −1 with the line at 24
                // and ScrollValue 25 returns to 24.
                if (lineValue >= ScrollValue) {
                    smoothTarget += offset;
                } else {
                    smoothTarget += offset + 1;
                }
            }
            else {
                // Forward: if the line starts ahead of the view, reaching it counts as one step,
                // so offset − 1 is used; for example, offset 1 with the line at 36 and ScrollValue
                // 25 snaps to 36.
                if (lineValue <= ScrollValue) {
                    smoothTarget += offset;
                } else {
                    smoothTarget += offset - 1;
                }
            }
        } else {
            // While a spring is still running, offsets add onto the pending target, so rapid calls
            // chain line after line.
            smoothTarget += offset;
        }

        // 行の値をクランプ
        if (!loop) {
            // Only the non-loop case is clamped; in loop mode the target may leave the valid range
            // and SmoothScrollByLine wraps it.
            smoothTarget = Mathf.Clamp(smoothTarget, 0, LineCount - 1);
        }

        // スクロール
        SmoothScrollByLine(smoothTarget);
    }

    /// <summary>
    /// スメージングしながらスクロール（ページ単位）
    /// </summary>
    public void MoveScrollByPage(int offset)
    {
        // 初期化されて無ければ戻る
        if (!isInitialized) return;

        // 起動されていなければ戻る
        if (!isStarted) return;

        // アイテムが無ければ戻る
        if (ItemCount == 0) {
            scrollView.ResetPosition();
            return;
        }

        // スクロール
        MoveScrollByLine(offset * LinePerPage);
    }
    #endregion

    #region MonoBehaviour
    void OnEnable()
    {
        // Edit mode is skipped, so isStarted stays false outside play.
        if (!Application.isPlaying) return;

        // 起動フラグをON
        isStarted = true;

        // リストアイテムの編集状態に合わせてスクロール
        Scroll(Index);
    }

    void Start()
    {
        // エディタ処理
        if (!Application.isPlaying) {
            // In the editor, only the settings are synced from a UIGrid, if one exists.
            ConvertGrid();
            return;
        }

        // In prefab mode, nothing is set up until Create is called.
        if (IsProgrammable) return;

        Initialize();

        // アイテムの数を求める
        ItemCount = transform.childCount;

        // Transformをリストに格納
        var tmp = new List<Transform>();
        foreach (Transform t in transform) { tmp.Add(t); }
        // The children are ordered with CMNUIGrid.Sort before they are indexed, so item indices
        // follow that order rather than the hierarchy order.
        CMNUIGrid.Sort(tmp, true);

        // リストアイテムのリストを構築
        items = new ItemData[ItemCount];
        for (int i = 0; i < ItemCount; ++i) {
            var behaviours = tmp[i].GetComponents<MonoBehaviour>();
            this.items[i].unused = false;
            this.items[i].index = i;
            this.items[i].data = null;
            // The first MonoBehaviour on each child becomes its item; it receives the show and
            // hide callbacks only if it implements IListItem.
            this.items[i].item = (behaviours.Length == 0) ? null : behaviours[0];
            this.items[i].container = tmp[i];
            // The base position is taken from the child as found, and isContainerInitialized is
            // set directly below, so Update does not record it again.
            this.items[i].containerPosition = tmp[i].localPosition;
        }
        SetupMatrix();

        // パネルの中心を親の中心に
        SetScrollBounds();

        Reposition();

        Scroll(Index);
        isContainerInitialized = true;
        oldLineMin = 0;
        oldLineMax = -1;

        // In child mode, LateUpdate only tracks indices and edge limits, because the show and hide
        // pass requires a prefab.
        LateUpdate();

        // イベントハンドラが登録されていたら呼出し
        if (OnCreated != null) OnCreated();
    }

    void OnDestroy()
    {
        // Components still shown in prefab mode get OnItemRelease; they are not destroyed here.
        if (!Application.isPlaying) return;

        // ヒープを超えた時のため
        if (items != null && IsProgrammable) {
            foreach (var item in items) {
                // 未使用になっていなければ開放
                if (item.item != null && !item.unused) OnItemRelease(item);
            }
        }

        items = null;
        itemMatrix = null;
        scrollPanel = null;
        scrollView = null;
        scrollTrans = null;
        itemPool = null;
        // The sound is turned off first so that resetting Index below cannot play it.
        scrollSound = false;
        Index = 0;
        LineIndex = 0;
        PageIndex = 0;
    }

    void Update()
    {
        if (!Application.isPlaying) return;

        // アイテムが無ければ戻る
        if (items == null) return;

        // コンテナを初期化
        if (!isContainerInitialized) {
            for (int i = 0; i < ItemCount; ++i) {
                // Records the positions set by Reposition as the base for loop offsets, then
                // forces a full redraw on the next LateUpdate.
                items[i].containerPosition = items[i].container.localPosition;
            }
            oldLineMin = 0;
            oldLineMax = -1;
            isContainerInitialized = true;
        }
    }

    void LateUpdate()
    {
        if (!Application.isPlaying) return;

        // アイテムが無ければ抜ける
        if (ItemCount == 0) {
            // With no items, the indices are reset and no drawing is done.
            Index = 0;
            LineIndex = 0;
            PageIndex = 0;
            return;
        }

        // 行数
        int lineCount = itemMatrix.GetLength(0);
        int itemCount = itemMatrix.GetLength(1);

        // スクロールの値
        float val = ScrollValue;

        // 埋め合わせた場所へ再配置出来るように加算
        int scrollBorder = Mathf.FloorToInt(val / scrollSize);
        if (loop) {
            val -= scrollBorder * scrollSize;
        }

        // ページのインデックス
        PageIndex = Mathf.RoundToInt(val / pageSize);

        // 行番号の計算
        int page = Mathf.FloorToInt(val / pageSize);
        float newVal2 = val - page * pageSize;
        float newLineInPage = newVal2 / lineSize;

        // 完全に行で埋められているか
        int maxLinePerPage = page <= PageCount - 1 ? LinePerPage : lineCount % LinePerPage;

        // 四捨五入の方が値の返りが良い
        int lineInPage = Mathf.FloorToInt(newLineInPage);
        if (lineInPage < maxLinePerPage - 1) {
            rawLineIndex = page * LinePerPage + Mathf.RoundToInt(newLineInPage);
        } else {
            rawLineIndex = page * LinePerPage + lineInPage + Mathf.RoundToInt((newVal2 - lineInPage * lineSize) / lineLastSize);
        }
        LineIndex = rawLineIndex;
        // Index follows the first item of the wrapped or clamped line.
        Index = itemMatrix[LineIndex, 0];

        // スクロールの限界値をチェック
        if (scrollDir == Direction.Horizontal) {
            IsScrollMinLimid = scrollTrans.localPosition.x >= 0;
            IsScrollMaxLimid = scrollTrans.localPosition.x <= -scrollValueLimit;
        } else {
            IsScrollMinLimid = scrollTrans.localPosition.y <= 0;
            IsScrollMaxLimid = scrollTrans.localPosition.y >= scrollValueLimit;
        }

        // スクロールのスムージング処理
        var scrollSpring = scrollView.GetComponent<SpringPanel>();
        // While no spring is running, the MoveScrollByLine target follows the view; in loop mode
        // it takes the unwrapped line.
        if (scrollSpring == null || !scrollSpring.enabled) {
            // ループするときは先送りの値
            if (loop) {
                smoothTarget = rawLineIndex;
            } else {
                smoothTarget = LineIndex;
            }
        }

        // 内部的に描画する範囲
        int min = rawLineIndex - 1;
        int max = rawLineIndex + LinePerPage;
        if (loop) {
            int div = itemMatrix.GetLength(0);
            // In loop mode the range is moved into absolute line numbers across cycles, so it can
            // be negative or exceed the row count; each access wraps it again.
            min += scrollBorder * div;
            max += scrollBorder * div;
        } else {
            min = Mathf.Clamp(min, 0, LineCount - 1);
            max = Mathf.Clamp(max, 0, LineCount - 1);
        }

        // 範囲が変化していなければリターン
        if (min == oldLineMin && max == oldLineMax) return;

        // リストアイテムを更新
        if (items != null && IsProgrammable) {
            // 消去
            for (int i = oldLineMin; i < min; ++i) {
                for (int j = 0; j < itemCount; ++j) {
                    int line = i;
                    if (IsLoop) {
                        // Wraps a negative line number: with 10 rows, −3 becomes 7.
                        line = (i % lineCount + lineCount) % lineCount;
                    }
                    int index = itemMatrix[line, j];
                    if (index == -1) continue;

                    // 未使用になっていなければ開放
                    if (items[index].item != null && !items[index].unused) {
                        OnItemHide(items[index]);
                        itemPool.Enqueue(index);
                        items[index].unused = true;
                    }
                }
            }
            // Lines that left the back of the range, walked down from the old maximum; nothing
            // runs when the old maximum is −1.
            for (int i = oldLineMax; i > max; --i) {
                for (int j = 0; j < itemCount; ++j) {
                    int line = i;
                    if (IsLoop) {
                        line = (i % lineCount + lineCount) % lineCount;
                    }
                    int index = itemMatrix[line, j];
                    if (index == -1) continue;

                    // 未使用になっていなければ開放
                    if (items[index].item != null && !items[index].unused) {
                        OnItemHide(items[index]);
                        itemPool.Enqueue(index);
                        items[index].unused = true;
                    }
                }
            }

            // 再配置フラグ
            bool repositionFlg = false;

            // 描画
            for (int i = min; i <= max; ++i) {
                for (int j = 0; j < itemCount; ++j) {
                    int line = i;
                    if (IsLoop) {
                        line = (i % lineCount + lineCount) % lineCount;
                    }
                    int index = itemMatrix[line, j];
                    if (index == -1) continue;

                    if (loop && isContainerInitialized) {
                        // コンテナの座標を更新
                        var newPos = items[index].containerPosition;
                        // Floor division for negatives: with 10 rows, i −1 gives cycle −1, −10
                        // gives −1 and −11 gives −2. The container is moved that many cycles along
                        // the scroll axis.
                        int sb = i < 0 ? (i + 1) / lineCount - 1 : i / lineCount;
                        if (scrollDir == Direction.Horizontal) {
                            newPos.x += sb * scrollSize;
                        } else {
                            newPos.y -= sb * scrollSize;
                        }
                        items[index].container.localPosition = newPos;
                    }

                    if (items[index].item == null) {
                        while (true) {
                            // なければ作成
                            if (itemPool.Count == 0) {
                                // With no pooled component available, the prefab is instantiated
                                // under the container and its IListItem component is stored.
                                var gameObject = ObjectManager.Instantiate(prefab, items[index].container);
                                items[index].item = gameObject.GetComponent(typeof(IListItem)) as MonoBehaviour;
                            } else {
                                // プールに入っていたら再利用
                                var newIndex = itemPool.Dequeue();
                                // Skips pool entries that were reshown after being queued, since
                                // their component is in use again.
                                if (!items[newIndex].unused) continue;
                                items[index].item = items[newIndex].item;
                                items[newIndex].item = null;
                                items[newIndex].unused = false;
                                // Setting Transform.parent keeps the world position, so the local
                                // position is saved and restored to keep the same offset inside
                                // the new container.
                                var newPos = items[index].item.transform.localPosition;
                                items[index].item.transform.parent = items[index].container;
                                items[index].item.transform.localPosition = newPos;
                                repositionFlg = true;
                            }
                            break;
                        }

                        // コンポーネントを描画
                        OnItemShow(items[index]);
                    } else if (items[index].unused) {
                        // リストアイテムを再び描画
                        OnItemShow(items[index]);
                        items[index].unused = false;
                    }
                }
            }

            // NGUIウィジェットのスクロールを反映（再描画に負荷がかかる）
            if (repositionFlg && nguiWidgetUpdate) {
                scrollPanel.Refresh();
            }
        }

        // 行数を記憶
        oldLineMin = min;
        oldLineMax = max;
    }
    #endregion

    #region private
    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize()
    {
        // 初期化済みなら抜ける
        if (isInitialized) return;
        // The flag is set first, so later calls return at once.
        isInitialized = true;

        // グリッド変換
        ConvertGrid();

        // スクロールビューのコンポーネントを取得
        scrollPanel = transform.FindParentComponent<UIPanel>();
        scrollView = scrollPanel.GetComponent<CMNUIScrollView>();
        scrollTrans = scrollView.transform;

        // スクロール終了を検知
        if (fitType != FitType.None) {
            scrollView.onDragFinished = OnDragFinished;
            if (scrollView.horizontalScrollBar != null) { scrollView.horizontalScrollBar.onDragFinished = OnDragFinished; }
            if (scrollView.verticalScrollBar != null) { scrollView.verticalScrollBar.onDragFinished = OnDragFinished; }
            scrollView.onStoppedMoving = OnStoppedMoving;
        }

        // スクロールビューのパラメータ設定
        if (scrollDir == Direction.Horizontal) {
            scrollView.movement = UIScrollView.Movement.Horizontal;
        } else {
            scrollView.movement = UIScrollView.Movement.Vertical;
        }
        // In loop mode, content must move past its bounds without being pulled back, so panel
        // restriction and the drag rubber band are turned off.
        scrollView.restrictWithinPanel = !loop;
        scrollView.iOSDragEmulation = !loop;
    }

    /// <summary>
    /// 行列を初期化
    /// </summary>
    void SetupMatrix()
    {
        // 縦横
        int x = LineCount, y = ItemPerLine;

        // ページでフィットするか判定
        if (fitType == FitType.PageFit) {
            // PageFit rounds rows up to whole pages: 4 lines with 3 per page give 6 rows, and the
            // last two rows stay all −1.
            x = PageCount * LinePerPage;
        }

        // 行列作成
        itemMatrix = new int[x, y];
        for(int i = 0; i < x; ++i) {
            for (int j = 0; j < y; ++j) {
                itemMatrix[i, j] = -1;
            }
        }

        // 行列に当て嵌める
        int item = 0, line = 0, div = 0, page = 0;
        while (item < ItemCount) {
            itemMatrix[line, div] = item;
            if (scrollDir == gridDir) {
                if (((line = line + 1) % LinePerPage) == 0) {
                    if (((div = div + 1) % ItemPerLine) == 0) {
                        div = 0;
                        page += 1;
                    }
                    line = LinePerPage * page;
                }
            } else {
                if (((div = div + 1) % ItemPerLine) == 0) {
                    div = 0;
                    line += 1;
                }
            }
            ++item;
        }
    }

    /// <summary>
    /// スクロール範囲を設定
    /// </summary>
    void SetScrollBounds()
    {
        var center = Vector3.zero;
        var size = Vector3.zero;

        // アイテムの行列数
        int matrixLength = itemMatrix.GetLength(0);

        // グリッド単位の大きさを計算
        float wtZ = gridWidth * gridColumnCount + (gridColumnCount - 1) * gridColumnPadding;
        // wtZ and hrW are one page's width and height without the page gap.
        float hrW = gridHeight * gridRowCount + (gridRowCount - 1) * gridRowPadding;

        // ページサイズ、行サイズ
        if (scrollDir == Direction.Horizontal) {
            pageSize = gridWidth * LinePerPage + gridColumnPadding * (LinePerPage - 1) + gridPagePadding;
            lineSize = gridWidth + gridColumnPadding;
            lineLastSize = gridWidth + gridPagePadding;
        } else {
            pageSize = gridHeight * LinePerPage + gridRowPadding * (LinePerPage - 1) + gridPagePadding;
            lineSize = gridHeight + gridRowPadding;
            lineLastSize = gridHeight + gridPagePadding;
        }

        // グリッド単位のサイズを求める
        if (scrollDir == Direction.Horizontal) {
            if (matrixLength > 0) {
                // The content length is every line's cell, line padding between lines within a
                // page, and page padding between pages. Example: height 10, row padding 2, page
                // padding 4, 4 rows, 2 pages gives 40 + 4 + 4 = 48, which matches where Reposition
                // ends the last line.
                size.x = gridWidth * matrixLength + gridColumnPadding * (matrixLength - PageCount) + gridPagePadding * (PageCount - 1);
            }
            size.y = hrW;
        } else {
            if (matrixLength > 0) {
                size.y = gridHeight * matrixLength + gridRowPadding * (matrixLength - PageCount) + gridPagePadding * (PageCount - 1);
            }
            size.x = wtZ;
        }
        if (scrollDir == Direction.Horizontal) {
            // Adding one page gap gives the loop period, 52 in the example above.
            scrollSize = size.x + gridPagePadding;
        } else {
            scrollSize = size.y + gridPagePadding;
        }

        // ビュー単位のサイズに変換
        size.x += scrollPanel.baseClipRegion.z - wtZ;
        size.y += scrollPanel.baseClipRegion.w - hrW;

        // 余白を加味する
        size.x -= gridLeftMargin + gridRightMargin;
        size.y -= gridBottomMargin + gridTopMargin;

        // グリッド単位からコンテナの中央揃えに変換
        if (scrollDir == Direction.Horizontal) {
            // Moves the bounds centre from the clip centre toward the content side by half the
            // extra length, adjusted by the clip softness.
            center.x = scrollPanel.baseClipRegion.x + (size.x - scrollPanel.baseClipRegion.z) / 2;
            center.y = scrollPanel.baseClipRegion.y;
            center.x += scrollPanel.clipSoftness.x;
        } else {
            center.x = scrollPanel.baseClipRegion.x;
            center.y = scrollPanel.baseClipRegion.y - (size.y - scrollPanel.baseClipRegion.w) / 2;
            center.y += scrollPanel.clipSoftness.y;
        }

        // スクロールビュー単位に値を変換
        if (scrollDir == Direction.Horizontal) {
            scrollValueLimit = size.x - scrollPanel.baseClipRegion.z + scrollPanel.clipSoftness.x * 2;
        } else {
            scrollValueLimit = size.y - scrollPanel.baseClipRegion.w + scrollPanel.clipSoftness.y * 2;
        }

        scrollView.SetBounds(new Bounds(center, size));
    }

    /// <summary>
    /// リストを再配置
    /// </summary>
    void Reposition()
    {
        // アイテムの行列数
        int x = itemMatrix.GetLength(0), y = itemMatrix.GetLength(1);

        // 親の座標
        var parentPos = Vector3.zero;

        // Walks the matrix, placing each occupied slot's container. Empty slots still advance the
        // position, so gaps stay where they are.
        for(int i = 0; i < x; ++i) {
            for (int j = 0; j < y; ++j) {
                // アイテムの番号
                int index = itemMatrix[i, j];

                // 表示物がnullの場合（Sparse matrix）は無視
                if (index != -1) {
                    // 親の座標を更新
                    items[index].container.localPosition = parentPos;
                }

                // グリッドの座標を更新
                if (scrollDir == Direction.Horizontal) {
                    parentPos.y -= gridHeight + gridRowPadding;
                } else {
                    parentPos.x += gridWidth + gridColumnPadding;
                }
            }

            // グリッドの座標を更新
            if (scrollDir == Direction.Horizontal) {
                parentPos.y = 0f;
                parentPos.x += gridWidth + (i % LinePerPage != LinePerPage - 1 ? gridColumnPadding : gridPagePadding);
            } else {
                parentPos.x = 0f;
                parentPos.y -= gridHeight + (i % LinePerPage != LinePerPage - 1 ? gridRowPadding : gridPagePadding);
            }
        }
    }

    /// <summary>
    /// グリッド変換
    /// </summary>
    void ConvertGrid()
    {
        // Runs only when this object has a UIGrid and there is a UIPanel above it; it then
        // overwrites the serialized grid settings from them.
        var grid = GetComponent<UIGrid>();
        if (grid == null) return;

        var panel = transform.FindParentComponent<UIPanel>();
        if (panel == null) return;

        // グリッドの余白をリセット
        gridRowPadding = 0;
        gridColumnPadding = 0;
        gridPagePadding = 0;
        gridLeftMargin = 0;
        gridRightMargin = 0;
        gridBottomMargin = 0;
        gridTopMargin = 0;

        // グリッドのセルサイズを更新
        gridWidth = grid.cellWidth;
        gridHeight = grid.cellHeight;

        // グリッドの方向を決定
        if (grid.arrangement == UIGrid.Arrangement.Vertical) {
            gridDir = Direction.Vertical;
        } else {
            gridDir = Direction.Horizontal;
        }

        // スクロールの方向を決定
        if (grid.arrangement == UIGrid.Arrangement.Vertical && grid.maxPerLine == 0 ||
            grid.arrangement == UIGrid.Arrangement.Horizontal && grid.maxPerLine > 0) {
            scrollDir = Direction.Vertical;
        } else {
            scrollDir = Direction.Horizontal;
		}

		// グリッドの大きさを決定
		if (grid.arrangement == UIGrid.Arrangement.Vertical) {
			// The cell count on the free axis is how many cells fit the panel's clip region,
			// rounded: a clip height of 300 with cells of 60 gives 5 rows.
			if (grid.maxPerLine == 0) {
				gridRowCount = Mathf.RoundToInt(panel.baseClipRegion.w / grid.cellHeight);
				gridColumnCount = 1;
			} else {
				gridRowCount = grid.maxPerLine;
				gridColumnCount = Mathf.RoundToInt(panel.baseClipRegion.z / grid.cellWidth);
			}
		} else {
			if (grid.maxPerLine == 0) {
				gridRowCount = 1;
				gridColumnCount = Mathf.RoundToInt(panel.baseClipRegion.z / grid.cellWidth);
			} else {
				gridRowCount = Mathf.RoundToInt(panel.baseClipRegion.w / grid.cellHeight);
				gridColumnCount = grid.maxPerLine;
			}
		}
	}

    /// <summary>
    /// 行を取得
    /// </summary>
    int PositionToLine(Vector2 position)
    {
        int offset = 0;

        // スクロールビューのトランスフォーム座標
        float val = 0;

        // 方向によって切り替え
        if (scrollDir == Direction.Horizontal) {
            val = -scrollTrans.localPosition.x;
        } else {
            val = scrollTrans.localPosition.y;
        }

        // ループの埋め合わせ
        int sb = Mathf.FloorToInt(val / scrollSize);
        if (loop) {
            offset += sb * itemMatrix.GetLength(0);
        }
        val -= sb * scrollSize;

        return offset;
    }

    /// <summary>
    /// 行から座標を取得
    /// </summary>
    Vector2 LineToPosition(int line)
    {
        var pos = (Vector2)Vector3.zero;

        return pos;
    }

    /// <summary>
    /// エディタ用：整列
    /// </summary>
    public void EditorReposition()
    {
        // 権限エラー
        if (!Application.isEditor || Application.isPlaying) {
            CMNDebug.LogWarning("ListItemAdapter.EditorReposition()は使用できません。");
            return;
        }

        // グリッドの方向による分離
        int a = scrollDir == Direction.Horizontal ? gridColumnCount : gridRowCount;
        int b = scrollDir == Direction.Horizontal ? gridRowCount : gridColumnCount;
        int i = 0, line = 0, div = 0;
        var parentPos = Vector3.zero;
        foreach (Transform t in transform) {
            t.transform.localPosition = parentPos;

            if (scrollDir == gridDir) {
                ++i;
                if (gridDir == Direction.Horizontal) {
                    parentPos.x += gridWidth + gridColumnPadding;
                } else {
                    parentPos.y -= gridHeight + gridRowPadding;
                }

                // 折り返し定型を満たしているか
                if (i % a == 0) {
                    ++line;
                    if (gridDir == Direction.Horizontal) {
                        parentPos.y -= gridHeight + gridRowPadding;
                    } else {
                        parentPos.x += gridWidth + gridColumnPadding;
                    }

                    if (line % b == 0) {
                        line = 0;
                        ++div;
                        if (gridDir == Direction.Horizontal) {
                            parentPos.y = 0;
                        } else {
                            parentPos.x = 0;
                        }
                    }

                    i = a * div;
                    if (gridDir == Direction.Horizontal) {
                        parentPos.x = div * (gridWidth * gridColumnCount + gridColumnPadding * (gridColumnCount - 1) + gridPagePadding);
                    } else {
                        parentPos.y = div * -(gridHeight * gridRowCount + gridRowPadding * (gridRowCount - 1) + gridPagePadding);
                    }
                }
            } else {
                ++line;
                if (gridDir == Direction.Horizontal) {
                    parentPos.x += gridWidth + gridColumnPadding;
                } else {
                    parentPos.y -= gridHeight + gridRowPadding;
                }

                // When the axes differ, after b items on a line the position resets and moves to
                // the next line, using the page gap when i completes a page.
                if (line % b == 0) {
                    line = 0;
                    ++i;
                    if (gridDir == Direction.Horizontal) {
                        parentPos.x = 0;
                        parentPos.y -= (gridHeight + (i % a != 0 ? gridRowPadding : gridPagePadding));
                    } else {
                        parentPos.y = 0;
                        parentPos.x += (gridWidth + (i % a != 0 ? gridColumnPadding : gridPagePadding));
                    }
                }
            }
        }
    }

    /// <summary>
    /// エディタ用：スクロールビュー用に座標配置
    /// </summary>
    public void EditorScrollPositioning()
    {
        // 権限エラー
        if (!Application.isEditor || Application.isPlaying) {
            CMNDebug.LogWarning("ListItemAdapter.EditorScrollPositioning()は使用できません。");
            return;
        }

        // The parent UIPanel is reshaped: its own offset is moved into the clip region and its
        // position is zeroed, keeping z.
        var placeholder = transform.FindParentComponent<UIPanel>();
        var bcr = placeholder.baseClipRegion;

        // パネルの座標修正を取り込み
        bcr.x += placeholder.transform.localPosition.x;
        bcr.y += placeholder.transform.localPosition.y;
        placeholder.transform.localPosition = new Vector3(0, 0, placeholder.transform.localPosition.z);

        // パネルをグリッドと同じ領域にクリップする
        bcr.z = gridWidth * gridColumnCount + (gridColumnCount - 1) * gridColumnPadding;
        bcr.w = gridHeight * gridRowCount + (gridRowCount - 1) * gridRowPadding;

        // グリッドの中央をパネルの中央に
        var pos = transform.localPosition;
        // Places this transform so the first cell's centre sits half a cell inside the clip's
        // top-left corner, shifted by half the margin difference.
        pos.x = bcr.x - (bcr.z - gridWidth) / 2 + (gridLeftMargin - gridRightMargin) / 2;
        pos.y = bcr.y + (bcr.w - gridHeight) / 2 + (gridBottomMargin - gridTopMargin) / 2;
        transform.localPosition = pos;

        // マージンを加味してスクロールビューのバウンドを再設定
        bcr.z += gridLeftMargin + gridRightMargin;
        bcr.w += gridTopMargin + gridBottomMargin;
        placeholder.baseClipRegion = bcr;

        EditorReposition();
    }

    /// <summary>
    /// ドラッグ終了時のイベント
    /// </summary>
    void OnDragFinished()
    {
    }

    /// <summary>
    /// 移動停止時のイベント
    /// </summary>
    void OnStoppedMoving()
    {
        // 行の界を見てスムージング
        switch (fitType) {
        // When movement stops, the view snaps to the nearest line or page computed by the last
        // LateUpdate; both snaps need isStarted.
        case FitType.LineFit:
            SmoothScrollByLine(LineIndex);
            break;
        case FitType.PageFit:
            SmoothScrollByPage(PageIndex);
            break;
        }

        // スクロールが停止したときに呼ばれるハンドラが登録されていたら呼出し
        if (OnStoppedScrolling != null) OnStoppedScrolling();
    }

    /// <summary>
    /// アイテムが表示された時に呼ばれる
    /// </summary>
    void OnItemShow(ItemData item)
    {
        // Only components implementing IListItem get the callback. ItemData is a struct passed by
        // value, so the receiver gets a copy and cannot change the entry.
        var listItem = item.item as IListItem;
        if (listItem != null) listItem.OnItemShow(item.index, item.data, this);
    }

    /// <summary>
    /// アイテムが表示されなくなった時に呼ばれる
    /// </summary>
    void OnItemHide(ItemData item)
    {
        var listItem = item.item as IListItem;
        if (listItem != null) listItem.OnItemHide(item.index, item.data, this);
    }

    /// <summary>
    /// アイテムのデータが再設定された時に呼ばれる
    /// </summary>
    void OnItemRelease(ItemData item)
    {
        var listItem = item.item as IListItem;
        if (listItem != null) listItem.OnItemRelease(item.index, item.data, this);
    }
    #endregion

    #region 内包クラス
    /// <summary>
    /// 列挙可能な処理を定義するためのクラス
    /// </summary>
    public sealed class BehaviourCollection : IEnumerable<MonoBehaviour>
    {
        private readonly ListItemAdapter adapter;

        public BehaviourCollection(ListItemAdapter adapter)
        {
            this.adapter = adapter;
        }

        #region IEnumerable
        /// <summary>
        /// IEnumerable全体のメインメソッド
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// 汎用列挙メソッド
        /// </summary>
        public IEnumerator<MonoBehaviour> GetEnumerator()
        {
            // The count is read once when enumeration starts. Entries whose component is null are
            // skipped, so only entries with a component attached are returned.
            for (int i = 0, imax = adapter.ItemCount; i < imax; ++i) {
                var item = adapter.GetBehaviour(i);
                if(item != null) {
                    yield return item;
                }
            }
        }
        #endregion // IEnumerable
    }

    /// <summary>
    /// 列挙可能な処理を定義するためのクラス
    /// </summary>
    public sealed class ObjectCollection : IEnumerable<Transform>
    {
        private readonly ListItemAdapter adapter;

        public ObjectCollection(ListItemAdapter adapter)
        {
            this.adapter = adapter;
        }

        #region IEnumerable
        /// <summary>
        /// IEnumerable全体のメインメソッド
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// 汎用列挙メソッド
        /// </summary>
        public IEnumerator<Transform> GetEnumerator()
        {
            // Skips entries for which GetObject returns null, that is, containers with no prefab
            // instance in prefab mode.
            for (int i = 0, imax = adapter.ItemCount; i < imax; ++i) {
                var item = adapter.GetObject(i);
                if(item != null) {
                    yield return item;
                }
            }
        }
        #endregion // IEnumerable
    }
    #endregion
}
