/*
 * Runs a scripted tutorial: Play looks up a named list of commands, turns each into a small
 * command object through CreateExecuteCommandData, and runs them strictly in order. A command runs
 * either at once through Execute or as a nested coroutine through YieldExecute. Each command
 * object calls back into the matching private overload on the manager, which moves the prebuilt
 * windows and arrows under the scene's front panel. Message commands block until OnClick clears
 * m_WaitMessageReturn, so taps must reach OnClick while a message is up. DisplayClickArrow
 * separately highlights one object by reparenting it and the click mask, remembering where it came
 * from so that Clear can put it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// チュートリアル管理.
/// チュートリアルは指定された演出タグをパースして実施するという流れになるので、
/// 途中で内部分岐はできないです。
/// </summary>
public class TutorialManager : CMNBehaviour<TutorialManager>
{
    // 固定コマンド
    private const int COMMAND_TYPE_WINDOW_R                     =  1;   // 右顔戦闘メッセージ表示
    private const int COMMAND_TYPE_WINDOW_L                     =  2;   // 左顔戦闘メッセージ表示
    private const int COMMAND_TYPE_WINDOW_CLEAR                 =  4;   // 戦闘メッセージ非表示
    private const int COMMAND_TYPE_ARROW_R                      = 11;   // 右向き矢印表示
    private const int COMMAND_TYPE_ARROW_L                      = 12;   // 左向き矢印表示
    private const int COMMAND_TYPE_ARROW_CLEAR                  = 13;   // 矢印非表示
    private const int COMMAND_TYPE_WAIT                         = 20;   // 待機
    /// <summary>
    /// Like the codes above, this value is matched against each command's type in
    /// CreateExecuteCommandData; a type not listed here is logged there and the command is skipped.
    /// </summary>
    private const int COMMAND_TYPE_FOCUS_PANZER                 = 30;   // パンツァーへフォーカスをあてる

    /// <summary>
    /// Each prefab here is instantiated once in Awake, and its own localPosition and localScale are
    /// reapplied as the layout whenever its instance is shown.
    /// </summary>
    [SerializeField, DisplayName("右顔メッセージウィンドウプレハブ"), DisallowNullOrEmpty]
    private GameObject   m_WindowRPrefab;

    [SerializeField, DisplayName("左顔メッセージウィンドウプレハブ"), DisallowNullOrEmpty]
    private GameObject   m_WindowLPrefab;

    [SerializeField, DisplayName("右向き矢印プレハブ"), DisallowNullOrEmpty]
    private GameObject   m_ArrowRPrefab;

    [SerializeField, DisplayName("左向き矢印プレハブ"), DisallowNullOrEmpty]
    private GameObject   m_ArrowLPrefab;


    /// <summary>
    /// The prefab's local position and scale are copied onto the empty holder object, not the arrow
    /// itself, in DisplayClickArrow.
    /// </summary>
    [SerializeField, DisplayName("クリック矢印プレハブ"), DisallowNullOrEmpty]
    private GameObject   m_ArrowClickPrefab;

    /// <summary>
    /// Disabled in Awake and Clear; enabled while Play runs and while a click target is
    /// highlighted.
    /// </summary>
    [SerializeField, DisplayName("タップして進む用コライダー")]
    private BoxCollider  m_ClickMaskCollider;

    /// <summary>
    /// Its layer is switched to the highlighted target's layer and it is moved under that layer's
    /// camera; Play restores the layer saved in Awake.
    /// </summary>
    [SerializeField, DisplayName("クリックマスクオブジェクト")]
    private GameObject   m_ClickMaskObj;

    /// <summary>
    /// An object passed to DisplayClickArrow is moved under this parent while it is highlighted.
    /// </summary>
    [SerializeField, DisplayName("クリック対象の親になるオブジェクト")]
    private GameObject   m_ClickTargetParent;


    private TutorialMessageWindow   m_WindowR;
    private TutorialMessageWindow   m_WindowL;
    private TutorialTextArrow       m_ArrowR;
    private TutorialTextArrow       m_ArrowL;
    private GameObject              m_ArrowClick;
    /// <summary>
    /// Empty holder created in Awake that wraps the click arrow, so DisplayClickArrow positions,
    /// layers and activates the holder while the arrow keeps its prefab transform.
    /// </summary>
    private GameObject              m_ArrowClickParent;
    private TutorialTapArrow        m_TapArrow;
    /// <summary>
    /// Set only while a window command runs, so OnClick's Skip reaches just the window currently
    /// typing; null otherwise.
    /// </summary>
    private TutorialMessageWindow   m_CurrentWindow;
    /// <summary>
    /// Set to true only after the message text has finished; OnClick sets it to false, which lets
    /// MessageWindowProc continue.
    /// </summary>
    private bool                    m_WaitMessageReturn;

    /// <summary>
    /// Target of DisplayClickArrow plus its original parent and local position, kept so Clear can
    /// restore them; null when nothing is highlighted.
    /// </summary>
    private GameObject              m_FrontColliderObj;
    private Transform               m_FrontColliderParent;
    private Vector3                 m_FrontColliderLocalPos;
    private int                     m_ClickMaskDefaultLayer;

    /// <summary>
    /// 「TutorialManager」をロード.
    /// 既にロード済みならそのインスタンスを返す.
    /// </summary>
    public static TutorialManager Load()
    {
        return LoadInstance("TutorialManager", "Prefabs/Common/CmnTutorialSystem");
    }
    protected override void Awake()
    {
        base.Awake();

        // Every prefab is instantiated under this transform and deactivated at once, so nothing
        // appears until a command moves it to the front panel.
        var obj = CMNUtil.InstantiatePrefub(m_WindowRPrefab, m_WindowRPrefab.name, transform);
        m_WindowR = obj.GetComponent<TutorialMessageWindow>();
        obj.SetActive(false);

        obj = CMNUtil.InstantiatePrefub(m_WindowLPrefab, m_WindowLPrefab.name, transform);
        m_WindowL = obj.GetComponent<TutorialMessageWindow>();
        obj.SetActive(false);

        obj = CMNUtil.InstantiatePrefub(m_ArrowRPrefab, m_ArrowRPrefab.name, transform);
        m_ArrowR = obj.GetComponent<TutorialTextArrow>();
        obj.SetActive(false);

        obj = CMNUtil.InstantiatePrefub(m_ArrowLPrefab, m_ArrowLPrefab.name, transform);
        m_ArrowL = obj.GetComponent<TutorialTextArrow>();
        obj.SetActive(false);

        obj = CMNUtil.InstantiatePrefub(m_ArrowClickPrefab, m_ArrowClickPrefab.name, transform);
        m_ArrowClick = obj;
        // The click arrow goes inside a new empty holder that is itself parented here and starts
        // inactive.
        m_ArrowClickParent = new GameObject(m_ArrowClickPrefab.name + "_parent");
        m_ArrowClick.transform.parent = m_ArrowClickParent.transform;
        m_ArrowClickParent.transform.parent = transform;
        m_ArrowClickParent.SetActive(false);
        m_TapArrow = obj.GetComponent<TutorialTapArrow>();

        // Saved because DisplayClickArrow overwrites the mask's layer; Play puts it back before
        // running commands.
        m_ClickMaskDefaultLayer = m_ClickMaskObj.layer;
        m_ClickMaskCollider.enabled = false;
    }

    /// <summary>
    /// Coroutine that must be started with StartCoroutine; an unknown tutorial name logs a warning
    /// and ends without touching the mask or collider.
    /// </summary>
    public IEnumerator Play(string name)
    {
        var commands = TutorialSetting.Instance.GetCommandData(name);
        if (commands == null)
        {
            CMNDebug.LogWarning(string.Format("failed found tutorial data. name={0}", name));
            yield break;
        }

        m_ClickMaskObj.SetLayer(m_ClickMaskDefaultLayer);
        m_ClickMaskCollider.enabled = true;

        // A yielding command finishes completely before the next one starts, so a message window
        // holds the sequence until it is tapped.
        foreach (var command in commands)
        {
            var data = CreateExecuteCommandData(command);
            // Null when the type was unknown or parsing its values threw; such commands are
            // skipped.
            if (data != null)
            {
                if (data.needYield)
                {
                    yield return StartCoroutine(data.YieldExecute(this));
                }
                else
                {
                    data.Execute(this);
                }
            }
        }

        // Returns every borrowed object to this transform once the last command is done.
        Clear();
        m_ClickMaskCollider.enabled = false;
    }

    /// <summary>
    /// チュートリアルメッセージをクリア.
    /// </summary>
    public void Clear()
    {
        // Each window and arrow is reparented back under the manager and hidden, undoing whatever
        // front-panel placement a command gave it.
        m_WindowR.transform.parent = transform;
        m_WindowR.gameObject.SetActive(false);
        m_WindowL.transform.parent = transform;
        m_WindowL.gameObject.SetActive(false);

        m_ArrowR.transform.parent = transform;
        m_ArrowR.gameObject.SetActive(false);
        m_ArrowL.transform.parent = transform;
        m_ArrowL.gameObject.SetActive(false);
        m_ArrowClickParent.transform.parent = transform;
        m_ArrowClickParent.SetActive(false);

        // The mask returns here at unit scale, undoing the camera parenting done by
        // DisplayClickArrow.
        m_ClickMaskObj.transform.parent = transform;
        m_ClickMaskObj.transform.localScale = Vector3.one;
        m_ClickMaskCollider.enabled = false;

        // Only set by DisplayClickArrow; the target goes back to its saved parent and local
        // position with scale forced to one, ends active, and the reference is dropped so a second
        // Clear does nothing here.
        if (null != m_FrontColliderObj)
        {
            m_FrontColliderObj.transform.parent = m_FrontColliderParent;
            m_FrontColliderObj.transform.localPosition = m_FrontColliderLocalPos;
            m_FrontColliderObj.transform.localScale = Vector3.one;
            m_FrontColliderObj.SetActive(false);
            m_FrontColliderObj.SetActive(true);
            m_FrontColliderObj = null;
        }
    }

    /// <summary>
    /// クリック矢印を表示.
    /// </summary>
    public void DisplayClickArrow(GameObject obj, TutorialTapArrow.EType _type = TutorialTapArrow.EType.eRight)
    {
        // A null object, or one with no BoxCollider in its children, returns with nothing changed.
        if (null == obj)
        { 
            return;            
        }

        var collider = obj.GetComponentInChildren<BoxCollider>();
        if (null == collider)
        {
            CMNDebug.LogWarning("not attached BoxCollider. objname=" + obj.name);
            return;
        }

        // Saved before the object is reparented below, so Clear can restore it.
        m_FrontColliderParent = obj.transform.parent;
        m_FrontColliderLocalPos = obj.transform.localPosition;

        // The mask takes the target's layer and then goes under the camera matching that layer's
        // name.
        m_ClickMaskObj.SetLayer(obj.layer);
        m_ClickMaskCollider.enabled = true;

        m_FrontColliderObj = obj;

        var scene = SceneBase.Instance;
        var layerName = LayerMask.LayerToName(obj.layer);
        // For a layer name not listed here, the mask keeps its current parent and only a warning
        // is logged.
        switch (layerName)
        {
            case "BG":
                m_ClickMaskObj.transform.parent = scene.BGCamera().transform;
                break;
            case "2D":
                m_ClickMaskObj.transform.parent = scene.UICamera().transform;
                break;
            case "Front":
                m_ClickMaskObj.transform.parent = scene.FrontCamera().transform;
                break;
            default:
                CMNDebug.LogWarning("unknown layer name=" + layerName);
                break;
        }

        m_ClickMaskObj.transform.localScale = Vector3.one;
        // Moving the target under m_ClickTargetParent takes it out of its original hierarchy until
        // Clear restores it.
        obj.transform.parent = m_ClickTargetParent.transform;
        m_ClickMaskObj.SetActive(false);
        m_ClickMaskObj.SetActive(true);

        // The arrow holder becomes a child of the target, on the same layer, starting from the
        // prefab's local offset and scale.
        m_ArrowClickParent.SetLayer(obj.layer);
        m_ArrowClickParent.transform.parent = obj.transform;
        m_ArrowClickParent.transform.localPosition = m_ArrowClickPrefab.transform.localPosition;
        m_ArrowClickParent.transform.localScale = m_ArrowClickPrefab.transform.localScale;
        m_ArrowClickParent.SetActive(true);

        // With no UIButton below the target, this prefab offset is used unchanged as the final
        // arrow position.
        Vector3 preArrowPos = m_ArrowClickParent.transform.localPosition; 

        // クリック矢印の位置を動的に調整
        {
            UIButton uiButton = obj.GetComponentInChildren<UIButton>();
            if (null != uiButton)
            { 
                var uiTarget = uiButton.tweenTarget.GetComponent<UIWidget>();
                if (null != uiTarget)
                {   
                    // 矢印表示のタイプに合わせて位置調整
                    if (_type == TutorialTapArrow.EType.eRight)
                    {
                        // The arrow is offset by half the widget width, which is integer-divided:
                        // for width 201 and eRight, x drops by 100; any other type adds 100
                        // instead.
                        preArrowPos.x -= uiTarget.width / 2;
                    }
                    else
                    {
                        preArrowPos.x += uiTarget.width / 2;
                    }
                    // The pivot offset is added after the width shift, for example (-50, 25) for a
                    // BottomLeft widget of width 100.
                    preArrowPos += GetPivotPos(uiTarget);
                }

                // タップ時の動作を仕込む
                List<EventDelegate> onClick = uiButton.onClick;
                UIEventTrigger uiEventTrigger = uiButton.GetComponent<UIEventTrigger>();

                // PressとClickで見るところが異なる
                if (null != uiEventTrigger)
                {
                    // A UIEventTrigger's onPress list wins over its onClick list; if the trigger
                    // is missing or both are empty, the button's own onClick list is used.
                    if (0 < uiEventTrigger.onPress.Count)
                    {
                        onClick = uiEventTrigger.onPress;
                    }
                    else if (0 < uiEventTrigger.onClick.Count)
                    {
                        onClick = uiEventTrigger.onClick;
                    }
                }

                // Inserted at index 0 so Clear runs before the button's existing handlers on the
                // first tap.
                EventDelegate del = new EventDelegate(OnClickArrowTarget);
                del.oneShot = true;             // 消えると広告ボタン押せなくなるので一回でけしてEventDelegateに戻す
                onClick.Insert(0, del);
            }
        }

        // Applied last, after any width and pivot adjustment.
        m_ArrowClickParent.transform.localPosition = preArrowPos;

        m_TapArrow.SetType(_type);
    }

    /// <summary>
    /// Returns half-size offsets chosen by pivot, integer-divided: width 100 and height 50 give
    /// (-50, -25) for TopLeft and (50, 25) for BottomRight. Center, and any pivot not listed,
    /// return zero, as does a null widget.
    /// </summary>
    public Vector3 GetPivotPos( UIWidget _widget)
    {
        Vector3 _result = Vector3.zero;
        if (_widget == null)
            return _result;

        switch( _widget.pivot)
        {
            case UIWidget.Pivot.Top:
                _result.y = -_widget.height / 2;
                break;

            case UIWidget.Pivot.Bottom:
                _result.y = _widget.height / 2;
                break;

            case UIWidget.Pivot.Left:
                _result.x = -_widget.width / 2;
                break;

            case UIWidget.Pivot.Right:
                _result.x = _widget.width / 2;
                break;

            case UIWidget.Pivot.TopLeft:
                {
                    _result.y = -_widget.height / 2;
                    _result.x = -_widget.width / 2;
                    break;
                }

            case UIWidget.Pivot.TopRight:
                {
                    _result.y = -_widget.height / 2;
                    _result.x = _widget.width / 2;
                    break;
                }

            case UIWidget.Pivot.BottomLeft:
                {
                    _result.y = _widget.height / 2;
                    _result.x = -_widget.width / 2;
                    break;
                }

            case UIWidget.Pivot.BottomRight:
                {
                    _result.y = _widget.height / 2;
                    _result.x = _widget.width / 2;
                    break;
                }

        }
        return _result;
    }

    /// <summary>
    /// クリック.
    /// UI側(TutorialPanel)からコールバック用.
    /// </summary>
    public void OnClick()
    {
        // ウィンドウ
        if (null != m_CurrentWindow)
        {
            // During typing this makes ShowMessage finish the text at once.
            m_CurrentWindow.Skip();
        }

        // メッセージ送りのウェイトを解除
        m_WaitMessageReturn = false;
    }

    /// <summary>
    /// Registered as a one-shot delegate on the highlighted button, so tapping it undoes the
    /// highlight through Clear.
    /// </summary>
    private void OnClickArrowTarget()
    {
        Clear();
    }


    /// <summary>
    /// The command constructors parse values, so a missing value or a bad number throws inside this
    /// try; the catch logs the type and all values and returns null, like an unknown type.
    /// </summary>
    private ExecuteCommandData CreateExecuteCommandData(TutorialSetting.TutorialCommand cmd)
    {
        ExecuteCommandData result = null;
        try
        {
            switch (cmd.type)
            {
                case COMMAND_TYPE_WINDOW_R:
                    result = new ExecuteCommandData_WindowR(cmd);
                    break;
                case COMMAND_TYPE_WINDOW_L:
                    result = new ExecuteCommandData_WindowL(cmd);
                    break;
                case COMMAND_TYPE_WINDOW_CLEAR:
                    result = new ExecuteCommandData_WindowClear(cmd);
                    break;

                case COMMAND_TYPE_ARROW_R:
                    result = new ExecuteCommandData_ArrowR(cmd);
                    break;
                case COMMAND_TYPE_ARROW_L:
                    result = new ExecuteCommandData_ArrowL(cmd);
                    break;
                case COMMAND_TYPE_ARROW_CLEAR:
                    result = new ExecuteCommandData_ArrowClear(cmd);
                    break;
                case COMMAND_TYPE_WAIT:
                    result = new ExecuteCommandData_Wait(cmd);
                    break;

                case COMMAND_TYPE_FOCUS_PANZER:
                    result = new ExecuteCommandData_FocusPanzer(cmd);
                    break;

                default:
                    throw new System.Exception("unknown command type.");
            }
        }
        catch (System.Exception e)
        {
            string values = string.Empty;
            foreach (var val in cmd.values)
            {
                values += val + " ";
            }
            CMNDebug.LogWarning("type=" + cmd.type + " values=" + values + "\n" + e.Message + "\n" + e.StackTrace);
        }

        return result;
    }

    /// <summary>
    /// Play reads needYield to choose between the two methods; both do nothing by default.
    /// </summary>
    private class ExecuteCommandData
    {
        public bool needYield {get; protected set;}

        public virtual void Execute(TutorialManager mng)
        {
        }

        public virtual IEnumerator YieldExecute(TutorialManager mng)
        {
            yield break;
        }
    }

    /// <summary>
    /// Expects at least five values: Y position as an integer, then icon resource, resource type,
    /// display name and message text.
    /// </summary>
    private class ExecuteCommandData_Window : ExecuteCommandData
    {
        public int positionY {get; private set;}
        public string resoruce {get; private set;}
        public string resoruce_type { get; private set; }
        public string displayName {get; private set;}
        public string message {get; private set;}

        public ExecuteCommandData_Window(TutorialSetting.TutorialCommand command)
        {
            needYield = true;
            positionY = int.Parse(command.values[0]);
            resoruce = command.values[1];
            resoruce_type = command.values[2];
            displayName = command.values[3];
            message = command.values[4];
        }
    }

    private class ExecuteCommandData_WindowR : ExecuteCommandData_Window
    {
        public ExecuteCommandData_WindowR(TutorialSetting.TutorialCommand command) : base(command)
        {
        }

        public override IEnumerator YieldExecute(TutorialManager mng)
        {
            // The overload is picked at compile time from the static type of this, which routes
            // the call to the manager's window-R version.
            yield return mng.StartCoroutine(mng.YieldExecute(this));
        }
    }
    private class ExecuteCommandData_WindowL : ExecuteCommandData_Window
    {
        public ExecuteCommandData_WindowL(TutorialSetting.TutorialCommand command) : base(command)
        {
        }

        public override IEnumerator YieldExecute(TutorialManager mng)
        {
            yield return mng.StartCoroutine(mng.YieldExecute(this));
        }
    }
    private class ExecuteCommandData_WindowClear : ExecuteCommandData
    {
        public ExecuteCommandData_WindowClear(TutorialSetting.TutorialCommand command)
        {
            needYield = false;
        }

        public override void Execute(TutorialManager mng)
        {
            mng.Execute(this);
        }
    }

    /// <summary>
    /// Expects at least three values: X and Y as integers, then the arrow's text.
    /// </summary>
    private class ExecuteCommandData_Arrow : ExecuteCommandData
    {
        public int positionX {get; private set;}
        public int positionY {get; private set;}
        public string text {get; private set;}

        public ExecuteCommandData_Arrow(TutorialSetting.TutorialCommand command)
        {
            needYield = false;
            positionX = int.Parse(command.values[0]);
            positionY = int.Parse(command.values[1]);
            text = command.values[2];
        }
    }
    private class ExecuteCommandData_ArrowR : ExecuteCommandData_Arrow
    {
        public ExecuteCommandData_ArrowR(TutorialSetting.TutorialCommand command) : base(command)
        {
        }

        public override void Execute(TutorialManager mng)
        {
            mng.Execute(this);
        }
    }
    private class ExecuteCommandData_ArrowL : ExecuteCommandData_Arrow
    {
        public ExecuteCommandData_ArrowL(TutorialSetting.TutorialCommand command) : base(command)
        {
        }

        public override void Execute(TutorialManager mng)
        {
            mng.Execute(this);
        }
    }

    private class ExecuteCommandData_ArrowClear : ExecuteCommandData
    {
        public ExecuteCommandData_ArrowClear(TutorialSetting.TutorialCommand command)
        {
            needYield = false;
        }

        public override void Execute(TutorialManager mng)
        {
            mng.Execute(this);
        }
    }

    /// <summary>
    /// Expects one value, the wait time in seconds.
    /// </summary>
    private class ExecuteCommandData_Wait : ExecuteCommandData
    {
        public float waitSec {get; private set;}
        
        public ExecuteCommandData_Wait(TutorialSetting.TutorialCommand command)
        {
            needYield = true;
            waitSec = float.Parse(command.values[0]);
        }

        public override IEnumerator YieldExecute(TutorialManager mng)
        {
            yield return mng.StartCoroutine(mng.YieldExecute(this));
        }
    }

    /// <summary>
    /// Expects two integer values; the first is cast to Battle.Group when the focus is applied.
    /// </summary>
    private class ExecuteCommandData_FocusPanzer : ExecuteCommandData
    {
        public int group {get; private set;}
        public int team_no {get; private set;}

        public ExecuteCommandData_FocusPanzer(TutorialSetting.TutorialCommand command)
        {
            needYield = false;
            group = int.Parse(command.values[0]);
            team_no = int.Parse(command.values[1]);
        }

        public override void Execute(TutorialManager mng)
        {
            mng.Execute(this);
        }
    }

    private IEnumerator YieldExecute(ExecuteCommandData_WindowR data)
    {
        // The window is placed under the front panel at the prefab's layout; MessageWindowProc
        // then overrides Y.
        m_WindowR.transform.parent = SceneBase.Instance.FrontPanel().transform;
        m_WindowR.transform.localPosition = m_WindowRPrefab.transform.localPosition;
        m_WindowR.transform.localScale = m_WindowRPrefab.transform.localScale;
        m_CurrentWindow = m_WindowR;

        yield return StartCoroutine(MessageWindowProc(data));

        // The window stays visible after this; it is hidden only by a window-clear command or by
        // Clear.
        m_CurrentWindow = null;
    }
    private IEnumerator YieldExecute(ExecuteCommandData_WindowL data)
    {
        m_WindowL.transform.parent = SceneBase.Instance.FrontPanel().transform;
        m_WindowL.transform.localPosition = m_WindowLPrefab.transform.localPosition;
        m_WindowL.transform.localScale = m_WindowLPrefab.transform.localScale;
        m_CurrentWindow = m_WindowL;

        yield return StartCoroutine(MessageWindowProc(data));

        m_CurrentWindow = null;
    }

    /// <summary>
    /// Needs m_CurrentWindow set by the caller. Only Y comes from the command: positionY 120 gives
    /// (prefabX, 120, prefabZ).
    /// </summary>
    private IEnumerator MessageWindowProc( ExecuteCommandData_Window data )
    {
        var pos = m_CurrentWindow.transform.localPosition;
        pos.y = data.positionY;

        m_CurrentWindow.transform.localPosition = pos;
        yield return StartCoroutine(m_CurrentWindow.ShowMessage(data.displayName, data.resoruce, data.resoruce_type, data.message));

        m_WaitMessageReturn = true;

        // messageが終わったらtap待ちループさせます
        while (m_WaitMessageReturn)
        {
            yield return null;
        }

        // Hides the tap-to-continue marker once the tap has been received.
        m_CurrentWindow.DisableTapNext();
    }
    /// <summary>
    /// Only hides the windows; reparenting back under the manager is left to Clear.
    /// </summary>
    private void Execute(ExecuteCommandData_WindowClear data)
    {
        m_WindowR.gameObject.SetActive(false);
        m_WindowL.gameObject.SetActive(false);
    }

    private void Execute(ExecuteCommandData_ArrowR data)
    {
        m_ArrowR.transform.parent = SceneBase.Instance.FrontPanel().transform;
        m_ArrowR.transform.localPosition = m_ArrowRPrefab.transform.localPosition;
        m_ArrowR.transform.localScale = m_ArrowRPrefab.transform.localScale;
        // SetData receives the command's X, Y and text after the prefab layout is applied.
        m_ArrowR.SetData(data.positionX, data.positionY, data.text);
        m_ArrowR.gameObject.SetActive(true);
    }
    private void Execute(ExecuteCommandData_ArrowL data)
    {
        m_ArrowL.transform.parent = SceneBase.Instance.FrontPanel().transform;
        m_ArrowL.transform.localPosition = m_ArrowLPrefab.transform.localPosition;
        m_ArrowL.transform.localScale = m_ArrowLPrefab.transform.localScale;
        m_ArrowL.SetData(data.positionX, data.positionY, data.text);
        m_ArrowL.gameObject.SetActive(true);
    }
    private void Execute(ExecuteCommandData_ArrowClear data)
    {
        m_ArrowR.gameObject.SetActive(false);
        m_ArrowL.gameObject.SetActive(false);
    }

    private IEnumerator YieldExecute(ExecuteCommandData_Wait data)
    {
        // WaitForSeconds follows scaled game time, unlike the message typing, which counts real
        // time.
        yield return new WaitForSeconds(data.waitSec);
    }

    private void Execute(ExecuteCommandData_FocusPanzer data)
    {
        // Without a battle manager, for example outside battle, the command does nothing.
        if (BattleManager.Instance == null)
        {
            return ;
        }
        BattleManager.Instance.SetFocus((Battle.Group)(data.group), data.team_no, false);
    }
}
