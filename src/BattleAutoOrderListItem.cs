/*
 * Builds the rows of the automatic-battle order list and the strategy selection window. Each row
 * is reused: when shown, it drops the event handlers of its previous tank and binds to the new
 * one. It then picks the left or right object group from the tank's side and refreshes the icon,
 * name, HP gauge, marks and strategy label. After that, the tank's damage, move-decided, focus and
 * message events keep the row current, and focusing an operable tank calls the row's order-select
 * delegate. The window reports a picked strategy through its delegate and then closes; closing
 * clears the delegate, so it must be set again before each use. In two tutorial steps, the window
 * also points an arrow at one strategy.
 */
using DrariLia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;
using LantaTec.Model.PlayerModel;
using Battle;

using System;

/// <summary>
/// BattleAutoChara用リスト要素で表示するキャラアイコン
/// </summary>
public class BattleAutoOrderListCharaIcon : CMNBehaviour
{
    #region もう一つのキャラオブジェクト

    /// <summary>
    /// The portrait receives either the default or the gray material through grayScale, and never
    /// both.
    /// </summary>
    [SerializeField,BeginGroup("キャラテクスチャ"),DisplayName("UITexture")]
    private UITexture m_CharaTexture = null;
    [SerializeField, DisplayName("通常時マテリアル")]
    private Material m_CharaTextureDefaultMaterial = null;
    [SerializeField, DisplayName("大破時マテリアル")]
    private Material m_CharaTextureGrayMaterial = null;
    /// <summary>
    /// Disabled while grayScale is true, so a destroyed tank's portrait stops taking hits.
    /// </summary>
    [SerializeField, DisplayName("当たり判定"), EndGroup]
    private BoxCollider m_CharaTextureCollider = null;

    /// <summary>
    /// The background switches shaders instead of materials, so its gray state is set by shader
    /// assignment alone.
    /// </summary>
    [SerializeField, BeginGroup("キャラテクスチャ背景"),DisplayName("UITexture")]
    private UITexture m_CharaTextureBG = null;
    [SerializeField, DisplayName("通常時シェーダー")]
    private UnityEngine.Shader m_CharaTextureBGDefaultShader = null;
    [SerializeField, EndGroup, DisplayName("大破時シェーダー")]
    private UnityEngine.Shader m_CharaTextureBGGrayShader = null;

    /// <summary>
    /// 特殊テクスチャ表示します
    /// </summary>
    public bool grayScale
    {
        // Write-only setter that changes the material, the background shader and the collider
        // together, so one assignment keeps all three consistent.
        set
        {
            if (value)
            {
                // ダメージテクスチャを表示します
                m_CharaTexture.material = m_CharaTextureGrayMaterial;
                // 背景テクスチャを表示します
                m_CharaTextureBG.shader = m_CharaTextureBGGrayShader;
            }
            else
            {
                // 通常テクスチャを表示します
                m_CharaTexture.material = m_CharaTextureDefaultMaterial;
                // 背景テクスチャを表示します
            m_CharaTextureBG.shader = m_CharaTextureBGDefaultShader;
            }
            // The collider is enabled only in the normal state, the inverse of the flag.
            m_CharaTextureCollider.enabled = !value;
        }
    }

    /// <summary>
    /// キャラデータを更新します
    /// </summary>
    public void SetData(BattleCrewData data)
    {
        // Loads the crew's resource, using its resource type and the large cut-in texture kind.
        AppUtil.ChangeCharaTexture(m_CharaTexture, data.resource, ECharaTextureType.eCutInL, data.resource_type);
    }
    #endregion
}

/// <summary>
/// BattleAutoOrderの各選択要素
/// </summary>
public class BattleAutoOrderListItem : ListItemGeneric<BattleAutoOrderListItem.Data>
{
    /// <summary>
    /// 要素データ
    /// </summary>
    public struct Data
    {
        /// <summary>
        /// Must be non-null, because OnItemShow reads its group without a null check.
        /// </summary>
        public BattlePanzer panzer;
        /// <summary>
        /// This and the next two delegates may be null; every call site checks before invoking.
        /// </summary>
        public ClickOrderSelectButtonDelegate clickOrderSelectDelegate;
        public ClickCharaIconButtonDelegate clickCharaIconDelegate;
        public ShowMessageBalloonDelegate showMessageDelegate;
    }

