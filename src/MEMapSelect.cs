/*
 * Manages selection-marker objects on the hex map. Each marker is a GameObject from the current
 * prefab, placed at the position that m_MapCtrl gives for its hex, and recorded as a SelectData in
 * m_SelectList. Deleted markers are deactivated and kept in m_UnusedHexList, and CreateHex takes
 * them back when a marker with the same name is needed. ChangeHexObject sets the prefab, type and
 * parent that later selections use. Drag and double-click handlers re-home dragged markers to the
 * hex under them and raise m_ClickEvent. Awake must run before any selection, because it sets the
 * panel, prefab, type and parent.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

///
/// 選択枠クラス
///

public class MEMapSelect : CEIBehaviour
{

    /// <summary>
    /// マップコントロール
    /// </summary>
    [SerializeField]
    [DisplayName("マップコントロール")]
    private MEMapControl        m_MapCtrl;

    /// <summary>
    /// default選択オブジェクト
    /// </summary>
    [SerializeField]
    [DisplayName("default選択オブジェクト")]
    private GameObject          m_DefaultObjSelect;

    /// <summary>
    /// defaultタイプ
    /// </summary>
    [SerializeField]
    [DisplayName("defaultタイプ")]
    private int                 m_DefaultType;


    // 選択パネル特有変数

    private UIPanel			            m_Panel;
    /// <summary>
    /// Prefab used for new markers; it starts as m_DefaultObjSelect and is replaced by
    /// ChangeHexObject.
    /// </summary>
    private GameObject                  m_ObjSelect;
    private GameObject                  m_ObjParent;
    /// <summary>
    /// Type stamped on new selections and compared in SelectHex's overlap check.
    /// </summary>
    private int                         m_Type;
    private SelectData                  m_DragSelect;
    /// <summary>
    /// Called after each CreateHex with the marker, the current type and whether it was newly
    /// instantiated (true) or taken from the pool (false).
    /// </summary>
    public Action<GameObject, int, bool> m_ChangeHexData;
    private List<SelectData>            m_SelectList = new List<SelectData>();
    private Vector3                     m_DragStartPos = Vector3.zero;
    /// <summary>
    /// Allowed hex range, with min inclusive and max exclusive; the default spans -32767 up to
    /// 32768 on both axes.
    /// </summary>
    private Rect                        m_HexRect = new Rect(-32767, -32767, 65535, 65535);
    /// <summary>
    /// Deactivated markers kept for reuse by CreateHex.
    /// </summary>
    private List<GameObject>            m_UnusedHexList = new List<GameObject>();
    /// <summary>
    /// Class instantiated for each selection; it needs a public (GameObject, Vector2i, int)
    /// constructor, which PanzerData has.
    /// </summary>
    private Type                        m_SelectClassType = typeof(SelectData);


   



    // クリックイベント　
    public event ClickEventHandler m_ClickEvent;

    // クリックイベント引数
    public class ClickEventArgs : EventArgs {
        /// <summary>
        /// May be null when the object is not a recorded selection.
        /// </summary>
        public SelectData select;
        public bool isPress;
        /// <summary>
        /// None of the three events raised in this file sets this flag.
        /// </summary>
        public bool isDrag;
        public bool isRelease;
        public bool isDoubleClick;
    }

    // クリックイベントハンドラ
    public delegate void ClickEventHandler(object sender, ClickEventArgs e);

    public class SelectData {
        public GameObject               obj;
        public Vector2i                 hex;
        public int                      type;

        public SelectData(GameObject o, Vector2i h, int ty) {
            obj = o;
            hex = h;
            type = ty;
        }

        /// <summary>
        /// Linear scan that returns the first entry at the hex, or null.
        /// </summary>
        public static SelectData Search(List<SelectData> list, Vector2i hex)
        {
            foreach (SelectData data in list) {
                if (data.hex.x == hex.x && data.hex.y == hex.y) {
                    return data;
                }
            }

            return null;
        }

        public static SelectData Search(List<SelectData> list, Vector2i hex, int type)
        {
            foreach (SelectData data in list) {
                if (data.hex.x == hex.x && data.hex.y == hex.y && data.type == type) {
                    return data;
                }
            }

            return null;
        }

        public static SelectData Search(List<SelectData> list, GameObject obj)
        {
            foreach (SelectData data in list) {
                if (data.obj == obj) {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a new list that is empty when nothing matches; the entries themselves are shared
        /// with the source list.
        /// </summary>
        public static List<SelectData> Search(List<SelectData> list, int type)
        {
            List<SelectData> rtn_list = new List<SelectData>();

            foreach (SelectData data in list) {
                if (data.type == type) {
                    rtn_list.Add(data);
                }
            }

            return rtn_list;
        }
    }

    public class PanzerData : SelectData {
        public int                      angle;

        public PanzerData(GameObject o, Vector2i h, int ty) : base(o, h, ty) {
            obj     = o;
            hex     = h;
            angle   = 0;
            type    = ty;
        }

        public PanzerData(GameObject o, Vector2i h, int ty, int a) : base(o, h, ty) {
            obj     = o;
            hex     = h;
            angle   = a;
            type    = ty;
        }
    }


	//-------------------------------------------
	// GameObject関係
	//-------------------------------------------
    public void Awake() {
		m_Panel = GetComponent<UIPanel>();
        m_ObjSelect = m_DefaultObjSelect;
        m_Type = m_DefaultType;
        m_ObjParent = gameObject;
	}
    
    public void Start() {
    }

    // 操作することができるHEXの範囲を指定する
    public void SetHexRect(int xMin, int yMin, int xMax, int yMax)
    {
        // Values are read as hex coordinates by SelectHex, not as pixels.
        m_HexRect.xMin = xMin;
        m_HexRect.yMin = yMin;
        m_HexRect.xMax = xMax;
        m_HexRect.yMax = yMax;
    }

    // デフォルト用の親オブジェクトを取得
    public GameObject GetDefaultSelectObject() {
        return m_DefaultObjSelect;
    }

    //親オブジェクトを取得
    public GameObject GetParentObject() {
        return m_ObjParent;
    }

    // アルファをセットする
    public void SetAlpha(float value) {
		m_Panel.alpha = value;
	}

	// 現在選択されうるタイプを取得
    public int GetSelectType() {
        return m_Type;
    }

    // クラスを指定して指定のクラスのインスタンスでHEXを管理できるようにする
    public void SetSelectClassType(Type t) {
        m_SelectClassType = t;
    }

	//-------------------------------------------
	// Hex選択関数
	//-------------------------------------------

    // すでに同じ種の素材があるかどうかを検索する
    private int SearchObjectName() {
        int i = 0;
        foreach (GameObject obj in m_UnusedHexList) {
            // Pooled markers are matched by the name given at instantiation, so only markers made
            // from a prefab with the current name are reused.
            if (obj.name == "Select_" + m_ObjSelect.name) return i;
            ++i;
        }

        return -1;
    }

    // 特定の位置にHexを生成する
    public GameObject CreateHex(Vector2 pos) {
        bool isCreate = true;
        GameObject obj = null;

        if (m_UnusedHexList.Count > 0) {
            int idx = SearchObjectName();

            if (idx >= 0) {
                isCreate = false;
                obj = m_UnusedHexList[idx];
                m_UnusedHexList.RemoveAt(idx);
                // A reused marker gets a reset transform on itself and on its direct children
                // before it is positioned.
                obj.transform.parent = m_ObjParent.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                for (int i = 0; i < obj.transform.childCount; i++) {
                    Transform tran = obj.transform.GetChild(i);
                    tran.localPosition = Vector3.zero;
                    tran.localRotation = Quaternion.identity;
                    tran.localScale = Vector3.one;
                }
                obj.SetActive(true);
            }
        }

        if (isCreate) {
            // New markers are named "Select_" plus the prefab name, which SearchObjectName later
            // matches.
            obj = CMNUtil.InstantiatePrefub(m_ObjSelect, "Select_" + m_ObjSelect.name, m_ObjParent.transform);
            obj.layer = m_ObjParent.layer;
        }

        obj.transform.localScale = Vector3.one;
        // Position is stored relative to the parent's local position, with z taken from the
        // parent, so the marker lands on the map position of the hex.
        obj.transform.localPosition = new Vector3(pos.x - m_ObjParent.transform.localPosition.x, pos.y - m_ObjParent.transform.localPosition.y, m_ObjParent.transform.localPosition.z);

        if (m_ChangeHexData != null) {
            m_ChangeHexData(obj, m_Type, isCreate);
        }


        return obj;
    }


    // Hexのテクスチャを変更する
    public void ChangeHexObject(GameObject obj, int type, GameObject objParent = null, Action<GameObject, int, bool> changeHexData = null) {
        // Later CreateHex and SelectHex calls use this prefab and type.
        m_ObjSelect = obj;
        m_Type = type;

        if (objParent != null) {
            m_ObjParent = objParent;
        }

        // Always replaced, so passing no callback clears the previous one.
        m_ChangeHexData = changeHexData;
    }

    // Hexを選択状態にする
    public bool SelectHex(Vector2i hex, bool overlapEnable = false, bool overlapTypeEnable = false) {
        // Without overlapEnable a hex holds one marker. The same type is rejected, a different
        // type is replaced unless overlapTypeEnable is set, and with overlapTypeEnable any
        // existing marker blocks the hex.
        if (!overlapEnable) {
            SelectData data = SelectData.Search(m_SelectList, hex);

            if (data != null) {
                if (!overlapTypeEnable) {
                    if (data.type == m_Type) {
                        return false;
                    }

                    DeleteHex(data);
                } else {
                    return false;
                }
            }
        }

        if (hex.x < m_HexRect.xMin) return false;
        if (hex.y < m_HexRect.yMin) return false;
        if (hex.x >= m_HexRect.xMax) return false;
        if (hex.y >= m_HexRect.yMax) return false;

        Vector2 pos = m_MapCtrl.GetHex2Pos(hex);
        GameObject obj = CreateHex(pos);
        // Created through reflection so callers can store a SelectData subclass chosen by
        // SetSelectClassType.
        SelectData data2 = Activator.CreateInstance(m_SelectClassType, new object[]{ obj, hex, m_Type }) as SelectData;
        m_SelectList.Add(data2);
        return true;
    }

    // Hexを選択状態にする(大きさを指定)
    public void SelectHex(Vector2i hex, Vector2i size, bool overlapEnable = false, bool overlapTypeEnable = false) {
        // Covers size.x by size.y offset coordinates from hex; the result of each single selection
        // is ignored.
        for (int x = 0; x < size.x; x++) {
            for (int y = 0; y < size.y; y++) {
                SelectHex(new Vector2i(hex.x + x, hex.y + y), overlapEnable, overlapTypeEnable);
            }
        }
    }


    // Hexを選択状態にする (type用オブジェクトを取得するデリゲート関数を利用)
    public void SelectHex(List<SelectData> lists, Func<int, GameObject> objFunc, GameObject objParent = null, Action<GameObject, int, bool> changeHexData = null, bool overlapEnable = false, bool overlapTypeEnable = false)
    {
        if (m_SelectList == null) {
            m_SelectList = new List<SelectData>();                          // 作成されてないならば、作成する
        }

        foreach (SelectData list in lists) {
            // Only entries that have no marker object yet are created; the caller's SelectData
            // objects themselves are added to m_SelectList.
            if (list.obj == null) {
                if (!overlapEnable && SelectData.Search(m_SelectList, list.hex) != null) {
                    continue;
                }

                Vector2 pos = m_MapCtrl.GetHex2Pos(list.hex);
                // Each entry switches the current prefab, type, parent and callback, so after the
                // loop they stay at the last created entry's values.
                ChangeHexObject(objFunc(list.type), list.type, objParent, changeHexData);
                // This path calls CreateHex directly, so m_HexRect is not checked here.
                list.obj = CreateHex(pos);
                m_SelectList.Add(list);
            }
        }
    }

    // Hexを選択状態にする(Hex文字列を渡して、判別する) フォーマット: hex.x + "," + hex.y, ...
    public void SelectHex(Vector2i hex, string hexStr, bool overlapEnable = false, bool overlapTypeEnable = false) {
        string[] sp = Regex.Split(hexStr, ",");

        // Values are read in x,y pairs; a trailing unpaired value is ignored, and a non-numeric
        // value throws from int.Parse.
        for (int i = 0; i + 1 < sp.Length; i += 2) {
            int hx = int.Parse(sp[i]);
            int hy = int.Parse(sp[i + 1]);

            int add = 0;

            // Offsets are written for an even base row; on an odd base row, odd offset rows shift
            // one to the right. Example: base (2,1) with "0,1" selects (3,2), the TopRight
            // neighbour of (2,1).
            if (hex.y % 2 != 0) {
                if (hy % 2 != 0) add = 1;
            }

            SelectHex(new Vector2i(hex.x + hx + add, hex.y + hy), overlapEnable, overlapTypeEnable);
        }
    }

    // Hexを選択状態にする(MEMapSelectから)
    public void MargeHex(List<SelectData> selectList)
    {
        foreach (SelectData select in selectList) {
            // An existing marker at the hex, of any type, is removed first, and only the first
            // match is removed.
            if (SelectData.Search(m_SelectList, select.hex) != null) {
                DeleteHex(select.hex);
            }

            // The source marker is cloned, so the source list and its objects stay unchanged; the
            // clone keeps the source's name, which is what pooling later matches on.
            GameObject obj = UnityEngine.Object.Instantiate(select.obj) as GameObject;
            obj.transform.parent = m_ObjParent.transform;
            obj.name = select.obj.name;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = (Vector3)(m_MapCtrl.GetHex2Pos(select.hex) - (Vector2)m_ObjParent.transform.localPosition);
            SelectData data2 = Activator.CreateInstance(m_SelectClassType, new object[]{ obj, select.hex, select.type }) as SelectData;
            m_SelectList.Add(data2);
        }
    }

    // Hexを選択しない状態にする(タイプを限定で)
    public bool DeleteHexType(Vector2i hex, int type = -1) {
        // A negative type means the current selection type.
        if (type < 0) type = m_Type;

        SelectData data = SelectData.Search(m_SelectList, hex, type);

        if (data != null) {
            DeleteHex(data);
            return true;
        }

        return false;
    }


    // Hexを選択しない状態にする
    public bool DeleteHex(Vector2i hex) {
        SelectData data = SelectData.Search(m_SelectList, hex);

        if (data != null) {
            DeleteHex(data);
            return true;
        }

        return false;
    }

    public void DeleteHex(SelectData sl) {
        // Markers are pooled and deactivated rather than destroyed.
        m_UnusedHexList.Add(sl.obj);
        sl.obj.SetActive(false);
        if (m_SelectList != null) {
            m_SelectList.Remove(sl);
        }
    }

    // Hexを選択しない状態にする(大きさを指定)
    public void DeleteHex(Vector2i hex, Vector2i size)
    {
        for (int x = 0; x < size.x; x++) {
            for (int y = 0; y < size.y; y++) {
                DeleteHex(new Vector2i(hex.x + x, hex.y + y));
            }
        }
    }

    // この値に含まれないHEXをすべて削除する
    public void DeleteNotInclude(Vector2i hex, Vector2i size) {
        // Runs backwards so that removing an entry does not shift the entries still to be checked.
        for (int i = m_SelectList.Count - 1; i >= 0; i--) {
            // Keeps entries with hex.x ≤ x < hex.x + size.x and hex.y ≤ y < hex.y + size.y.
            if (m_SelectList[i].hex.x < hex.x || hex.x + size.x <= m_SelectList[i].hex.x ||
                m_SelectList[i].hex.y < hex.y || hex.y + size.y <= m_SelectList[i].hex.y) {

                DeleteHex(m_SelectList[i].hex);
            }
        }
    }

    // Hex番号で検索する
    public SelectData Search(Vector2i hex) {
        return SelectData.Search(m_SelectList, hex);
    }

    // Typeで検索する
    public List<SelectData> Search(int type) {
        return SelectData.Search(m_SelectList, type);
    }

    // GameObjectで検索する
    public SelectData Search(GameObject obj) {
        return SelectData.Search(m_SelectList, obj);
    }

    // 選択したHEXをすべてクリアする
    public void ClearAll()
    {
        if (m_SelectList != null) {
            foreach (SelectData select in m_SelectList) {
                m_UnusedHexList.Add(select.obj);
                select.obj.SetActive(false);
            }

            // Markers stay pooled for reuse after the list is emptied.
            m_SelectList.Clear();
        }
    }

    // 選択したタイプのHEXをすべてクリアする
    public void ClearAll(int type) {
        if (m_SelectList != null) {
            foreach (SelectData select in m_SelectList) {
                if (select.type == type) {
                    m_UnusedHexList.Add(select.obj);
                    select.obj.SetActive(false);
                }
            }
        }

        m_SelectList.RemoveAll(sel => sel.type == type);
    }


    // 選択したHEXをセットする
    public void SetSelectHex(List<SelectData> lists) {
        // Stores the caller's list itself; no markers are created or pooled.
        m_SelectList = lists;
    }


    // 選択したHEXをゲットする
    public List<SelectData> GetSelectHex()
    {
        // Returns the live list, so changes by the caller affect this selection.
        return m_SelectList;
    }


	//-------------------------------------------
	// ドラッグ関数
	//-------------------------------------------

    public void DragStart(GameObject obj) {
        m_DragStartPos = obj.transform.localPosition;
        // Null when the pressed object is not a recorded selection; DragEnd then only snaps it
        // back.
        m_DragSelect = Search(obj);

        if (m_ClickEvent != null) {
            ClickEventArgs e = new ClickEventArgs();
            e.select = Search(obj);
            e.isPress = true;
            e.isDrag = false;
            e.isRelease = false;
            e.isDoubleClick = false;
            m_ClickEvent(obj, e);
        }
    }

    // ドラッグ終了するとき(drop させたとき)
    public void DragEnd(GameObject obj) {
        if (m_DragSelect == null) {
            obj.transform.localPosition = m_DragStartPos;

            DragClear();

            return;
        }

        // 現在位置からHEX座標を求める
        Vector3 parentPos = obj.transform.parent.localPosition;
        // The object's position plus its parent's local position gives the map position that
        // GetPos2Hex expects.
        Vector2i hex = m_MapCtrl.GetPos2Hex(obj.transform.localPosition + parentPos);


        // すでにそこにHEXがあった場合は元に戻す
        if (Search(hex) != null) {
            obj.transform.localPosition = m_DragStartPos;

            DragClear();

            return;
        }

        // ピッタリ合わせる
        Vector2 pos = m_MapCtrl.GetHex2Pos(hex);
        // Snaps to the hex centre, again relative to the parent, and keeps the object's own z.
        obj.transform.localPosition = new Vector3(pos.x - parentPos.x, pos.y - parentPos.y, obj.transform.localPosition.z);


        // HEXの値情報の書き換え
        m_DragSelect.hex = hex;

        for (int i = 0; i < obj.transform.childCount; i++) {
            Transform child = obj.transform.GetChild(i);

            // Children that are recorded selections get their hex recomputed from their own map
            // position under the moved parent.
            SelectData selchild = SelectData.Search(m_SelectList, child.gameObject);

            if (selchild != null) {

                selchild.hex = m_MapCtrl.GetPos2Hex(obj.transform.localPosition + parentPos + child.localPosition);

            }
        }



        // The drag entry is cleared before the release event, so handlers see no drag in progress.
        DragClear();


        if (m_ClickEvent != null) {
            ClickEventArgs e = new ClickEventArgs();
            e.select = Search(obj);
            e.isPress = false;
            e.isDrag = false;
            e.isRelease = true;
            e.isDoubleClick = false;
            m_ClickEvent(obj, e);
        }
    }

    // ダブルクリックした時のイベント
    public void DoubleClick(GameObject obj) {
        if (m_ClickEvent != null) {
            ClickEventArgs e = new ClickEventArgs();
            e.select = Search(obj);
            e.isPress = false;
            e.isDrag = false;
            e.isRelease = false;
            e.isDoubleClick = true;
            m_ClickEvent(obj, e);
        }
    }

    /// <summary>
    /// Clears the drag entry so that a later DragEnd without a DragStart snaps back.
    /// </summary>
    private void DragClear() {
        m_DragSelect = null;
    }



}