    /// <summary>
    /// 左右用切り替え用の要素群
    /// </summary>
    [System.Serializable]
    private class ObjGroup
    {
        [DisplayName("キャラアイコン")]
        public BattleAutoOrderListCharaIcon charaIcon;
        [DisplayName("リスト表示基準位置")]
        public Transform listPosition;
        [DisplayName("フラッグアイコンオブジェクト")]
        public GameObject flagObject;
        [DisplayName("操作未設定マーク")]
        public GameObject needOrderObject;
        [DisplayName("操作済みマーク")]
        public GameObject orderedObject;
        [DisplayName("選択中マーク")]
        public GameObject selectedObject;
        [DisplayName("セリフ表示基準位置")]
        public Transform messagePosition;

        /// <summary>
        /// オブジェクトの表示を切り替える
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool enabled
        {
            // Write-only toggle used to show one side's set and hide the other. It touches the
            // icon and the four marks but not the two position transforms, and only the icon gets
            // an explicit null check.
            set
            {
                if (null != charaIcon)
                    charaIcon.gameObject.SetActive(value);
                flagObject.SafeActive(value);
                needOrderObject.SafeActive(value);
                orderedObject.SafeActive(value);
                selectedObject.SafeActive(value);
            }
        }
    }

    /// <summary>
    /// キャラアイコンクリック時デリゲート
    /// </summary>
    public delegate void ClickCharaIconButtonDelegate(BattleAutoOrderListItem item, BattlePanzer target);

    /// <summary>
    /// 作戦選択ボタンクリック時デリゲート(戦術AIの選択を出してくれ)
    /// </summary>
    public delegate void ClickOrderSelectButtonDelegate(BattleAutoOrderListItem item, BattlePanzer target);

    /// <summary>
    /// メッセージ表示時デリゲート
    /// </summary>
    public delegate void ShowMessageBalloonDelegate(Transform parent, BattlePanzer target, string msg);

    /// <summary>
    /// Used when the tank's group is LEFT; the right set is used for every other group value.
    /// </summary>
    [UnityEngine.SerializeField, DisplayName("左軍用")]
    private ObjGroup m_ObjGroupLeft = null;

    [UnityEngine.SerializeField, DisplayName("右軍用")]
    private ObjGroup m_ObjGroupRight = null;

    [UnityEngine.SerializeField, DisplayName("名前ラベル")]
    private UILabel m_NameLabel = null;

    [UnityEngine.SerializeField, DisplayName("HPゲージ")]
    private UISlider m_HpGauge = null;

    [UnityEngine.SerializeField, DisplayName("作戦ボタンオブジェクト")]
    private GameObject m_OrderButtonObj = null;

    [UnityEngine.SerializeField, DisplayName("作戦ボタンラベル")]
    private UILabel m_OrderButtonLabel = null;

    [UnityEngine.SerializeField, DisplayName("スクロール用オブジェクト")]
    private GameObject m_ScrollObj = null;

    /// <summary>
    /// Holds the tank whose events this row is subscribed to, so the next OnItemShow can
    /// unsubscribe before the row is reused.
    /// </summary>
    private BattlePanzer m_CurrentPanzer = null;
    /// <summary>
    /// Whichever of the left or right sets was enabled last; the marks, icon and positions are
    /// always read through it.
    /// </summary>
    private ObjGroup m_CurrentObj = null;
    private ClickOrderSelectButtonDelegate m_OnClickButtonOrderSelect = null;
    private ClickCharaIconButtonDelegate m_OnClickButtonCharaIcon = null;
    private ShowMessageBalloonDelegate m_OnShowMessageBalloon = null;

    #region 外部参照用

    /// <summary>
    /// キャラアイコンオブジェクト
    /// </summary>
    public GameObject charaIconObj { get { return m_CurrentObj.charaIcon.gameObject; } }

    /// <summary>
    /// 作戦選択ウィンドウの表示位置
    /// </summary>
    public Transform orderSelectWindowPosition { get { return m_CurrentObj.listPosition; } }

    /// <summary>
    /// 作戦選択ボタンのラベルを更新
    /// </summary>
    public StrategyType orderLabel
    {
        set
        {
            // The text id is 50200 plus the enum's integer value; for example, a value of 2 reads
            // Battle text 50202. BattleAutoOrderSelectListItem uses the same scheme.
            m_OrderButtonLabel.SafeText(TextData.GetText("Battle", 50200 + (int)value));
        }
    }

    /// <summary>
    /// 作戦設定未設定マークの有効設定
    /// </summary>
    public bool needOrderMark
    {
        set
        {
            // Does nothing while the order button is hidden, which is the case for dead or
            // opposing tanks, so their marks stay as they are.
            if (null != m_OrderButtonObj && m_OrderButtonObj.activeSelf)
            {
                // The mark can only be turned on for a tank that can take orders and is not an
                // auto target; otherwise it is forced off.
                if (null != m_CurrentPanzer && m_CurrentPanzer.operationEnabled && !m_CurrentPanzer.isAutoTarget)
                {
                    m_CurrentObj.needOrderObject.SafeActive(value);
                }
                else
                {
                    m_CurrentObj.needOrderObject.SafeActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 作戦設定済みマークの有効設定
    /// </summary>
    public bool orderedMark
    {
        set
        {
            // Same guards as needOrderMark, applied to the ordered mark.
            if (null != m_OrderButtonObj && m_OrderButtonObj.activeSelf)
            {
                if (null != m_CurrentPanzer && m_CurrentPanzer.operationEnabled && !m_CurrentPanzer.isAutoTarget)
                {
                    m_CurrentObj.orderedObject.SafeActive(value);
                }
                else
                {
                    m_CurrentObj.orderedObject.SafeActive(false);
                }
            }
        }
    }

    #endregion

    #region 表示更新

    /// <summary>
    /// 要素が画面上に表示された時呼ばれます。更新処理もここで行います。
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemShow(int index, Data item)
    {
        // 表示が切り替わる場合は前に設定された戦車の購読を解除
        if (null != m_CurrentPanzer)
        {
            // Removing the handlers first stops a reused row from reacting to its old tank.
            // Because subscription uses +=, this also prevents duplicate calls when the same tank
            // is shown again.
            m_CurrentPanzer.onDecideMove -= NotifyPanzerDecideMove;
            m_CurrentPanzer.onDamageEvent -= NotifyPanzerDamaged;
            m_CurrentPanzer.onFocusedEvent -= NotifyPanzerFocused;
            m_CurrentPanzer.onShowMessageEvent -= NotifyShowMessage;
        }

        // The delegates are replaced on every show, so a row never keeps callbacks from earlier
        // data.
        m_CurrentPanzer = item.panzer;
        m_OnClickButtonOrderSelect = item.clickOrderSelectDelegate;
        m_OnClickButtonCharaIcon = item.clickCharaIconDelegate;
        m_OnShowMessageBalloon = item.showMessageDelegate;

        // The side decides which object set is visible and which way the name label aligns.
        if (BattleGroup.LEFT == m_CurrentPanzer.group)
        {
            m_ObjGroupLeft.enabled = true;
            m_ObjGroupRight.enabled = false;
            m_CurrentObj = m_ObjGroupLeft;
            m_NameLabel.pivot = UIWidget.Pivot.Left;
        }
        else
        {
            m_ObjGroupLeft.enabled = false;
            m_ObjGroupRight.enabled = true;
            m_CurrentObj = m_ObjGroupRight;
            m_NameLabel.pivot = UIWidget.Pivot.Right;
        }

        // キャラアイコンの更新
        m_CurrentObj.charaIcon.SetData(m_CurrentPanzer.leaderChara);

        // キャラ名の更新
        m_NameLabel.SafeText(m_CurrentPanzer.data.short_name_model);

        // HPゲージの更新
        m_CurrentPanzer.onDamageEvent += NotifyPanzerDamaged;
        // Called once by hand with a null attacker so the gauge and the dead state are filled in
        // immediately; the handler never reads the attacker.
        NotifyPanzerDamaged(m_CurrentPanzer, null);

        // 各マーク初期化
        m_CurrentObj.needOrderObject.SafeActive(false);
        // Marks start cleared; the needOrderMark and orderedMark setters turn them on later.
        m_CurrentObj.orderedObject.SafeActive(false);
        m_CurrentObj.selectedObject.SafeActive(false);

        // 作戦タイプの表示
        orderLabel = m_CurrentPanzer.selectStrategyType;

        // 作戦の変更通知
        m_CurrentPanzer.onDecideMove += NotifyPanzerDecideMove;

        // フラッグの表示
        m_CurrentObj.flagObject.SafeActive(m_CurrentPanzer.isFlag && (BattleRule.Flag == BattleData.currentRule));

        // 戦車のフォーカスの購読
        m_CurrentPanzer.onFocusedEvent += NotifyPanzerFocused;

        // セリフ表示のイベント開始
        m_CurrentPanzer.onShowMessageEvent += NotifyShowMessage;

        // 破壊済みなら作戦開始ボタンを削除する
        if (m_CurrentPanzer.isDead)
        {
            // For a dead tank the row stops here, but the event subscriptions above stay active.
            m_CurrentObj.charaIcon.grayScale = true;
            m_OrderButtonObj.SafeActive(false);
			m_ScrollObj.SafeActive(true);
            return;
        }

        // プレイヤ操作対象のキャラクターなら作戦画面へ遷移可能なように設定
        m_CurrentObj.charaIcon.grayScale = false;
        // The order button appears only for tanks in the same group as the local user, so opposing
        // tanks cannot be given orders.
        m_OrderButtonObj.SafeActive(BattleData.GetGroup(RuntimeData.UserId) == m_CurrentPanzer.group);
		// The scroll object is shown only for dead tanks, in both this path and the damage
		// handler.
		m_ScrollObj.SafeActive(false);
    }

    /// <summary>
    /// 要素が画面上から見えなくなった時に呼ばれます。
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemHide(int index, Data item)
    {
    }

    /// <summary>
    /// 要素が解放される時に呼ばれます。
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    protected override void OnItemRelease(int index, Data item)
    {
    }
    #endregion

    #region ボタンコールバック

    /// <summary>
    /// Tutorial clicks are ignored outside the operation phase. Dead tanks and a null tank are also
    /// ignored.
    /// </summary>
    public void OnClickCharaButton()
    {
        // チュートリアルの場合は操作受け付けない
        if (BattleData.isTutorial && !BattleManager.isOperationPhase) return;

        // 破壊済みの場合は無視
        if (null != m_CurrentPanzer && !m_CurrentPanzer.isDead)
        {
            // 作戦実行中の場合は戦車を選択状態に
            if (m_CurrentPanzer.operationEnabled)
            {
                // Selection is set only when the tank accepts operations and its strategy is
                // Default; every other live case clears it. Focus is set in every live case.
                if (StrategyType.Default == m_CurrentPanzer.selectStrategyType)
                {
                    BattleManager.selection = m_CurrentPanzer;
                }
                else
                {
                    BattleManager.selection = null;
                }
            }
            else
            {
                BattleManager.selection = null;
            }

            // フォーカスは作戦が実行できなくてもそうでなくても変更
            BattleManager.focus = m_CurrentPanzer;

            // The owner's callback runs after selection and focus have been updated.
            if (null != m_OnClickButtonCharaIcon)
            {
                m_OnClickButtonCharaIcon(this, m_CurrentPanzer);
            }
        }
    }

    #endregion

    #region 通知ハンドル

    /// <summary>
    /// Any decided move clears the need-order mark through the property, so the property's
    /// order-button and operability guards still apply.
    /// </summary>
    private void NotifyPanzerDecideMove(BattlePanzer target)
    {
        // とりあえず作戦マークを消す
        needOrderMark = false;
    }

    private void NotifyPanzerDamaged(BattlePanzer target, BattlePanzer attacker)
    {
        // HPゲージの更新
        if (null != m_HpGauge)
        {
            // The float casts avoid integer division. For example, 30 life out of 120 gives 0.25,
            // where integer division would give 0.
            m_HpGauge.value = (float)target.parameter.currentLife / (float)target.parameter.maxLife;
        }

        // 破壊済みなら作戦開始ボタンを削除する
        if (target.isDead)
        {
            // Applies the same dead state as OnItemShow, and also clears the selected and
            // need-order marks. The ordered mark is left untouched.
            m_CurrentObj.charaIcon.grayScale = true;
            m_ScrollObj.SafeActive(true);
            m_OrderButtonObj.SafeActive(false);
            m_CurrentObj.selectedObject.SafeActive(false);
            m_CurrentObj.needOrderObject.SafeActive(false);
        }
    }

    /// <summary>
    /// The selected mark follows focus in both directions. The order-select callback fires only
    /// when focus is gained on a tank that accepts operations.
    /// </summary>
    private void NotifyPanzerFocused(BattlePanzer target, bool focus)
    {
        m_CurrentObj.selectedObject.SafeActive(focus);

        // フォーカスされて、作戦が実行可能な場合はリスト展開
        if (focus 
            && m_CurrentPanzer.operationEnabled 
            && this.m_OnClickButtonOrderSelect != null )
        {
                m_OnClickButtonOrderSelect(this, m_CurrentPanzer);
        }
    }

    /// <summary>
    /// Message balloons are anchored to the active side's message position, so they appear on the
    /// same side as the portrait.
    /// </summary>
    private void NotifyShowMessage(BattlePanzer target, string msg)
    {
        if (null != this.m_OnShowMessageBalloon)
        {
            m_OnShowMessageBalloon(m_CurrentObj.messagePosition, target, msg);
        }
    }

    #endregion
}

/// <summary>
/// 作戦選択リスト要素
/// </summary>
public class BattleAutoOrderSelectListItem : CMNBehaviour
{
    /// <summary>
    /// Set in the inspector. Awake reads it once, so changing it at runtime does not update the
    /// label.
    /// </summary>
    [DisplayName("作戦タイプ")]
    public Battle.StrategyType strategyType;

    private void Awake()
    {
        // 表示されるテキストを更新します
        var label = GetComponentInChildren<UILabel>();
        // Uses the same 50200-based text id as the row's orderLabel, so the button text matches
        // the label shown in the row.
        label.SafeText(TextData.GetText("Battle", 50200 + (int)strategyType));
    }
}

/// <summary>
/// キャラ選択時の作戦選択ウィンドウ
/// </summary>
public class BattleAutoOrderSelectWindow : WindowBase
{
    /// <summary>
    /// 作戦を選択完了した時のデリゲート
    /// </summary>
    public delegate void OnSelectOrderDelegate(Battle.StrategyType type);

    /// <summary>
    /// Filled lazily on first use and includes inactive children. The cache is never refreshed
    /// afterwards.
    /// </summary>
    private BattleAutoOrderSelectListItem[] m_ListItems = null;
    private OnSelectOrderDelegate m_OnSelectDelegate = null;

    #region 公開アクセサ

    /// <summary>
    /// Cleared on every Close, so an opener has to assign it after the window closes.
    /// </summary>
    public OnSelectOrderDelegate onSelectDelegate
    {
        get { return m_OnSelectDelegate; }
        set { m_OnSelectDelegate = value; }
    }

    #endregion

    /// <summary>
    /// Requests made during an open or close transition are dropped, not queued.
    /// </summary>
    public override void Open()
    {
        // 開いている最中、閉じてる最中は抜ける
        if (m_Opening || m_Closing)
        {
            return;
        }

        // 表示
        base.Open();

        // チュートリアル対応
        if (BattleData.IsTutorial(2002))
        {
            // 解説
            StartCoroutine(PlayTutorial_First_Operation1_2());
        }
        else if (BattleData.IsTutorial(3002))
        {
            // 解説
            StartCoroutine(PlayTutorial_Second_Operation1_2());
        }
    }

    /// <summary>
    /// Skipped during transitions, in which case the delegate also survives.
    /// </summary>
    public override void Close(bool deleteEnable = false)
    {
        // 開いている最中、閉じてる最中は抜ける
        if (m_Opening || m_Closing)
        {
            return;
        }

        // デリゲートをリセット
        m_OnSelectDelegate = null;

        // 非表示
        base.Close(deleteEnable);
    }

    /// <summary>
    /// 指定された作戦のボタンを押せなくします
    /// </summary>
    /// <param name="type"></param>
    public void DisableListItem(Battle.StrategyType type)
    {
        // 作戦リスト群を検索する
        if (null == m_ListItems)
        {
            // The inactive-children flag lets buttons that are currently hidden be found too.
            m_ListItems = GetComponentsInChildren<BattleAutoOrderSelectListItem>(true);
        }

        // 質問するタイプのものを探す
        if (null != m_ListItems)
        {
            foreach (var item in m_ListItems)
            {
                // UIButtonのisEnableを設定する
                var btn = item.GetComponent<UIButton>();
                if (null != btn)
                {
                    // Every button is re-enabled except those matching the type. A later call with
                    // another type therefore restores the previously disabled button.
                    btn.isEnabled = !(type == item.strategyType);
                }
            }
        }
    }

    /// <summary>
    /// 順位リストの選択肢の１要素が選ばれた時に呼ばれます
    /// </summary>
    /// <param name="select"></param>
    public void OnClickOrderListItem(GameObject select)
    {
        // クリックされた要素のコンポーネントの値により処理を変えています。
        var selectItem = select.GetComponent<BattleAutoOrderSelectListItem>();
        // The delegate runs before Close because Close sets it to null. Clicks on objects that are
        // not strategy items still close the window.
        if (null != selectItem)
        {
            // 戦略が選択された通知を行う(カメラが動いているので、動きが終わった後に戦車を動かして欲しい)
            if (null != m_OnSelectDelegate) m_OnSelectDelegate(selectItem.strategyType);
        }

        // クローズ中じゃなければ閉じる
        if (!IsClosing) Close();
    }

    /// <summary>
    /// Input stays locked until the opening transition ends, then the tutorial script plays. After
    /// that, an arrow points at the Attack item and the tutorial advances one step.
    /// </summary>
    private IEnumerator PlayTutorial_First_Operation1_2()
    {
        // 入力禁止にします
        var scene = DrariLia.SceneBase.Instance as AppScene;
        if (null != scene) scene.LockInput();

        // ウィンドウが開かれるとき
        while (m_Opening)
        {
            // Waits one frame per loop until m_Opening clears.
            yield return null;
        }

        // 入力禁止を解除します
        if (null != scene) scene.UnLockInput();

        // チュートリアル説明を開きます
        var mng = TutorialManager.Load();
        // Waits for the tutorial script to finish before the arrow is shown.
        yield return StartCoroutine(mng.Play("battle_first_operation1_2"));

        // 特定の作戦を指す矢印を表示
        mng.DisplayClickArrow(GetListItem(StrategyType.Attack).gameObject, TutorialTapArrow.EType.eLeft);

        // 説明完了通知
        BattleData.NextTutorialStep();
    }

    /// <summary>
    /// Same sequence as the first tutorial, but the arrow targets the Defense item.
    /// </summary>
    private IEnumerator PlayTutorial_Second_Operation1_2()
    {
        // 入力禁止にします
        var scene = DrariLia.SceneBase.Instance as AppScene;
        if (null != scene) scene.LockInput();

        // ウィンドウが開かれるとき
        while (m_Opening)
        {
            yield return null;
        }

        // 入力禁止を解除します
        if (null != scene) scene.UnLockInput();

        // チュートリアル説明を開きます
        var mng = TutorialManager.Load();
        // The arrow is shown only after this script completes.
        yield return StartCoroutine(mng.Play("battle_second_operation1_2"));

        // 特定の作戦を指す矢印を表示
        mng.DisplayClickArrow(GetListItem(StrategyType.Defense).gameObject, TutorialTapArrow.EType.eLeft);

        // 説明完了通知
        BattleData.NextTutorialStep();
    }

    /// <summary>
    /// 指定された種類のリスト要素を返却する
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private BattleAutoOrderSelectListItem GetListItem(Battle.StrategyType type)
    {
        // 作戦要素一覧が無ければ取得する
        if ( null == m_ListItems )
        {
            // Shares the lazily filled cache with DisableListItem.
            m_ListItems = GetComponentsInChildren<BattleAutoOrderSelectListItem>(true);
        }

        // 指定作戦の要素を返却する
        foreach (var item in m_ListItems)
        {
            // Returns the first matching item, or null when no item has that strategy type.
            if ( type == item.strategyType )
            {
                return item;
            }
        }

        return null;
    }
}
