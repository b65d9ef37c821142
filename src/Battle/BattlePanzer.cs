/*
 * Runs one tank on a hex battle map. It holds the tank's identity, stats and crew. It turns orders
 * into a hex path in m_MovePath plus a final facing in m_TargetDirection, and walks that path
 * frame by frame through the rotate, wait and move phases. It also fires at the nearest living
 * enemy inside an attack range that depends on the tank's facing. Orders reach the path from
 * player taps (OnNotifySelectMap, OnSelectDirection), from replayed move commands
 * (ApplyMoveCommandData) and from AI commands (AIUpdate). The cooldown fields rely on this call
 * order within each action phase: BattleUpdateStart, then BattleUpdate and Attack every frame,
 * then BattleUpdateFinish. A ghost object previews the planned destination and facing while the
 * player is in control.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Battle
{
    /// <summary>
    /// BattlePanzer looks up this Animation component in Awake and uses it for the damage and
    /// destroy clips without a null check. The attribute makes Unity add the component whenever
    /// this script is attached, so that lookup finds it.
    /// </summary>
    [RequireComponent(typeof(Animation))]
    public class BattlePanzer : DrariLia.CMNBehaviour
    {
#region public
        /// <summary>
        /// These signatures match the private delegate fields below. OnEnemyClick and
        /// OnEnemyDamaged have the shapes of OnDisabledClickDelegate and OnDamageDelegate, so other
        /// tanks' events can be routed to them.
        /// </summary>
        public delegate void OnDamageDelegate(BattlePanzer target, BattlePanzer attacker);
        public delegate void OnDecideMoveDelegate(BattlePanzer target);
        /// <summary>
        /// The bool result matters. OnClick calls each handler separately and counts the click as
        /// handled if any one of them returns true.
        /// </summary>
        public delegate bool OnDisabledClickDelegate(BattlePanzer target);
        public delegate void OnFocusedDelegate(BattlePanzer target, bool focus);
        public delegate void OnShowMessageDelegate(BattlePanzer target, string msg);

        /// <summary>
        /// Each event forwards add and remove to a private delegate field. The class invokes those
        /// fields directly and checks each one for null first, so having no subscribers is valid.
        /// </summary>
        public event OnDamageDelegate onDamageEvent
        {
            add
            {
                m_OnDamageEvent += value;
            }
            remove
            {
                m_OnDamageEvent -= value;
            }
        }

        public event OnDisabledClickDelegate onDisableClickEvent
        {
            add
            {
                m_OnDisabledClickEvent += value;
            }
            remove
            {
                m_OnDisabledClickEvent -= value;
            }
        }

        /// <summary>
        /// Raised after a movement destination is picked on the map, and again after a facing is
        /// chosen with the direction selector.
        /// </summary>
        public event OnDecideMoveDelegate onDecideMove
        {
            add
            {
                m_OnDecideMoveEvent += value;
            }
            remove
            {
                m_OnDecideMoveEvent -= value;
            }
        }

        public event OnFocusedDelegate onFocusedEvent
        {
            add
            {
                m_OnFocusedEvent += value;
            }
            remove
            {
                m_OnFocusedEvent -= value;
            }
        }

        public event OnShowMessageDelegate onShowMessageEvent
        {
            add
            {
                m_OnShowMessageEvent += value;
            }
            remove
            {
                m_OnShowMessageEvent -= value;
            }
        }

        /// <summary>
        /// ユーザーID
        /// </summary>
        public uint userID
        {
            get
            {
                return m_UserId;
            }
        }

        /// <summary>
        /// 所属グループ
        /// </summary>
        public Group group
        {
            get
            {
                return m_MyGroup;
            }
        }

        /// <summary>
        /// 戦車ID
        /// </summary>
        public int panzerID
        {
            get
            {
                return m_PanzerId;
            }
        }

        /// <summary>
        /// リーダーか？
        /// </summary>
        public bool isLeader
        {
            get
            {
                return m_IsLeader;
            }
        }

        /// <summary>
        /// フラッグ戦力か？
        /// </summary>
        public bool isFlag
        {
            get
            {
                return m_IsFlag;
            }
        }

        /// <summary>
        /// リーダーキャラクターデータを取得する
        /// </summary>
        public BattleCrewData leaderChara
        {
            get
            {
                // The leader is the crew member whose position_no is 1. Initialize renumbers the
                // first crew member at position 0 to 1 for tanks with user_id 0, so those tanks
                // get a leader. Returns null when crew data is missing or no member sits at
                // position 1.
                if (m_PanzerData != null && m_PanzerData.crew_data != null)
                {
                    foreach (var crew in m_PanzerData.crew_data)
                    {
                        if (1 == crew.position_no)
                        {
                            return crew;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 戦車パラメータ
        /// </summary>
        public BattleParameter parameter
        {
            get
            {
                return m_Parameter;
            }
        }

        /// <summary>
        /// 戦車データを取得する
        /// </summary>
        public BattlePanzerData data
        {
            get
            {
                return m_PanzerData;
            }
        }

        /// <summary>
        /// 幅
        /// </summary>
        public int width
        {
            get
            {
                // Reads the size straight from the panzer texture widget, so it reflects whatever
                // texture AppUtil.ChangePanzerTexture assigned in Initialize.
                return m_PanzerTexture.width;
            }
        }

        /// <summary>
        /// 高さ
        /// </summary>
        public int height
        {
            get
            {
                return m_PanzerTexture.height;
            }
        }

        /// <summary>
        /// 大破しているかどうか
        /// </summary>
        public bool isDead
        {
            get
            {
                // Damage subtracts without a lower bound, so life can drop below zero. Anything at
                // or below zero counts as destroyed until Respawn refills life to maxLife.
                return m_Parameter.currentLife <= 0;
            }
        }

        /// <summary>
        /// プレイヤーによる操作が有効か？
        /// </summary>
        public bool operationEnabled
        {
            get
            {
                return m_OperationEnabled;
            }
            // Enabling control snaps the ghost to the real position and drops any pending
            // multi-hex order. For example, a path [A,B,C] collapses to [currentPos], so the
            // player starts planning from where the tank actually stands. Disabling deselects the
            // tank, which removes its hex highlights.
            set
            {
                m_OperationEnabled = value;
                if (m_OperationEnabled)
                {
                    SyncGhostTransform();
                    if (1 < m_MovePath.Count)
                    {
                        m_MovePath.Clear();
                        m_MovePath.Add(currentPos);
                    }
                }
                else
                {
                    selected = false;
                }
                // The ghost follows the new value only while the tank is alive, so a destroyed
                // tank never shows a preview again.
                if (false == isDead && null != m_Ghost)
                {
                    m_Ghost.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// 目標座標が決定かそうでないか
        /// </summary>
        public bool isUpdated
        {
            get
            {
                // True in every phase except NONE. This includes WAIT, when the tank holds a route
                // but is blocked from entering the next hex.
                return Phase.NONE != m_Phase;
            }
        }

        /// <summary>
        /// 到達予定地点
        /// </summary>
        public Vector2i targetPos
        {
            get
            {
                // Needs a non-empty path. The last element is the final destination, while index 0
                // is the hex the tank is on or is currently driving into.
                return m_MovePath[m_MovePath.Count - 1];
            }
        }

        /// <summary>
        /// 今どの地点にいるか
        /// </summary>
        public Vector2i currentPos
        {
            get
            {
                // During MOVE the tank is between m_LastPosition (the hex it left) and
                // m_MovePath[0] (the hex it is entering), so the nearer hex centre wins. At
                // exactly halfway the distances are equal, the strict comparison fails, and the
                // next hex is reported.
                if (m_Phase == Phase.MOVE)
                {
                    var _distLast = Vector2.Distance(transform.localPosition, BattleManager.mapControl.GetHex2Pos(m_LastPosition));
                    var _distNext = Vector2.Distance(transform.localPosition, BattleManager.mapControl.GetHex2Pos(m_MovePath[0]));
                    if (_distLast < _distNext)
                    {
                        return m_LastPosition;
                    }
                    else
                    {
                        return m_MovePath[0];
                    }
                }
                else
                {
                    // m_LastPosition stays null on a fresh tank until something assigns it, for
                    // example Respawn or CorrectPosition. Until then the hex is derived from the
                    // transform's local position.
                    if (null == (Vector2i)m_LastPosition)
                    {
                        return BattleManager.mapControl.GetPos2Hex(transform.localPosition);
                    }
                    else
                    {
                        return m_LastPosition;
                    }
                }
            }
        }

        /// <summary>
        /// 自動が必要な状況
        /// </summary>
        public bool isAutoTarget
        {
            get
            {
                // Any of these three conditions puts the tank in automatic stepping. BattleUpdate
                // then asks the AI for a command whenever the path is down to one hex, and it cuts
                // the path back to a single hex after every rotate or move step, so the AI
                // re-plans one step at a time.
                return m_AttackTarget != null || m_IsAI || StrategyType.Nothing != selectStrategyType;
            }
        }

        /// <summary>
        /// ボイスプレイ中
        /// </summary>
        public bool isVoicePlaying
        {
            get
            {
                // WaitDestroied polls this property, so the destroyed tank stays visible until
                // every registered crew voice list has finished playing.
                if (m_VoiceDict == null)
                {
                    return false;
                }
                foreach (var voiceList in m_VoiceDict.Values)
                {
                    if (voiceList != null && voiceList.isPlaying)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 選択された戦術
        /// </summary>
        public StrategyType selectStrategyType
        {
            get
            {
                return m_SelectStrategyType;
            }
            set
            {
                // The reset runs only on the switch from manual (Nothing) to an automatic
                // strategy. It syncs the ghost, trims the path to the current hex, and clears the
                // tracked attack target and targeting arrow, so no half-planned manual order
                // carries into automatic play. Every other assignment just stores the value.
                if (StrategyType.Nothing == m_SelectStrategyType
                    && StrategyType.Nothing != value)
                {
                    SyncGhostTransform();
                    if (1 < m_MovePath.Count)
                    {
                        m_MovePath.Clear();
                        m_MovePath.Add(currentPos);
                    }
                    m_AttackTarget = null;
                    m_AI.SetTargetData(null);
                    m_TargetingArrow.Clear();
                    m_TargetingArrow.gameObject.SetActive(false);
                }
                m_SelectStrategyType = value;
            }
        }

        /// <summary>
        /// アイコンのワールド座標
        /// </summary>
        public Vector3 iconWorldPos
        {
            get
            {
                // Falls back to the tank's own position when no icon anchor transform is assigned
                // in the inspector.
                if (null != m_IconTransform)
                {
                    return m_IconTransform.position;
                }
                else
                {
                    return transform.position;
                }
            }
        }

        /// <summary>
        /// 向いている方向
        /// </summary>
        public Direction currentDirection
        {
            get
            {
                // m_CurAngle changes gradually during ROTATE, so in the middle of a turn this
                // returns whichever direction BattleUtil maps the partly turned angle to.
                return BattleUtil.GetDirectionFromAngle(m_CurAngle);
            }
        }

        /// <summary>
        /// 現在のヘックス向き
        /// </summary>
        public float currentAngle
        {
            get
            {
                return m_CurAngle;
            }
        }

        /// <summary>
        /// 最後に攻撃した時間
        /// </summary>
        public int lastAttackFrame
        {
            get
            {
                return m_LastAttackFrame;
            }
        }

        /// <summary>
        /// 選択されているか
        /// </summary>
        public bool selected
        {
            get
            {
                return m_Selected;
            }
            set
            {
                // Only real changes run the show and hide logic, so assigning the current value
                // again does not duplicate hex icons.
                if (m_Selected != value)
                {
                    m_Selected = value;

                    // 選択状態指示関係
                    m_SelectedObj.SafeActive(value);
                    if (m_Selected)
                    {
                        // ヘックス表示
                        if (null == m_MoveArea)
                        {
                            // The move area is computed lazily and cached. BattleUpdateStart sets
                            // it back to null, so the next selection recomputes it from the tank's
                            // new position.
                            m_MoveArea = BattleManager.Instance.CalcMoveHexArea(this);
                        }
                        HexIconController.SelectHex(HexIconController.Type.MOVE_AREA, m_MoveArea);
                        HexIconController.SelectHex(HexIconController.Type.MOVE_PATH, m_MovePath);
                        // Showing the attack range reads the ghost's position when the ghost is
                        // visible, so the range preview matches the planned destination rather
                        // than the current hex.
                        visibleAttackRange = true;
                    }
                    else
                    {
                        // Deselecting closes any open direction selector without applying a
                        // choice, then deletes the same move-area and path icons that selection
                        // added.
                        if (directionSelector.IsOpen)
                        {
                            directionSelector.Close(false);
                        }

                        // 範囲表示
                        HexIconController.DeleteHex(HexIconController.Type.MOVE_AREA, m_MoveArea);
                        HexIconController.DeleteHex(HexIconController.Type.MOVE_PATH, m_MovePath);
                        visibleAttackRange = false;
                    }
                }
            }
        }

        /// <summary>
        /// フォーカス状態か
        /// </summary>
        public bool focused
        {
            get
            {
                return m_Focused;
            }
            set
            {
                if (m_Focused != value)
                {
                    // The event fires only on a real change, with the new value, after the
                    // selection mark is updated.
                    m_Focused = value;
                    m_SelectedObj.SafeActive(value);
                    if (m_Focused)
                    {
                        // Focusing asks the map control to move toward this tank's local position.
                        BattleManager.mapControl.SetMoving(transform.localPosition, 8);
                    }
                    if (null != m_OnFocusedEvent)
                    {
                        m_OnFocusedEvent(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// 描画されているかどうか
        /// </summary>
        public bool visibled
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                // A destroyed tank ignores this setter, so it cannot be made visible again until
                // Respawn reactivates it.
                if (false == isDead)
                {
                    gameObject.SetActive(value);

                    // ゴーストも連動させる
                    if (operationEnabled && null != m_Ghost)
                    {
                        m_Ghost.gameObject.SetActive(value);
                    }
                }
            }
        }

        /// <summary>
        /// ゴーストの表示状態
        /// </summary>
        public bool visibleGhost
        {
            get
            {
                if (null != m_Ghost)
                {
                    return m_Ghost.gameObject.activeSelf;
                }
                return false;
            }
            set
            {
                // The setter works only while the player can operate the tank. The getter reports
                // the ghost's active state in any mode and returns false when there is no ghost.
                if (operationEnabled && null != m_Ghost)
                {
                    m_Ghost.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// 攻撃範囲を表示するかどうか
        /// </summary>
        public bool visibleAttackRange
        {
            set
            {
                // Adding does not clear earlier entries. Callers that move the ghost or change its
                // facing therefore set false and then true, which deletes the old target hexes
                // before new ones are added.
                if (value)
                {
                    // 攻撃範囲表示
                    Vector2i _startPos;
                    Direction _startDir;
                    if (null != m_Ghost && m_Ghost.gameObject.activeSelf)
                    {
                        _startPos = m_Ghost.currentPos;
                        // The ghost's z rotation is turned back into a Direction, so the preview
                        // uses the facing the player planned, not the current one.
                        _startDir = BattleUtil.GetDirectionFromAngle(m_Ghost.transform.localRotation.eulerAngles.z);
                    }
                    else
                    {
                        _startPos = currentPos;
                        _startDir = currentDirection;
                    }
                    // m_AttackRangeContainer holds one list of relative hex offsets per direction.
                    // All six are filled in Initialize, so any facing has an entry.
                    foreach (var pos in m_AttackRangeContainer[_startDir])
                    {
                        // Each relative offset becomes an absolute hex around the start position.
                        // The same conversion is used in InvokeAttackCore, so the preview matches
                        // the hexes the attack actually checks.
                        var _pos = BattleUtil.HexOffset(_startPos, pos);
                        m_SelectAttackRange.Add(_pos);
                        HexIconController.SelectHex(HexIconController.Type.TARGET_AREA, _pos);
                    }
                }
                else
                {
                    HexIconController.DeleteHex(HexIconController.Type.TARGET_AREA, m_SelectAttackRange);
                    m_SelectAttackRange.Clear();
                }
            }
        }

        /// <summary>
        /// エフェクト再生用の親
        /// </summary>
        public Transform effectParent { get { return m_PanzerTexture.transform; } }

        /// <summary>
        /// 撃破数
        /// </summary>
        public int defeatNum { get; set; }
#endregion

#region settings
        /// <summary>
        /// こっから中破
        /// </summary>
        [DisplayName("小破と判定される残り耐久力％")]
        [Tooltip("この値を下回ると小破と判定される")]
        [IntClamp(0, 100, false)]
        public int smallDamageRate = 50;

        /// <summary>
        /// こっから小破
        /// </summary>
        [DisplayName("中破と判定される残り耐久力％")]
        [Tooltip("この値を下回ると中破と判定される")]
        [IntClamp(0, 100, false)]
        public int halfDamageRate = 30;

        /// <summary>
        /// ゴースト戦車プレハブ
        /// </summary>
        [DisplayName("ゴースト戦車プレハブ")]
        public GameObject ghostPanzerPrefab;

        /// <summary>
        /// キャラアイコンのワールド座標
        /// </summary>
        [SerializeField]
        [DisplayName("キャラアイコン基準座標")]
        private Transform m_IconTransform;
#endregion

#region privates

        /// <summary>
        /// ユーザーID
        /// </summary>
        private uint m_UserId;

        /// <summary>
        /// 所属グループ
        /// </summary>
        private Group m_MyGroup;

        /// <summary>
        /// 戦車ID
        /// </summary>
        private int m_PanzerId;

        /// <summary>
        /// リーダーか？
        /// </summary>
        private bool m_IsLeader;

        /// <summary>
        /// フラッグ戦力か？
        /// </summary>
        private bool m_IsFlag;

        /// <summary>
        /// 戦車データ
        /// </summary>
        private BattlePanzerData m_PanzerData;

        /// <summary>
        /// プレイヤーによる操作が有効か？
        /// </summary>
        private bool m_OperationEnabled;

        /// <summary>
        /// ゴースト戦車
        /// </summary>
        private GhostPanzer m_Ghost;

        /// <summary>
        /// 移動中継地点オブジェクト
        /// </summary>
        [SerializeField]
        [DisallowNullOrEmpty]
        [DisplayName("移動中継地点プレハブ")]
        private GameObject m_TransitPointPrefab;

        /// <summary>
        /// 現在のヘックス向き
        /// </summary>
        private float m_CurAngle;

        /// <summary>
        /// 目標方向
        /// </summary>
        private Direction m_TargetDirection;

        /// <summary>
        /// 最後に通過したヘックス座標
        /// </summary>
        private Vector2i m_LastPosition;

        /// <summary>
        /// 最後に通過した座標の方向
        /// </summary>
        private Direction m_LastDirection;

        /// <summary>
        /// 攻撃目標
        /// </summary>
        private BattlePanzer m_AttackTarget;

        /// <summary>
        /// 戦車ステータス
        /// </summary>
        [SerializeField]
        private BattleParameter m_Parameter = new BattleParameter();

        /// <summary>
        /// 選択された自動戦術
        /// </summary>
        private StrategyType m_SelectStrategyType;

        /// <summary>
        /// 選択されているか
        /// </summary>
        private bool m_Selected;

        /// <summary>
        /// フォーカスが当たっているか
        /// </summary>
        private bool m_Focused;

        /// <summary>
        /// 移動可能範囲
        /// </summary>
        private List<Vector2i> m_MoveArea;

        /// <summary>
        /// 攻撃可能範囲（方向）
        /// </summary>
        private Dictionary<Direction, List<Vector2i>> m_AttackRangeContainer;

        /// <summary>
        /// 攻撃可能範囲（選択中）
        /// </summary>
        private List<Vector2i> m_SelectAttackRange;

        /// <summary>
        /// 最後に攻撃したフレーム
        /// RESET_LAST_ATTACK_FRAMEから計算を開始する※リセットに時間がかかっていたので過去に戻った扱いにしてしまう
        /// </summary>
        private int m_LastAttackFrame;

        /// <summary>
        /// 一つ前の攻撃判定フレーム間隔
        /// </summary>
        private int m_PrevAttackIntervalFrame;

        /// <summary>
        /// 作業用：攻撃ターゲットリスト
        /// </summary>
        private List<BattlePanzer> m_WorkAttackTarget;

        /// <summary>
        /// 作業用：攻撃可能範囲（選択中）
        /// </summary>
        private List<Vector2i> m_WorkAttackRange;

        /// <summary>
        /// AIデータ
        /// </summary>
        private AI.AIControl m_AI;

        /// <summary>
        /// AI操作か？
        /// </summary>
        private bool m_IsAI;

        /// <summary>
        /// 直前に行った行動
        /// </summary>
        private AI.AIControl.PanzerAction m_LastAction;

        /// <summary>
        /// ボイスコンポーネントリスト
        /// </summary>
        private Dictionary<int, BattleCharaVoiceList> m_VoiceDict;

        /// <summary>
        /// パネルテクスチャ
        /// </summary>
        [DisplayName("戦車テクスチャ")]
        [DisallowNullOrEmpty]
        [SerializeField]
        private UITexture m_PanzerTexture;

        /// <summary>
        /// HPゲージ
        /// </summary>
        private UISlider m_HpGauge;

        /// <summary>
        /// 攻撃フレームゲージ
        /// </summary>
        private UISlider m_AttackGauge;

        /// <summary>
        /// 戦車名ラベル
        /// </summary>
        [SerializeField]
        [DisplayName("戦車名ラベル")]
        private UILabel m_LabelName;

        /// <summary>
        /// コントローラー
        /// </summary>
        [UnityEngine.HideInInspector]
        public BattleCourceArrowController directionSelector;

        /// <summary>
        /// 選択中マーク
        /// </summary>
        [DisplayName("選択中マーク")]
        [SerializeField]
        private GameObject m_SelectedObj;

        /// <summary>
        /// フラッグアイコン（左軍用）
        /// </summary>
        [BeginGroup("フラッグアイコン")]
        [SerializeField]
        [DisplayName("左軍用")]
        private UISprite m_LeftFlagSprite;

        /// <summary>
        /// フラッグアイコン（右軍用）
        /// </summary>
        [EndGroup]
        [SerializeField]
        [DisplayName("右軍用")]
        private UISprite m_RightFlagSprite;

        /// <summary>
        /// 前向き矢印スプライト（左軍用）
        /// </summary>
        [BeginGroup("前向き矢印")]
        [SerializeField]
        [DisplayName("左軍用")]
        private UISprite m_LeftArrowSprite;

        /// <summary>
        /// 前向き矢印スプライト（右軍用）
        /// </summary>
        [EndGroup]
        [SerializeField]
        [DisplayName("右軍用")]
        private UISprite m_RightArrowSprite;

        /// <summary>
        /// ダメージアニメーション
        /// </summary>
        [SerializeField]
        [DisplayName("ダメージアニメーション")]
        private AnimationClip m_DamageAnimation;

        /// <summary>
        /// 大破アニメーション
        /// </summary>
        [SerializeField]
        [DisplayName("大破アニメーション")]
        private AnimationClip m_DestroyAnimation;

        /// <summary>
        /// アニメーション再生用
        /// </summary>
        private Animation m_Animation;

        /// <summary>
        /// パラメータ上昇アイコン
        /// </summary>
        [SerializeField]
        [DisplayName("パラメータ上昇アイコン")]
        private GameObject m_ParamUpIcon;

        /// <summary>
        /// パラメータ上昇アイコンアニメーション再生用
        /// </summary>
        private Animation m_ParamUpIconAnim;

        /// <summary>
        /// パラメータ減少アイコン
        /// </summary>
        [SerializeField]
        [DisplayName("パラメータ減少アイコン")]
        private GameObject m_ParamDownIcon;

        /// <summary>
        /// パラメータ減少アイコンアニメーション再生用
        /// </summary>
        private Animation m_ParamDownIconAnim;

        /// <summary>
        /// UISpriteリスト
        /// </summary>
        private UISprite[] m_UISpriteList;

        /// <summary>
        /// ダメージイベント
        /// </summary>
        private OnDamageDelegate m_OnDamageEvent;

        /// <summary>
        /// プレイヤー操作禁止中にクリックされたときのイベント
        /// </summary>
        private OnDisabledClickDelegate m_OnDisabledClickEvent;

        /// <summary>
        /// 移動可能位置を選択し、確定した場合のイベント
        /// </summary>
        private OnDecideMoveDelegate m_OnDecideMoveEvent;

        /// <summary>
        /// フォーカス状態が変更された場合のイベント
        /// </summary>
        private OnFocusedDelegate m_OnFocusedEvent;

        /// <summary>
        /// メッセージが発生した際に発行されるイベント
        /// </summary>
        private OnShowMessageDelegate m_OnShowMessageEvent;

        /// <summary>
        /// 攻撃ターゲット格納先
        /// </summary>
        private BattleTargetingArrow m_TargetingArrow;

        /// <summary>
        /// ミニマップアイコン
        /// </summary>
        private BattleMinimapIcon m_MinimapIcon;

        /// <summary>
        /// 移動軌跡
        /// </summary>
        private List<Vector2i> m_MovePath = new List<Vector2i>();

        /// <summary>
        /// 二倍制のエフェクト
        /// </summary>
        private ParticleEffectManager.EffectData m_HalfDamageEffect;

        // 作業用
        private static Vector2i currentSelectHex;

        /// <summary>
        /// フェーズ
        /// </summary>
        private enum Phase
        {
            /// <summary>
            /// Idle. BattleUpdate decides here whether to start rotating, and automatic tanks ask
            /// the AI for a new command.
            /// </summary>
            NONE,
            /// <summary>
            /// Driving toward m_MovePath[0] from the centre of m_LastPosition. It ends by snapping
            /// the tank onto the target hex centre.
            /// </summary>
            MOVE,
            /// <summary>
            /// Turning in place until the tank faces the next hex, or faces m_TargetDirection when
            /// there is no next hex.
            /// </summary>
            ROTATE,
            /// <summary>
            /// Facing the next hex but waiting until CheckMoveHexEnable lets the tank enter it.
            /// </summary>
            WAIT,
        }

        /// <summary>
        /// 現在進行中のフェーズ
        /// </summary>
        private Phase m_Phase = Phase.NONE;

        /// <summary>
        /// 攻撃フレームを0にするためのマジックナンバー
        /// </summary>
        private const int RESET_LAST_ATTACK_FRAME = -999999;
#endregion

        /// <summary>
        /// Used in log messages, for example the warning when the classification string cannot be
        /// parsed in Attack. It includes the leader's short name only when a leader crew member
        /// exists.
        /// </summary>
        public override string ToString()
        {
            var _leader = leaderChara;
            if (_leader != null)
            {
                return string.Format("「{0}」{1} (uid={2},pid={3})", data.short_name_model, _leader.short_name, userID, panzerID);
            }
            return string.Format("「{0}」(uid={1},pid={2})", data.short_name_model, userID, panzerID);
        }

        // Use this for initialization
        void Awake()
        {
            // Includes inactive children so that Update can mark every sprite as changed while an
            // animation plays, even sprites that are currently hidden.
            m_UISpriteList = GetComponentsInChildren<UISprite>(true);
            m_SelectedObj.SafeActive(false);
            m_Animation = GetComponent<Animation>();
            if (null != m_DamageAnimation)
            {
                // The clips are registered under their own names because PlayAnimation,
                // StartDestroy and Respawn later look them up in the Animation component by
                // clip.name.
                m_Animation.AddClip(m_DamageAnimation, m_DamageAnimation.name);
            }
            if (null != m_DestroyAnimation)
            {
                m_Animation.AddClip(m_DestroyAnimation, m_DestroyAnimation.name);
            }
            // Both icon objects are expected to carry an Animation. UpdateHexEffectIcon plays
            // these references without checking them for null.
            m_ParamUpIconAnim = m_ParamUpIcon.GetComponent<Animation>();
            m_ParamDownIconAnim = m_ParamDownIcon.GetComponent<Animation>();
        }

        public void NotifyCreateHpGauge(LinkPrefab.SendParam param)
        {
            // Called when the linked HP gauge prefab has been created. The gauge is refreshed
            // right away so it shows the current life rather than the prefab's default value.
            m_HpGauge = param.gmo.GetComponentInChildren<UISlider>();
            UpdateHpGauge();
        }

        public void NotifyCreateAttackGauge(LinkPrefab.SendParam param)
        {
            m_AttackGauge = param.gmo.GetComponentInChildren<UISlider>();
        }

        public void NotifyCreateTargetingArrow(LinkPrefab.SendParam param)
        {
            // The arrow starts hidden. InvokeAttackCore drives it through SetTargeting, and
            // strategy changes or a lost target clear and hide it again.
            m_TargetingArrow = param.gmo.GetComponent<BattleTargetingArrow>();
            param.gmo.SetActive(false);
        }

        /// <summary>
        /// 戦車データを初期化する
        /// </summary>
        /// <param name="group">グループ</param>
        /// <param name="data">戦車とキャラクターデータ</param>
        /// <param name="icon">ミニマップアイコン</param>
        public void Initialize(Group group, BattlePanzerData data, Direction initDir, BattleMinimapIcon icon, AI.AIInfo aiData)
        {
            // Must run before the tank takes part in a battle. It fills every cached field, builds
            // the per-direction attack ranges, creates the ghost and AI controller, and subscribes
            // to map clicks. The later update methods read these fields without null checks.
            m_UserId = data.user_id;
            m_MyGroup = group;
            m_PanzerId = data.tank_id;
            m_IsLeader = data.is_leader;
            m_IsFlag = data.is_flag;
            m_MinimapIcon = icon;
            if (null != m_LabelName)
            {
                m_LabelName.text = data.short_name_model;
            }
            AppUtil.ChangePanzerTexture(m_PanzerTexture, data.resource, LantaTec.EPanzerTextureType.eBattle);

            m_TargetDirection = initDir;
            m_LastDirection = initDir;
            m_CurAngle = BattleUtil.GetAngleFromDirection(initDir);
            // Starting from a very negative frame makes the first cooldown check pass at once. For
            // example, with an interval of 60, any current frame is greater than -999999 + 60, so
            // the tank can fire on its first chance.
            m_LastAttackFrame = RESET_LAST_ATTACK_FRAME;
            defeatNum = 0;
            m_Parameter.Initialize(data);
            UpdateHpGauge();
            // Stores the interval that m_LastAttackFrame is measured against, so BattleUpdateStart
            // can rescale the cooldown if a buff later changes attackIntervalFrame.
            m_PrevAttackIntervalFrame = m_Parameter.attackIntervalFrame;
            // This runs in phase NONE, so currentPos reads m_LastPosition or, while that is still
            // null, the hex under the transform.
            m_Parameter.currentHexInfo = BattleManager.mapControl.GetHexInfo(currentPos);


            // 自動操作時には「戦車」が利用する
            m_SelectStrategyType = StrategyType.Attack;

            // While BattleData.IsTutorial(2000) is true, tanks with a non-zero user_id start with
            // the Everything strategy instead of Attack.
            if (BattleData.IsTutorial(2000) && data.user_id != 0)
            {
                m_SelectStrategyType = StrategyType.Everything;
            }

            // AI操作用に乗員情報を補間する
            if (0 == data.user_id)
            {
                // Only the first crew member at position 0 is moved to position 1. That gives
                // leaderChara and ShowMessageBalloon a crew member at position 1, and stops the
                // loop right after.
                foreach (var crew in data.crew_data)
                {
                    if (0 == crew.position_no)
                    {
                        crew.position_no = 1;
                        break;
                    }
                }
                // An empty classification is replaced so that the Enum.Parse in Attack has a value
                // to parse when it picks the attack sound.
                if(String.IsNullOrEmpty(data.classification))
                {
                    data.classification = LantaTec.EPanzerClassification.medium.ToString();
                }
            }
            m_PanzerData = data;

            // 形状変化を調整
            m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
            // The minimap icon is positioned now and again at the end of every BattleUpdate, so it
            // follows the tank.
            m_MinimapIcon.SetTransform(this);
            // The flag marker is shown only when the tank is a flag unit and the battle rule is
            // Flag. Which sprite is shown depends on the tank's side.
            if (m_IsFlag && BattleData.currentRule == BattleRule.Flag)
            {
                if (Group.Left == group)
                {
                    if (null != m_LeftFlagSprite)
                    {
                        m_LeftFlagSprite.gameObject.SetActive(true);
                    }
                }
                else if (Group.Right == group)
                {
                    if (null != m_RightFlagSprite)
                    {
                        m_RightFlagSprite.gameObject.SetActive(true);
                    }
                }
            }
            // Exactly one forward arrow is visible for Left or Right. For any other group value
            // both arrows are hidden.
            switch (group)
            {
                case Group.Left:
                    m_LeftArrowSprite.gameObject.SetActive(true);
                    m_RightArrowSprite.gameObject.SetActive(false);
                    break;
                case Group.Right:
                    m_LeftArrowSprite.gameObject.SetActive(false);
                    m_RightArrowSprite.gameObject.SetActive(true);
                    break;
                default:
                    m_LeftArrowSprite.gameObject.SetActive(false);
                    m_RightArrowSprite.gameObject.SetActive(false);
                    break;
            }

            // A full gauge matches the ready-to-fire state that RESET_LAST_ATTACK_FRAME creates.
            if (null != m_AttackGauge)
            {
                m_AttackGauge.value = 1.0f;
            }

            // マップイベント
            BattleManager.mapControl.m_ClickEvent += OnNotifySelectMap;

            // ゴースト
            var _ghost = CMNUtil.InstantiatePrefub(ghostPanzerPrefab, gameObject.name + "_Ghost");
            // Every tank has already been subscribed to the map click event just above this, and
            // OnNotifySelectMap ignores clicks unless its tank is selected. The ghost is created
            // under the map's ghost root, placed on the tank with the same facing, and hidden
            // until operationEnabled or a tap shows it.
            if (null != _ghost)
            {
                _ghost.transform.parent = BattleManager.mapControl.ghostPanzerRootTransform;
                _ghost.transform.localScale = ghostPanzerPrefab.transform.localScale;
                m_Ghost = _ghost.GetComponent<GhostPanzer>();
                if (null != m_Ghost)
                {
                    m_Ghost.parent = this;
                    m_Ghost.transform.localPosition = transform.localPosition;
                    m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
                    m_Ghost.gameObject.SetActive(false);
                }
            }

            // 攻撃範囲設定
            var _attackRangeText = data.attack_range.Split(',');
            // attack_range is a flat comma list of x,y pairs. For example, "1,0,2,0" gives
            // _rangeSize 2 and offsets (1,0) and (2,0). An odd trailing value is dropped by the
            // integer division.
            int _rangeSize = _attackRangeText.Length / 2;
            Vector2i[] _attackRange = new Vector2i[_rangeSize];
            for (int i = 0; i < _rangeSize; ++i)
            {
                int _x = 0;
                int _y = 0;
                // A pair that fails to parse is skipped, which leaves that array slot at its
                // default value. It is still copied into every direction list.
                if (int.TryParse(_attackRangeText[i * 2], out _x) == false)
                {
                    continue;
                }
                if (int.TryParse(_attackRangeText[i * 2 + 1], out _y) == false)
                {
                    continue;
                }
                _attackRange[i] = new Vector2i(_x, _y);
            }
            int _arrayCapacity = _attackRange.Length;
            m_AttackRangeContainer = new Dictionary<Direction, List<Vector2i>>();
            // The parsed offsets are stored unrotated under Direction.Right. The loop below fills
            // (Direction)1 through (Direction)5 with offsets rotated by BattleUtil.HexRotate.
            m_AttackRangeContainer[Direction.Right] = new List<Vector2i>(_attackRange);
            m_SelectAttackRange = new List<Vector2i>(_arrayCapacity);
            // The work lists are reused by InvokeAttackCore on every attack, so they are sized to
            // the range once here.
            m_WorkAttackRange = new List<Vector2i>(_arrayCapacity);
            m_WorkAttackTarget = new List<BattlePanzer>();
            for (int iMax = 6, i = 1; i < iMax; ++i)
            {
                var _dir = (Direction)i;
                var _work = new List<Vector2i>(_arrayCapacity);
                foreach (var range in _attackRange)
                {
                    _work.Add(BattleUtil.HexRotate(_dir, range));
                }
                m_AttackRangeContainer[_dir] = _work;
            }

            // マルチプレイ以外の場合はAI化
            var _userGroup = BattleData.GetGroup(LantaTec.RuntimeData.UserId);
            // When this is not a multiplayer battle, every tank outside the local user's group is
            // AI-controlled. Multiplayer leaves m_IsAI false.
            if (_userGroup != group && BattleData.multiPlay == false)
            {
                m_IsAI = true;
                // ai_type is applied only when it is a defined StrategyType other than Nothing.
                // Otherwise the strategy chosen above is kept.
                if (Enum.IsDefined(typeof(StrategyType), data.ai_type) == true)
                {
                    var _AItype = (StrategyType)data.ai_type;
                    if (_AItype != StrategyType.Nothing)
                    {
                        // m_SelectStrategyType is already non-Nothing at this point, so the setter
                        // skips its reset branch. That branch reads m_AI, which is only created a
                        // few lines below.
                        selectStrategyType = _AItype;
                    }
                }
            }
            // The AI gets its info, the map data and this tank. BattleUpdate advances it every
            // frame through CalcUpdate, and AIUpdate asks it for commands.
            m_AI = new AI.AIControl();
            m_AI.SetData(aiData, BattleManager.mapControl.GetMapData(), this);
        }

        /// <summary>
        /// ボイスを追加する
        /// </summary>
        /// <param name="_type">ボイスタイプ</param>
        /// <param name="_voice">ボイスコンポーネント</param>
        public void AddVoice(int _type, BattleCharaVoiceList _voice)
        {
            // The dictionary is keyed by crew position number. PlayVoice looks voices up with
            // target_crew.position_no, so _type must use the same numbering.
            if (m_VoiceDict == null)
            {
                m_VoiceDict = new Dictionary<int, BattleCharaVoiceList>();
            }

            // The first voice list registered for a position is kept. Later registrations for the
            // same key are ignored.
            if (m_VoiceDict.ContainsKey(_type) == false)
            {
                m_VoiceDict.Add(_type, _voice);
            }
        }

        /// <summary>
        /// リスポーンする
        /// </summary>
        /// <param name="initDir">初期方向</param>
        /// <param name="icon">ミニマップアイコン</param>
        public void Respawn(Direction initDir, BattleMinimapIcon icon)
        {
            // Restores the tank at its already placed transform. It resets facing, cooldown, path,
            // phase, last AI action and life, and hides the ghost. Cached attack ranges, voices
            // and the map-click subscription from Initialize are left as they are.
            gameObject.SetActive(true);
            m_TargetDirection = initDir;
            m_LastDirection = initDir;
            m_CurAngle = BattleUtil.GetAngleFromDirection(initDir);
            m_LastAttackFrame = RESET_LAST_ATTACK_FRAME;

            // リスポーン地点は座標決定しているので、座標を登録する
            m_LastPosition = BattleManager.mapControl.GetPos2Hex(transform.localPosition);
            // The path is reset to the spawn hex alone, so BattleUpdate sees no pending move.
            // m_LastPosition is set too, so currentPos no longer falls back to the transform.
            m_MovePath.Clear();
            m_MovePath.Add(m_LastPosition);
            m_Phase = Phase.NONE;
            m_LastAction = AI.AIControl.PanzerAction.NON;

            m_MinimapIcon = icon;

            // Life is refilled, which makes isDead false again and re-enables the visibled and
            // operationEnabled ghost handling.
            m_Parameter.currentLife = m_Parameter.maxLife;
            UpdateHpGauge();

            // 形状変化を調整
            m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);

            if (null != m_AttackGauge)
            {
                m_AttackGauge.value = 1.0f;
            }

            if (null != m_Ghost)
            {
                m_Ghost.parent = this;
                m_Ghost.transform.localPosition = transform.localPosition;
                m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
                m_Ghost.gameObject.SetActive(false);
            }

            // The low-health smoke effect from the previous life is stopped and released, so
            // DamageEffect and RestoreGauge can start a fresh one later.
            if (m_HalfDamageEffect != null)
            {
                m_HalfDamageEffect.Stop();
                m_HalfDamageEffect = null;
            }

            // 再生終了状態に
            m_Animation.Play(m_DestroyAnimation.name);
            // Playing, sampling and stopping the destroy clip applies that clip's sampled pose to
            // the object once and leaves no animation running. Update and WaitDestroied then see
            // isPlaying as false.
            m_Animation.Sample();
            m_Animation.Stop();
        }

        /// <summary>
        /// 位置補正（ドロップ位置は整数になるが、演出的にどうも座標が絶対必要っぽいので）
        /// </summary>
        public void CorrectPosition()
        {
            // ROTATE位置で中断された場合は移動途中で角度が更新されていない可能性があるので
            // 角度のデータが正しいかを確認する
            if (m_Phase == Phase.ROTATE)
            {
                // When the tank was stopped mid-turn, m_CurAngle can sit between two directions.
                // The facing is snapped to the direction from the departed hex to the next hex.
                var _dir = BattleUtil.GetDirection(m_LastPosition, m_MovePath[0]);
                m_CurAngle = BattleUtil.GetAngleFromDirection(_dir);
                m_LastDirection = _dir;
                m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
            }

            // A tank stopped during MOVE is placed on the hex it was entering. In every other
            // phase it stays on m_LastPosition. Either way the path shrinks to that one hex and
            // the phase returns to NONE.
            var _position = (m_Phase == Phase.MOVE) ? m_MovePath[0] : m_LastPosition;
            m_MovePath.Clear();
            m_MovePath.Add(_position);
            m_Phase = Phase.NONE;
            m_LastPosition = _position;
            m_LastAction = AI.AIControl.PanzerAction.NON;

            // 座標は問答無用で合わせる
            this.gameObject.transform.localPosition = BattleManager.mapControl.GetHex2Pos(_position);
        }

        /// <summary>
        /// 位置補正（ドロップ位置は整数になるが、演出的にどうも座標が絶対必要っぽいので）
        /// </summary>
        public void CorrectPosition(Vector2i initPos, Direction initDir)
        {
            // Unlike the parameterless overload, this version ignores the current phase and path
            // and places the tank exactly on the given hex and facing.
            m_CurAngle = BattleUtil.GetAngleFromDirection(initDir);
            m_LastDirection = initDir;
            m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);

            m_MovePath.Clear();
            m_MovePath.Add(initPos);
            m_Phase = Phase.NONE;
            m_LastPosition = initPos;
            m_LastAction = AI.AIControl.PanzerAction.NON;

            // 座標は問答無用で合わせる
            this.gameObject.transform.localPosition = BattleManager.mapControl.GetHex2Pos(initPos);
        }

        /// <summary>
        /// ゲージ情報を復元する（リザルト演出中かリザルト画面からリロードしたときにリザルト作成時の値を反映する）
        /// </summary>
        /// <param name="curHp">現在の体力</param>
        /// <param name="lastAttackFrame">現在攻撃経ってから攻撃可能になるまでにかかるフレーム</param>
        public void RestoreGauge(int curHp, int lastAttackFrame)
        {
            // Life is restored only for a positive value. A zero or negative curHp leaves current
            // life and the smoke effect untouched, and only the attack timing below is applied.
            if (curHp > 0)
            {
                m_Parameter.currentLife = curHp;
                UpdateHpGauge();

                // 二倍制エフェクトの更新
                if (((float)m_Parameter.currentLife / (float)m_Parameter.maxLife) * 100 < halfDamageRate)
                {
                    // Uses the same percentage test as DamageEffect. For example, maxLife 200 and
                    // curHp 50 gives 25, which is below the default halfDamageRate of 30, so smoke
                    // starts. curHp 100 gives 50, so any existing smoke is stopped.
                    if (m_HalfDamageEffect == null)
                    {
                        m_HalfDamageEffect = BattleManager.Instance.PlayEffect("ef_c_smoke_01", this);
                    }
                }
                else if (m_HalfDamageEffect != null)
                {
                    m_HalfDamageEffect.Stop();
                    m_HalfDamageEffect = null;
                }
            }

            // The value is expected in the relative form that BattleUpdateFinish produces, where
            // minus the value is the number of frames elapsed since the last shot.
            m_LastAttackFrame = lastAttackFrame;

            if (null != m_AttackGauge)
            {
                // For example, with an interval of 60 and lastAttackFrame -45, the elapsed count
                // is 45 and the gauge reads 0.75. The reset value gives 999999, which is clamped
                // to 60, so the gauge is full.
                var _elapseFrame = -m_LastAttackFrame;
                _elapseFrame = Mathf.Clamp(_elapseFrame, 0, m_Parameter.attackIntervalFrame);
                m_AttackGauge.value = (float)_elapseFrame / m_Parameter.attackIntervalFrame;
            }
        }

        /// <summary>
        /// 攻撃範囲を取得する
        /// </summary>
        /// <param name="dir">方向</param>
        /// <returns>攻撃範囲</returns>
        public List<Vector2i> GetAttackRange(Direction dir)
        {
            // Returns the shared list itself, not a copy. Callers that change it change this
            // tank's attack range. Returns null for a direction that was never filled.
            if(m_AttackRangeContainer.ContainsKey(dir))
            {
                return m_AttackRangeContainer[dir];
            }
            return null;
        }

        /// <summary>
        /// 命令を格納する
        /// </summary>
        /// <param name="data">命令格納先</param>
        public void StoreMoveCommandData(ref BattleMoveData data)
        {
            // 移動経路が二つ以上存在する場合は、最終移動ヘックスだけを通達する
            // 攻撃チェックが入るので、移動が分裂した場合に攻撃対象が異なる命令が出てしまう
            var _end = m_MovePath.Count;
            // At most one hex is sent: the last hex of the path. When the path is empty the array
            // is empty. ApplyMoveCommandData then re-traces a route from the receiver's own
            // position, so each side builds the same single move.
            var _testCount = (0 < _end) ? 1 : 0;
            var _target = new Vector2i[_testCount];
            for (int i = 0; i < _testCount; ++i)
            {
                _target[i] = m_MovePath[_end - 1 - i];
            }

            // The target facing, the strategy, and the current hex, facing and life are all
            // included. The receiving side compares the current values with its own state and
            // corrects any difference before applying the move.
            data.user_id = m_UserId;
            data.panzer_id = m_PanzerId;
            data.target_hex = _target;
            data.target_dir = (int)m_TargetDirection;
            data.select_strategy = (int)selectStrategyType;

            // 各種チェック用の情報
            data.current_hex = currentPos;
            data.current_dir = (int)currentDirection;
            data.current_life = m_Parameter.currentLife;
        }

        /// <summary>
        /// 移動経路を登録する
        /// </summary>
        /// <param name="data">格納されている命令</param>
        public void ApplyMoveCommandData(BattleMoveData data)
        {
            // A mismatched position is forced to the command's hex. The path head, m_LastPosition
            // and the transform are all moved there, so the route traced below starts from the
            // same hex the sender used.
            if (currentPos != data.current_hex)
            {
                CMNDebug.LogWarning("渡されたデータと現在座標が異なります。 my=" + currentPos + " data=" + data.current_hex + " user=" + userID + " panzerId=" + panzerID);
                if (0 < m_MovePath.Count)
                {
                    m_MovePath[0] = data.current_hex;
                }
                m_LastPosition = data.current_hex;
                transform.localPosition = BattleManager.mapControl.GetHex2Pos(data.current_hex);
            }
            if (currentDirection != (Direction)data.current_dir)
            {
                CMNDebug.LogWarning("渡されたデータと現在向きが異なります。 my=" + currentDirection + " data=" + data.current_dir + " user=" + userID + " panzerId=" + panzerID);
                // Only the angle value is corrected here. m_LastDirection and the texture rotation
                // keep their previous values until the next turn or position correction.
                m_CurAngle = BattleUtil.GetAngleFromDirection((Direction)data.current_dir);
            }
            if (m_Parameter.currentLife != data.current_life)
            {
                CMNDebug.LogWarning("渡されたデータと現在HPが異なります。 my=" + m_Parameter.currentLife + " data=" + data.current_life + " user=" + userID + " panzerId=" + panzerID);
                // Life is overwritten without calling UpdateHpGauge, so the HP bar keeps showing
                // the old ratio until the next gauge refresh.
                m_Parameter.currentLife = data.current_life;
            }

            m_MovePath.Clear();
            var _length = data.target_hex.Length;
            // A single target hex is routed with HexTraceRoute starting from currentPos. Any other
            // length, including zero, is copied straight into the path. An empty target leaves the
            // path empty.
            if (_length == 1)
            {
                for (int i = 0; i < _length; ++i)
                {
                    // With the single-target branch above, the loop runs once and always starts
                    // from currentPos. The i - 1 case applies only when there is more than one
                    // target.
                    var _startPos = (i == 0)
                        ? currentPos
                        : data.target_hex[i - 1];
                    var _tracePath = BattleManager.Instance.HexTraceRoute(this, _startPos, data.target_hex[i]);
                    if (null != _tracePath)
                    {
                        // When traced segments are joined, a segment whose first hex equals the
                        // current path end has that hex removed, so the joined path holds no
                        // duplicate hex. The first segment is added whole, including its start
                        // hex.
                        if (0 < m_MovePath.Count && _tracePath[0] == m_MovePath[m_MovePath.Count - 1])
                        {
                            _tracePath.RemoveAt(0);
                        }
                        m_MovePath.AddRange(_tracePath);
                    }
                    else
                    {
                        // When no route exists, the path can stay empty. BattleUpdate then only
                        // rotates in place if the target facing differs from the current one.
                        CMNDebug.LogWarning("目標地点に到達する経路が生成出来ません。 i=" + i + " cur=" + currentPos + " tar=" + data.target_hex[i] + " user=" + userID + " panzerId=" + panzerID);
                    }
                }
            }
            else
            {
                m_MovePath.AddRange(data.target_hex);
            }

            // An undefined direction value falls back to the direction of the last path step. With
            // fewer than two path hexes the previous m_TargetDirection is kept.
            if (Enum.IsDefined(typeof(Direction), data.target_dir))
            {
                m_TargetDirection = (Direction)data.target_dir;
            }
            else
            {
                // 方向が不正値だったので最終移動座標の前から参照します
                var _length2 = m_MovePath.Count;
                if (2 <= _length2)
                {
                    m_TargetDirection = BattleUtil.GetDirection(m_MovePath[_length2 - 2], m_MovePath[_length2 - 1]);
                }
            }

            // 戦術の選択を適用する
            if (Enum.IsDefined(typeof(StrategyType), data.select_strategy))
            {
                // The strategy goes through the property, so a switch from Nothing to an automatic
                // strategy clears the manual plan and the attack target.
                selectStrategyType = (StrategyType)data.select_strategy;
            }
            else
            {
                selectStrategyType = StrategyType.Nothing;
            }
        }

        public void OperationPhaseStart()
        {
            // Refreshes buffs at the start of the operation phase, the same way BattleUpdateStart
            // does before the action phase runs.
            m_Parameter.UpdateBuff(this);
        }

        /// <summary>
        /// 戦闘シーン更新前処理
        /// </summary>
        public void BattleUpdateStart()
        {
            // Buffs are refreshed first because they can change attackIntervalFrame, which the
            // rescale below compares against the stored interval.
            m_Parameter.UpdateBuff(this);

            // 攻撃までの時間が書き換わっている可能性があるので、攻撃時間を差分から実時間に直す
            if (m_PrevAttackIntervalFrame != m_Parameter.attackIntervalFrame)
            {
                // Keeps the elapsed fraction of the cooldown. For example, an interval change from
                // 60 to 30 turns -30 into -30 * 0.5 = -15, still half of the cooldown. This relies
                // on m_PrevAttackIntervalFrame being non-zero.
                m_LastAttackFrame = (int)(m_LastAttackFrame * ((float)m_Parameter.attackIntervalFrame / (float)m_PrevAttackIntervalFrame));
            }

            // 移動可能範囲の再計算を行わせる
            m_MoveArea = null;

            // 行動が初期化された
            m_LastAction = AI.AIControl.PanzerAction.NON;

            // 比較用のヘックス指定
            m_Parameter.currentHexInfo = BattleManager.mapControl.GetHexInfo(currentPos);
        }

        /// <summary>
        /// 戦闘シーン更新
        /// </summary>
        public void BattleUpdate()
        {
            // Destroyed tanks skip all movement, AI, gauge and hex-effect updates.
            if (isDead)
            {
                return;
            }

            // New moves start only while the action phase is still running. Phases already in
            // progress continue below, and ChangePhase refuses any new transition once the phase
            // has finished.
            if (false == BattleManager.isActionPhaseFinish)
            {
                if (Phase.NONE == m_Phase)
                {
                    // 移動、回転はスピードゼロで動かない。
                    if (0 < m_Parameter.moveSpeed && 0 < m_Parameter.rotateSpeed)
                    {
                        // 自動操作可能で目的地が未登録の場合は強制操作。
                        if (isAutoTarget && m_MovePath.Count <= 1)
                        {
                            // The AI command replaces the path. Its select_strategy is overwritten
                            // with the current strategy first, so ApplyMoveCommandData does not
                            // reset it.
                            var _AICommand = AIUpdate();
                            _AICommand.select_strategy = (int)selectStrategyType;
                            ApplyMoveCommandData(_AICommand);
                        }

                        // Index 0 is the hex the tank stands on. It becomes m_LastPosition and is
                        // removed, so the new index 0 is the next hex to enter and the turn heads
                        // toward it.
                        if (1 < m_MovePath.Count)
                        {
                            m_LastPosition = m_MovePath[0];
                            m_MovePath.RemoveAt(0);
                            ChangePhase(Phase.ROTATE);
                        }
                        else
                        {
                            // With no further hex to enter, a rotate phase starts only when the
                            // planned final facing differs from the current one.
                            if (m_TargetDirection != m_LastDirection)
                            {
                                // もう動く必要がないので回転命令に入る
                                if (0 == m_MovePath.Count)
                                {
                                    // ROTATE reads m_MovePath[0], so an empty path gets the
                                    // current hex. m_LastPosition is filled when still null, so
                                    // the _finalMove test below sees two equal hexes.
                                    m_MovePath.Add(currentPos);
                                }
                                if (null == (Vector2i)m_LastPosition)
                                {
                                    m_LastPosition = currentPos;
                                }
                                ChangePhase(Phase.ROTATE);
                            }
                        }
                    }
                }
            }

            // The AI is advanced every frame, even when the tank is idle or the action phase has
            // ended.
            m_AI.CalcUpdate();

            if (Phase.ROTATE == m_Phase)
            {
                // When the departed hex and the path head are the same hex, the tank is turning in
                // place toward m_TargetDirection. Otherwise it turns toward the next hex.
                var _finalMove = (m_LastPosition == m_MovePath[0]);
                var _nextDir = _finalMove ? m_TargetDirection : BattleUtil.GetDirection(m_LastPosition, m_MovePath[0]);
                if (_nextDir != m_LastDirection)
                {
                    var _rotateAngle = m_Parameter.rotateSpeed;
                    float _nextAngle = BattleUtil.GetAngleFromDirection(_nextDir);
                    var _currentAngle = BattleUtil.GetAngleFromDirection(m_LastDirection);
                    var _distAngle = _nextAngle - _currentAngle;
                    // The turn sign follows the shorter arc. From 300 to 0 degrees the difference
                    // is -300, which starts at -1 and is flipped to +1, so the tank turns 60
                    // degrees through 360 rather than 300 degrees backwards.
                    float _dir = (_distAngle < 0) ? -1.0f : 1.0f;
                    if (180.0f < Mathf.Abs(_distAngle))
                    {
                        _dir *= -1.0f;
                    }
                    // Each frame adds at most rotateSpeed degrees to m_CurAngle and wraps the
                    // result into the range 0 to 360.
                    var _resultAngle = m_CurAngle + _rotateAngle * _dir;
                    if (360.0f < _resultAngle)
                    {
                        _resultAngle -= 360.0f;
                    }
                    else if (0 > _resultAngle)
                    {
                        _resultAngle += 360.0f;
                    }
                    // Snaps once within one step of the target. For example, going from 60 to 120
                    // at speed 20, the first frame gives 80 (40 away), and the next gives 100,
                    // which is within 20 and snaps to 120.
                    if (Mathf.Abs(_nextAngle - _resultAngle) <= _rotateAngle)
                    {
                        m_CurAngle = _nextAngle;
                        m_LastDirection = _nextDir;
                        // A finished in-place turn ends the order. A finished turn toward a next
                        // hex moves on to WAIT, and automatic tanks stop after the turn instead.
                        if (_finalMove)
                        {
                            ChangePhase(Phase.NONE);
                        }
                        else
                        {
                            // 自動の場合は強制で移動に入る
                            if (isAutoTarget)
                            {
                                // Automatic tanks drop the rest of the path after every turn and
                                // record ROT as the last action, so the next AIUpdate plans from
                                // this point.
                                m_TargetDirection = _nextDir;
                                var _startPos = m_MovePath[0];
                                m_MovePath.Clear();
                                m_MovePath.Add(_startPos);
                                ChangePhase(Phase.NONE);
                                m_LastAction = AI.AIControl.PanzerAction.ROT;
                            }
                            else
                            {
                                // When the phase change is refused because the action phase has
                                // ended, the departed hex is put back at the path head. This
                                // restores the path to what it was before the step began.
                                if (false == ChangePhase(Phase.WAIT))
                                {
                                    m_MovePath.Insert(0, m_LastPosition);
                                }
                            }
                        }
                    }
                    else
                    {
                        m_CurAngle = _resultAngle;
                    }
                    m_PanzerTexture.transform.localRotation = Quaternion.Euler(0, 0, m_CurAngle);
                }
                else
                {
                    // Already facing the next hex, so the turn is skipped and the tank waits for
                    // entry permission.
                    if (false == ChangePhase(Phase.WAIT))
                    {
                        m_MovePath.Insert(0, m_LastPosition);
                    }
                }
            }

            if (Phase.WAIT == m_Phase)
            {
                // 移動可能なら移動に切り替え
                if (BattleManager.Instance.CheckMoveHexEnable(this, (Vector2)m_LastPosition, (Vector2)m_MovePath[0]))
                {
                    // CheckMoveHexEnable has just allowed entry. If MOVE is then refused, the
                    // departed hex is put back at the head and the check is repeated with swapped
                    // hexes, which the log describes as returning the occupied hex.
                    if (false == ChangePhase(Phase.MOVE))
                    {
                        m_MovePath.Insert(0, m_LastPosition);
                        CMNDebug.Log("占有HEXを戻す。target=" + name + " from=" + m_MovePath[1] + " to=" + m_LastPosition);
                        BattleManager.Instance.CheckMoveHexEnable(this, (Vector2)m_MovePath[1], (Vector2)m_LastPosition);
                    }
                }
                else if (BattleManager.isActionPhaseFinish)
                {
                    // After the phase has ended, a blocked tank gives up waiting and keeps its
                    // path with the departed hex at the head. ChangePhase is bypassed here, so the
                    // drive sound is not stopped by this branch.
                    m_Phase = Phase.NONE;
                    m_MovePath.Insert(0, m_LastPosition);
                }
                else
                {
                    // 移動先に戦車がいる場合、かつ、自動操作の場合は自立型操作を行う
                    if (isAutoTarget)
                    {
                        // 目的地をその場に設定
                        var _pos = m_LastPosition;
                        // A blocked automatic tank cancels the rest of its route on its current
                        // hex. It records STOP so the AI re-plans around the blocker on the next
                        // idle frame.
                        m_MovePath.Clear();
                        m_MovePath.Add(_pos);

                        ChangePhase(Phase.NONE);
                        m_LastAction = AI.AIControl.PanzerAction.STOP;            // こっからAIで再計算する
                    }
                }
            }

            if (Phase.MOVE == m_Phase)
            {
                var _moveDist = m_Parameter.moveSpeed;
                var _lastPos = BattleManager.mapControl.GetHex2Pos(m_LastPosition);
                var _nextPos = BattleManager.mapControl.GetHex2Pos(m_MovePath[0]);
                var _dist = Vector2.Distance(this.gameObject.transform.localPosition, _nextPos);
                // Arrival is declared when the remaining distance is at most one frame's movement.
                // The tank is then snapped onto the hex centre, so small rounding errors do not
                // add up.
                if (Mathf.Abs(_dist) <= _moveDist)
                {
                    // 到着
                    this.gameObject.transform.localPosition = _nextPos;
                    m_LastPosition = m_MovePath[0];

                    // 自動操作の場合は強制で回転停止処理に入る
                    if (isAutoTarget)
                    {
                        // Automatic tanks stop after every hex and report MOVE to the AI, which
                        // chooses the next step.
                        var _pos = m_MovePath[0];
                        m_MovePath.Clear();
                        m_MovePath.Add(_pos);
                        ChangePhase(Phase.NONE);
                        m_LastAction = AI.AIControl.PanzerAction.MOVE;            // こっからAIで再計算する
                    }
                    else
                    {
                        if (1 < m_MovePath.Count)
                        {
                            // The head is removed only when ROTATE is accepted. If the phase has
                            // ended, the arrived hex stays at the head of the path.
                            if (ChangePhase(Phase.ROTATE))
                            {
                                m_MovePath.RemoveAt(0);
                            }
                        }
                        else
                        {
                            // Reaching the final hex ends manual control of this order and hides
                            // the ghost, because the preview now matches the tank.
                            ChangePhase(Phase.NONE);
                            // プレイヤーの制御はここで終わり
                            if (null != m_Ghost)
                            {
                                m_Ghost.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    // 移動中
                    var _go = Vector2.Angle(_nextPos - _lastPos, Vector2.right);
                    // Vector2.Angle returns an unsigned angle from 0 to 180, so the sign is
                    // restored from the vertical direction of travel. Moving down the map gives a
                    // negative heading.
                    if (_lastPos.y > _nextPos.y)
                    {
                        _go = -_go;
                    }
                    // The step vector is one moveSpeed length along the heading. Each component is
                    // passed through BattleUtil.ToHalfAdjust with 3 before it is added to the
                    // position.
                    var _speed = Quaternion.Euler(0, 0, _go) * (Vector3.right * _moveDist);
                    _speed.x = BattleUtil.ToHalfAdjust(_speed.x, 3);
                    _speed.y = BattleUtil.ToHalfAdjust(_speed.y, 3);

                    var _pos = gameObject.transform.localPosition;
                    _pos += _speed;
                    gameObject.transform.localPosition = _pos;
                }
            }

            // ミニマップアイコンに反映
            m_MinimapIcon.SetTransform(this);

            // 再使用ゲージ
            if (null != m_AttackGauge)
            {
                // The current frame is capped at the action phase end frame, so the gauge freezes
                // once the phase ends. For example, with the last shot at frame 100, an interval
                // of 60 and the current frame 130, the gauge shows 30 / 60 = 0.5.
                var _currentNow = Mathf.Min(BattleManager.actionPhaseEndFrame, BattleTime.currentBattleFrame);
                var _elapseFrame = _currentNow - m_LastAttackFrame;
                _elapseFrame = Mathf.Clamp(_elapseFrame, 0, m_Parameter.attackIntervalFrame);
                m_AttackGauge.value = (float)_elapseFrame / m_Parameter.attackIntervalFrame;
            }

            // ヘックス情報が異なったら適用する
            var _nextHexInfo = BattleManager.mapControl.GetHexInfo(currentPos);
            // The stored hex info is compared with the hex the tank now occupies. Icons change
            // only when the hex id changes, then the new info is kept for the next frame.
            UpdateHexEffectIcon(m_Parameter.currentHexInfo, _nextHexInfo);
            m_Parameter.currentHexInfo = _nextHexInfo;
        }

        /// <summary>
        /// Compares five stat pairs between the old and new hex. For each stat it uses the prm_
        /// value when CheckHexAttribute is true for that hex, and the prm_diff_ value otherwise.
        /// The up and down icons are shown, and their animations played, according to what changed.
        /// </summary>
        public void UpdateHexEffectIcon(MEMap.MEMapHex _currentHex, MEMap.MEMapHex _nextHex)
        {
            // IDが同じなら更新しない
            if (_currentHex.id == _nextHex.id)
            {
                return;
            }

            // Each check below runs only while at least one of the two flags is still false. Once
            // both an increase and a decrease are found, the remaining stats are skipped. For
            // example, attack going from 10 to 20 and defense from 5 to 0 shows both icons.
            bool _isUp = false;
            bool _isDown = false;
            var _currentAttr = parameter.CheckHexAttribute(_currentHex);
            var _nextAttr = parameter.CheckHexAttribute(_nextHex);
            int _currentParam = 0;
            int _nextParam = 0;

            // 攻撃上昇？
            if (!_isUp || !_isDown)
            {
                _currentParam = _currentAttr ? _currentHex.prm_attack : _currentHex.prm_diff_attack;
                _nextParam = _nextAttr ? _nextHex.prm_attack : _nextHex.prm_diff_attack;
                if (_currentParam < _nextParam)
                {
                    _isUp = true;
                }
                else
                if (_currentParam > _nextParam)
                {
                    _isDown = true;
                }
            }

            // 防御上昇？
            if (!_isUp || !_isDown)
            {
                _currentParam = _currentAttr ? _currentHex.prm_defense : _currentHex.prm_diff_defense;
                _nextParam = _nextAttr ? _nextHex.prm_defense : _nextHex.prm_diff_defense;
                if (_currentParam < _nextParam)
                {
                    _isUp = true;
                }
                else
                if (_currentParam > _nextParam)
                {
                    _isDown = true;
                }
            }

            // 移動上昇？
            if (!_isUp || !_isDown)
            {
                _currentParam = _currentAttr ? _currentHex.prm_speed : _currentHex.prm_diff_speed;
                _nextParam = _nextAttr ? _nextHex.prm_speed : _nextHex.prm_diff_speed;
                if (_currentParam < _nextParam)
                {
                    _isUp = true;
                }
                else
                if (_currentParam > _nextParam)
                {
                    _isDown = true;
                }
            }
                
            // 回避上昇？
            if (!_isUp || !_isDown)
            {
                _currentParam = _currentAttr ? _currentHex.prm_mobile : _currentHex.prm_diff_mobile;
                _nextParam = _nextAttr ? _nextHex.prm_mobile : _nextHex.prm_diff_mobile;
                if (_currentParam < _nextParam)
                {
                    _isUp = true;
                }
                else
                if (_currentParam > _nextParam)
                {
                    _isDown = true;
                }
            }

            // 命中上昇？
            if (!_isUp || !_isDown)
            {
                _currentParam = _currentAttr ? _currentHex.prm_aim : _currentHex.prm_diff_aim;
                _nextParam = _nextAttr ? _nextHex.prm_aim : _nextHex.prm_diff_aim;
                if (_currentParam < _nextParam)
                {
                    _isUp = true;
                }
                else
                if (_currentParam > _nextParam)
                {
                    _isDown = true;
                }
            }

            // An icon is hidden again when its direction did not occur, so a previous hex's icon
            // does not stay on screen.
            if (m_ParamUpIcon != null)
            {
                m_ParamUpIcon.SafeActive(_isUp);
                if (_isUp)
                {
                    m_ParamUpIconAnim.Play();
                }
            }

            if (m_ParamDownIcon != null)
            {
                m_ParamDownIcon.SafeActive(_isDown);
                if (_isDown)
                {
                    m_ParamDownIconAnim.Play();
                }
            }
        }

        /// <summary>
        /// 戦闘シーン更新後処理
        /// </summary>
        public void BattleUpdateFinish()
        {
            // 途中で攻撃だけが行われたので、どれだけ経っているかを算出して設定しなおす
            if (RESET_LAST_ATTACK_FRAME < m_LastAttackFrame)
            {
                // Turns the absolute frame of the last shot into minus the frames elapsed at the
                // end of the phase. For example, a shot at frame 100 with the phase ending at 130
                // becomes -30, so the next phase sees the cooldown as 30 frames along. The reset
                // value is left alone.
                var _currentNow = Mathf.Min(BattleManager.actionPhaseEndFrame, BattleTime.currentBattleFrame);
                m_LastAttackFrame = -(_currentNow - m_LastAttackFrame);
            }
            // 攻撃までの時間が書き換わっている可能性があるので、攻撃時間を差分から実時間に直す
            m_PrevAttackIntervalFrame = m_Parameter.attackIntervalFrame;
        }

        /// <summary>
        /// AI主導のコマンド計算を行う
        /// </summary>
        /// <returns>命令情報</returns>
        public BattleMoveData AIUpdate(BattleCommandData enemyCmd = null)
        {
            // Passes the last completed step (ROT, MOVE, STOP or NON) so the AI knows why it is
            // being asked to plan again.
            return BattleManager.Instance.CreateAIMoveData(m_AI, enemyCmd, m_LastAction);
        }

        /// <summary>
        /// 攻撃する
        /// </summary>
        /// <param name="targetList">対象戦車リスト</param>
        public void Attack(List<BattlePanzer> targetList)
        {
            // The cooldown check runs first. InvokeAttackCore only runs, and only costs a search,
            // when the interval has passed. For example, with the last shot at frame 100 and an
            // interval of 60, firing is possible from frame 161.
            var _now = BattleTime.currentBattleFrame;
            if (_now > m_LastAttackFrame + m_Parameter.attackIntervalFrame && InvokeAttackCore(targetList))
            {
                // The cooldown restarts only when a target was actually engaged. A ready tank with
                // nothing in range stays ready.
                m_LastAttackFrame = _now;
                var _voiceData = PlayVoice(10310, BattleCharaVoiceList.EVoicePriority.eNormal, LantaTec.ESeatType.eCaptain, LantaTec.ESeatType.eGunner, LantaTec.ESeatType.eCharger, LantaTec.ESeatType.eOther);
                ShowMessageBalloon(_voiceData);

                // 攻撃SE再生
                try
                {
                    // An unknown or empty classification makes Enum.Parse throw. The catch logs a
                    // warning, no sound plays, and the attack itself has already happened.
                    LantaTec.EPanzerClassification _classification = (LantaTec.EPanzerClassification)Enum.Parse(typeof(LantaTec.EPanzerClassification), data.classification);
                    switch (_classification)
                    {
                    case LantaTec.EPanzerClassification.light:
                        DrariLia.SEPlayer.PlayOneShot("light_panzer_attack", 1f, 1f);
                        break;
                    case LantaTec.EPanzerClassification.medium:
                        DrariLia.SEPlayer.PlayOneShot("middle_panzer_attack", 1f, 1f);
                        break;
                    case LantaTec.EPanzerClassification.heavy:
                        DrariLia.SEPlayer.PlayOneShot("heavy_panzer_attack", 1f, 1f);
                        break;
                    }
                }
                catch (Exception)
                {
                    CMNDebug.LogWarning("convert panzer classification error. classification=" + data.classification + " this=" + ToString());
                }
            }
        }

        /// <summary>
        /// 攻撃を実行する
        /// </summary>
        /// <param name="targetList">対象戦車リスト</param>
        private bool InvokeAttackCore(List<BattlePanzer> targetList)
        {
            // Works from the tank's current hex and current facing, so a tank in the middle of a
            // turn attacks with the range of whichever direction its partly turned angle maps to.
            var _attackPos = currentPos;

            // 攻撃範囲を検索する
            m_WorkAttackRange.Clear();
            m_WorkAttackTarget.Clear();
            // The relative range for the facing is turned into absolute hexes in a reused work
            // list. Both work lists are cleared first, so nothing remains from the previous
            // attack.
            var _workAttackRange = m_AttackRangeContainer[currentDirection];
            foreach (var pos in _workAttackRange)
            {
                m_WorkAttackRange.Add(BattleUtil.HexOffset(_attackPos, pos));
            }
            // Destroyed tanks are skipped. A tank is added once, at its first matching range hex,
            // so duplicate range entries do not add it twice.
            foreach (var panzer in targetList)
            {
                if (false == panzer.isDead)
                {
                    var _targetPos = panzer.currentPos;
                    foreach (var attackedPos in m_WorkAttackRange)
                    {
                        if (attackedPos == _targetPos)
                        {
                            // ターゲット指定を行う
                            m_WorkAttackTarget.Add(panzer);
                            break;
                        }
                    }
                }
            }

            // 最も近い戦車を狙う（同距離ならリストの古いものを優先）
            if (0 >= m_WorkAttackTarget.Count)
            {
                return false;
            }
            var _target = (BattlePanzer)null;
            // The starting distance only needs to be larger than any real hex distance, so the
            // first candidate always replaces it.
            int _distance = 99999;
            foreach (var panzer in m_WorkAttackTarget)
            {
                int _nearDistance = BattleUtil.HexDisntance(_attackPos, panzer.currentPos);
                // The strict comparison keeps the earliest candidate on ties. For example, two
                // enemies both two hexes away resolve to the one that comes first in targetList.
                if (_nearDistance < _distance)
                {
                    _distance = _nearDistance;
                    _target = panzer;
                }
            }
            if (null == _target)
            {
                return false;
            }

            // 攻撃状態を作る
            System.Action _onDamageAction = null;

            // 回避判定がある場合はダメージを与えられない
            if(_target.parameter.CheckEvasion(m_Parameter))
            {
                BattleLogger.PutAttackMissLog(this, _target);
                // On a miss only a log is written now. The miss popup, the target's voice and its
                // balloon are deferred in a callback handed to the targeting arrow.
                _onDamageAction = () =>
                {
                    BattleManager.Instance.SpawnPopupMiss(_target);
                    var _targetVoice = _target.PlayVoice(10314, BattleCharaVoiceList.EVoicePriority.eNormal, LantaTec.ESeatType.eCaptain, LantaTec.ESeatType.eOperator, LantaTec.ESeatType.eDriver);
                    _target.ShowMessageBalloon(_targetVoice);
                };
            }
            // 回避判定が無い場合はダメージを与える
            else
            {
                bool _isCritical;
                // Life is reduced immediately in Damage, so isDead and later attacks in the same
                // frame see the new value. Visual feedback waits for the arrow callback.
                var _damage = _target.parameter.CalcDamage(m_Parameter, out _isCritical);
                var _isDamaged = _target.Damage(_damage, this, _isCritical);

                // ログを作る
                BattleLogger.PutAttackDamageLog(this, _target, _damage, _isCritical);

                // No effect callback is created when Damage refused, which happens when the target
                // was already dead.
                if (_isDamaged)
                {
                    _onDamageAction = () =>
                    {
                        _target.DamageEffect(_damage, this, _isCritical);
                    };
                }
            }

            // エフェクト再生（弾発射）
            BattleManager.Instance.PlayEffect("ef_ba_shot_01", this, 0.6f);

            // 攻撃対象にはダメージ予告
            m_TargetingArrow.SetTargeting(this, _target, _onDamageAction);
            // Returning true tells Attack to restart the cooldown and play the attack voice and
            // sound.
            return true;
        }

        /// <summary>
        /// ダメージを与える
        /// </summary>
        /// <param name="damage">ダメージ</param>
        /// <param name="attacker">攻撃した戦車</param>
        /// <returns>ダメージが発生したかどうか</returns>
        public bool Damage(int damage, BattlePanzer attacker, bool isCritical)
        {
            // A destroyed tank refuses further damage and returns false. A living tank returns
            // true even when the damage is zero.
            if (false == isDead)
            {
                // Negative damage is clamped to zero, so an attack can never heal the target.
                if (0 > damage)
                {
                    damage = 0;
                }
                m_Parameter.currentLife -= damage;

                // ダメージイベント通知
                if (null != m_OnDamageEvent)
                {
                    // Subscribers hear about every hit, including the one that destroys the tank,
                    // before the destruction is recorded below.
                    m_OnDamageEvent(this, attacker);
                }

                // 0以下になったら戦闘不能処理
                if (0 >= m_Parameter.currentLife)
                {
                    // This counter belongs to the damaged tank and increases each time it is
                    // reduced to zero life. The defeat is also recorded in BattleData with the
                    // current battle frame.
                    defeatNum++;
                    BattleData.AddDefeatPanzerData(this, BattleTime.currentBattleFrame);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// ダメージエフェクト
        /// </summary>
        public void DamageEffect(int damage, BattlePanzer attacker, bool isCritical)
        {
            // エフェクト再生（ダメージ）
            BattleManager.Instance.PlayEffect("ef_c_hit_01", this);

            // ゲージを更新する
            UpdateHpGauge();

            // ダメージ数値
            BattleManager.Instance.SpawnPopup(this, DamagePopup.PopupType.Damage, damage);

            // クリティカル
            if (isCritical)
            {
                // A critical hit adds a second popup on top of the damage number shown above.
                BattleManager.Instance.SpawnPopupCritical(this);
            }

            // ダメージアニメーション再生
            PlayAnimation(m_DamageAnimation);

            // 戦力破壊判定
            if (0 >= m_Parameter.currentLife)
            {

            }

            // 二倍制判定
            else if (((float)m_Parameter.currentLife / (float)m_Parameter.maxLife) * 100 < halfDamageRate)
            {
                // 二倍制エフェクトの更新
                if (m_HalfDamageEffect == null)
                {
                    // The health checks run from lowest to highest threshold. For example, with
                    // maxLife 200 and the default rates, life 50 (25%) starts smoke and plays this
                    // voice. Life 80 (40%) falls to the next check, and life 120 (60%) falls to
                    // the last. At zero life none of the voice branches run.
                    m_HalfDamageEffect = BattleManager.Instance.PlayEffect("ef_c_smoke_01", this);
                }
                var _targetResult = PlayVoice(10313, BattleCharaVoiceList.EVoicePriority.eNormal, LantaTec.ESeatType.eCaptain, LantaTec.ESeatType.eOperator, LantaTec.ESeatType.eDriver);
                ShowMessageBalloon(_targetResult);
            }

            // 小破判定
            else if (((float)m_Parameter.currentLife / (float)m_Parameter.maxLife) * 100 < smallDamageRate)
            {
                // Reached only when the health percentage is not below halfDamageRate but is below
                // smallDamageRate, so this tier plays its own voice and no smoke.
                var _targetResult = PlayVoice(10312, BattleCharaVoiceList.EVoicePriority.eNormal, LantaTec.ESeatType.eCaptain, LantaTec.ESeatType.eOperator, LantaTec.ESeatType.eDriver);
                ShowMessageBalloon(_targetResult);
            }

            // 健康判定
            else
            {
                // Life is at or above smallDamageRate percent, so the remaining voice for a
                // lightly damaged tank plays.
                var _targetResult = PlayVoice(10311, BattleCharaVoiceList.EVoicePriority.eNormal, LantaTec.ESeatType.eCaptain, LantaTec.ESeatType.eOperator, LantaTec.ESeatType.eDriver);
                ShowMessageBalloon(_targetResult);
            }
        }

        /// <summary>
        /// 戦闘メッセージを表示する
        /// </summary>
        public void ShowMessageBalloon(BattleVoiceData voiceData)
        {
            // Only lines spoken by the crew member at position 1 become balloons. Voice data
            // without a crew or spoken by other crew is dropped silently.
            if (voiceData == null || voiceData.target_crew.position_no != 1)
            {
                return;
            }

            // スキップ中は表示しない
            if (!BattleData.skipEffect && m_OnShowMessageEvent != null && !String.IsNullOrEmpty(voiceData.word))
            {
                m_OnShowMessageEvent(this, voiceData.word);
            }
        }

        /// <summary>
        /// ボイスを再生する
        /// </summary>
        /// <param name="voiceType">ボイスタイプ</param>
        /// <param name="priority">再生優先度</param>
        /// <param name="args">再生する座席（優先度順）</param>
        /// <returns>ボイスデータ</returns>
        public BattleVoiceData PlayVoice(int voiceType, BattleCharaVoiceList.EVoicePriority priority,params LantaTec.ESeatType[] args)
        {
            // Picks a crew member and line first. The line is returned even when no audio plays,
            // so callers can still show its text with ShowMessageBalloon.
            var _voiceData = GetVoiceData(voiceType, args);
            if (_voiceData == null)
            {
                return null;
            }

            if (!String.IsNullOrEmpty(_voiceData.resource) && m_VoiceDict != null)
            {
                // Audio plays only when the line has a resource name and a voice list is
                // registered for that crew position. Otherwise the call does nothing.
                if (m_VoiceDict.ContainsKey(_voiceData.target_crew.position_no))
                {
                    m_VoiceDict[_voiceData.target_crew.position_no].Play(_voiceData.resource, priority);
                }
            }
            return _voiceData;
        }

        /// <summary>
        /// ボイスデータを再生する
        /// </summary>
        /// <param name="_voiceData">ボイスデータ</param>
        /// <param name="priority">再生優先度</param>
        public void PlayVoice(BattleVoiceData _voiceData, BattleCharaVoiceList.EVoicePriority priority)
        {
            // Plays an already chosen line, with the same resource and voice-list checks as the
            // overload above, but chooses no crew member.
            if (_voiceData == null)
            {
                return;
            }

            if (!String.IsNullOrEmpty(_voiceData.resource) && m_VoiceDict != null)
            {
                if (m_VoiceDict.ContainsKey(_voiceData.target_crew.position_no))
                {
                    m_VoiceDict[_voiceData.target_crew.position_no].Play(_voiceData.resource, priority);
                }
            }
        }

        /// <summary>
        /// ボイスデータを取得する
        /// </summary>
        /// <param name="voiceType">ボイスタイプ</param>
        /// <param name="args">取得座席（優先度順）</param>
        /// <returns>ボイスデータ</returns>
        public BattleVoiceData GetVoiceData(int voiceType, params LantaTec.ESeatType[] args)
        {
            // Any crew member may be chosen at random when no seats are given. With seats given,
            // the choice is restricted to the listed seats that are actually occupied.
            var _targetCrew = (BattleCrewData)null;

            // 引数の指定が無ければ、戦車の中でランダムに喋る
            if (args.Length == 0)
            {
                // Random.Range with integers excludes the upper bound, so the index always falls
                // within crew_data. An empty crew array makes this indexing throw.
                var _limit = UnityEngine.Random.Range(0, data.crew_data.Length);
                _targetCrew = data.crew_data[_limit];
            }
            else
            {
                // Each listed seat that some crew member occupies is collected once per listing.
                // The pick below is uniform over this list, so the argument order does not change
                // the odds, but a seat listed twice counts twice.
                var _checkSeatCrew = new List<LantaTec.ESeatType>();
                foreach (var _seat in args)
                {
                    foreach (var crew in data.crew_data)
                    {
                        if (((int)_seat) == crew.position_no)
                        {
                            _checkSeatCrew.Add(_seat);
                            break;
                        }
                    }
                }
                if (_checkSeatCrew.Count == 0)
                {
                    return null;
                }
                // For example, with seats Captain, Gunner and Charger passed and only Captain and
                // Gunner occupied, each of those two is chosen with probability one half.
                var _limit = UnityEngine.Random.Range(0, _checkSeatCrew.Count);
                var _targetSeat = (int)_checkSeatCrew[_limit];

                // 座席に該当するキャラクターを取得する
                foreach (var crew in data.crew_data)
                {
                    if (_targetSeat == crew.position_no)
                    {
                        _targetCrew = crew;
                        break;
                    }
                }
            }

            if (_targetCrew == null)
            {
                return null;
            }

            // The chosen crew is written onto the returned voice data. PlayVoice and
            // ShowMessageBalloon read target_crew.position_no from it.
            var _voiceData = BattleData.GetVoiceData(_targetCrew.voice_group_id, voiceType);
            if (_voiceData != null)
            {
                _voiceData.target_crew = _targetCrew;
            }
            return _voiceData;
        }

        /// <summary>
        /// 戦闘不能になる（爆発）
        /// </summary>
        public void StartDestroy()
        {
            // 二倍制エフェクトは解除する
            if (m_HalfDamageEffect != null)
            {
                // The smoke effect is removed once destruction starts, so it does not stay on the
                // wreck.
                m_HalfDamageEffect.Stop();
                m_HalfDamageEffect = null;
            }

            // ダメージアニメーション再生中ば終わってから大破アニメを再生する
			// 破壊アニメの再生スピードを設定
			if(m_Animation.IsPlaying(m_DamageAnimation.name))
            {
                // When a damage clip is still playing, the destroy clip is queued after it. Every
                // state in the Animation, including the queued copy, gets the battle animation
                // speed.
                m_Animation.PlayQueued(m_DestroyAnimation.name);
				foreach(AnimationState _aniState in m_Animation){
					_aniState.speed = BattleData.animationSpeed;
				}
            }
            else
            {
                // When no damage clip is playing, the destroy clip starts immediately and only its
                // own state gets the battle animation speed.
                m_Animation.Play(m_DestroyAnimation.name);
				m_Animation[m_DestroyAnimation.name].speed = BattleData.animationSpeed;
            }

            // Hiding is left to a coroutine, so this method returns at once while the clips and
            // voices play out.
            StartCoroutine(WaitDestroied());
        }

        /// <summary>
        /// ヘックスを選択する
        /// </summary>
        /// <param name="hex">ヘックス座標</param>
        public void SelectHexForTutorial(Vector2i hex)
        {
            // Has an effect only when the tank is selected and under manual strategy, the same
            // situation in which a real map tap would plan a move.
            if ((m_SelectStrategyType == StrategyType.Nothing) && m_Selected)
            {
                var _args = new MEMapControl.ClickEventArgs();
                _args.hex = hex;
                _args.isPress = true;
                _args.isDrag = false;
                _args.isRelease = true;
                _args.isDoubleClick = false;
                // The null sender makes OnNotifySelectMap skip opening the direction selector
                // after it plans the path.
                OnNotifySelectMap(null, _args);
            }
        }

        /// <summary>
        /// 戦闘不能時の待機
        /// </summary>
        private IEnumerator WaitDestroied()
        {
            // アニメ再生まち
            while (m_Animation.isPlaying)
            {
                // Yields one frame at a time until every clip, including a queued destroy clip,
                // has stopped.
                yield return 0;
            }

            // ボイス再生まち
            while (this.isVoicePlaying)
            {
                yield return 0;
            }

            // 戦車を退場させる
            m_MinimapIcon.DestroyIcon();
            // Deactivating the object also ends this coroutine's owner. Respawn is the path that
            // reactivates the tank.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 更新時の処理
        /// </summary>
        void Update()
        {
            // 大破アニメ中は定期的にアップデートが発生する（アニメーションは正常に更新していないので、非活性時にアップデートを呼びたい）
            if (m_Animation.isPlaying)
            {
                // While any clip plays, every NGUI sprite and the tank texture are marked as
                // changed each frame, so their animated properties are redrawn.
                foreach (var _obj in m_UISpriteList)
                {
                    _obj.MarkAsChanged();
                }
                if (null != m_PanzerTexture)
                {
                    m_PanzerTexture.MarkAsChanged();
                }
            }
        }

        /// <summary>
        /// フェーズを変更する
        /// </summary>
        /// <param name="next">次に変更するフェーズ</param>
        /// <returns>true:変更した false:変更しなかった</returns>
        private bool ChangePhase(Phase next)
        {
            // アクションフェーズの終了通知がでた後に新しいフェーズに変化した場合、
            // Updateされない（終了演出に写らない）ので動かない
            if (BattleManager.isActionPhaseFinish)
            {
                // Once the action phase has finished, any requested change is refused and the
                // phase is forced to NONE. Callers rely on the false result to undo path edits
                // they made ahead of the change.
                m_Phase = Phase.NONE;
                return false;
            }

            // 停止中→駆動中
            if (Phase.NONE == m_Phase || Phase.WAIT == m_Phase)
            {
                // The drive sound starts only on a switch from an idle phase (NONE or WAIT) to a
                // driving phase (MOVE or ROTATE). Switching between two driving phases leaves the
                // sound running.
                if (Phase.MOVE == next || Phase.ROTATE == next)
                {
                    BattleManager.Instance.PlayPanzerDriveSE();
                }
            }
            // 駆動中→停止中
            if (Phase.MOVE == m_Phase || Phase.ROTATE == m_Phase)
            {
                // The drive sound stops only when a driving phase switches to an idle one. The
                // forced NONE above returns before reaching this, so it does not stop the sound.
                if (Phase.NONE == next || Phase.WAIT == next)
                {
                    BattleManager.Instance.StopPanzerDriveSE();
                }
            }
            m_Phase = next;
            return true;
        }

        /// <summary>
        /// アニメーション再生を行う
        /// </summary>
        /// <param name="clip">アニメーション</param>
        private void PlayAnimation(AnimationClip clip)
        {
            if (null != clip)
            {
                // A clip that is already playing is rewound, so repeated hits restart the damage
                // animation instead of being ignored.
                if (m_Animation.IsPlaying(clip.name))
                {
                    m_Animation.Rewind(clip.name);
                }
                else
                {
                    m_Animation.Play(clip.name);
                }
            }
        }

        /// <summary>
        /// HPゲージを更新する
        /// </summary>
        private void UpdateHpGauge()
        {
            if (null != m_HpGauge)
            {
                // Shows life as a fraction of maxLife. A life below zero gives a negative value,
                // which is passed to the slider unchanged.
                m_HpGauge.value = (float)m_Parameter.currentLife / (float)m_Parameter.maxLife;
            }
        }

        /// <summary>
        /// ゴースト戦車をシンクロさせる
        /// </summary>
        private void SyncGhostTransform()
        {
            if (null != m_Ghost)
            {
                // Puts the ghost at the centre of the tank's current hex with the facing snapped
                // to a whole direction, not at the tank's exact position or angle.
                m_Ghost.transform.localPosition = BattleManager.mapControl.GetHex2Pos(currentPos);
                m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, BattleUtil.GetAngleFromDirection(currentDirection));
            }
        }

        #region NGUIEvents
        /// <summary>
        /// 対象ヘックスが選択された
        /// </summary>
        /// <param name="sender">通知元</param>
        /// <param name="args">引数</param>
        private void OnNotifySelectMap(object sender, MEMapControl.ClickEventArgs args)
        {
            // Every tank is subscribed to map clicks, and only the selected one acts on them.
            // currentSelectHex is static, so all tanks share one pending tap.
            if (m_Selected)
            {
                // A hex counts as tapped only when it was pressed and released on the same hex
                // with no drag in between. A drag or a release on another hex clears the pending
                // hex.
                if (args.isPress)
                {
                    currentSelectHex = args.hex;
                }
                if (args.isDrag)
                {
                    currentSelectHex = null;
                }
                if (args.isRelease)
                {
                    if (args.hex != currentSelectHex)
                    {
                        currentSelectHex = null;
                    }
                }
                // Cast to Vector2i so the null check applies to the shared pending hex before it
                // is used.
                if (args.isRelease && null != (Vector2i)currentSelectHex)
                {
                    // ヘックスが選択済みであるのでコントローラは不要
                    if (directionSelector.IsOpen)
                    {
                        // 選択中だった場合はコントローラを閉じる
                        directionSelector.Close(false);
                    }
                    // 移動可能範囲外だったら移動させない
                    bool _isMatchArea = false;
                    // A hex outside the cached move area is ignored. The pending hex is left set,
                    // and the next press overwrites it.
                    foreach (var pos in m_MoveArea)
                    {
                        if (pos == currentSelectHex)
                        {
                            _isMatchArea = true;
                            break;
                        }
                    }
                    if (false == _isMatchArea)
                    {
                        return;
                    }

                    // 移動可能かをチェックし、移動経路をヘックス情報をもとに作成する
                    var tracePath = BattleManager.Instance.HexTraceRoute(this, currentPos, currentSelectHex);
                    // A failed route leaves the plan unchanged. A successful one drops any
                    // automatic attack target first, because a manual destination replaces
                    // automatic targeting.
                    if (null != tracePath)
                    {
                        // 自動ターゲット用の情報は利用しない
                        m_AttackTarget = null;
                        m_AI.SetTargetData(null);
                        m_TargetingArrow.Clear();
                        m_TargetingArrow.gameObject.SetActive(false);

                        // ゴーストと選択ヘックスが同じならコントローラが表示してある。
                        var _ghostPos = BattleManager.mapControl.GetPos2Hex(m_Ghost.transform.localPosition);
                        // Tapping the hex where the visible ghost already stands is treated as a
                        // second tap. It opens the direction selector instead of planning the
                        // route again.
                        if (_ghostPos == currentSelectHex && m_Ghost.gameObject.activeSelf)
                        {
                            // コントローラー表示
                            directionSelector.Open(m_Ghost.transform, OnSelectDirection);
                        }
                        else
                        {
                            // 前選択データ削除
                            HexIconController.DeleteHex(HexIconController.Type.MOVE_PATH, m_MovePath);
                            // The old path icons are deleted before the list is replaced. Deleting
                            // after the replacement would target the new hexes and leave the old
                            // icons on screen.
                            m_MovePath.Clear();
                            m_MovePath.AddRange(tracePath);
                            HexIconController.SelectHex(HexIconController.Type.MOVE_PATH, tracePath);

                            // 移動ゴースト表示
                            m_Ghost.transform.localPosition = BattleManager.mapControl.GetHex2Pos(currentSelectHex);
                            m_Ghost.gameObject.SetActive(true);

                            // 前向き方向も矢印に対応させる
                            var _pathCount = m_MovePath.Count;
                            Direction _nextDir;
                            // The ghost faces along the last step of the route. A route of one hex
                            // keeps the tank's current facing. Either way, the result becomes the
                            // planned final facing.
                            if (2 <= _pathCount)
                            {
                                _nextDir = BattleUtil.GetDirection(m_MovePath[_pathCount - 2], m_MovePath[_pathCount - 1]);
                            }
                            else
                            {
                                _nextDir = m_LastDirection;
                            }
                            m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, BattleUtil.GetAngleFromDirection(_nextDir));
                            m_TargetDirection = _nextDir;

                            // 攻撃可能範囲表示
                            visibleAttackRange = false;
                            // Switching the range off and back on removes the icons for the old
                            // ghost pose, then adds icons for the new ghost hex and facing.
                            visibleAttackRange = true;

                            // 連続で＋操作対策
                            if (sender != null)
                            {
                                // コントローラー表示
                                directionSelector.Open(m_Ghost.transform, OnSelectDirection);
                            }

                            // イベント発行
                            if (m_OnDecideMoveEvent != null)
                            {
                                // Move listeners are notified once a new route is planned.
                                // OnSelectDirection raises the same event again when the facing is
                                // chosen.
                                m_OnDecideMoveEvent(this);
                            }
                        }
                    }
                    // The pending tap is consumed after a successful or failed route, so a later
                    // release cannot reuse it.
                    currentSelectHex = null;
                }
            }
            else
            {
                // An unselected but focused tank loses focus when the map is dragged. This does
                // not happen in tutorials.
                if (m_Focused && args.isDrag && !BattleData.isTutorial)
                {
                    BattleManager.focus = null;
                }
            }
        }

        /// <summary>
        /// 攻撃方向を決める
        /// </summary>
        /// <param name="dir">方向</param>
        private void OnSelectDirection(Direction dir)
        {
            // 情報登録
            m_TargetDirection = dir;
            // Only the planned final facing and the ghost change. The tank itself turns in
            // BattleUpdate when the order is carried out.
            m_Ghost.transform.localRotation = Quaternion.Euler(0, 0, BattleUtil.GetAngleFromDirection(dir));

            // 移動可能範囲と攻撃範囲を更新する
            visibleAttackRange = false;
            // Re-showing the range lets the attack-range preview follow the newly chosen facing.
            visibleAttackRange = true;

            // イベント発行
            if (m_OnDecideMoveEvent != null)
            {
                m_OnDecideMoveEvent(this);
            }

            // 選択状態解除（攻撃方向選択まで選択状態と扱う）
            BattleManager.selection = null;
            // The selection is cleared first. If clearing it switches selected off, that setter
            // hides the mark, and enabling the mark afterwards keeps it shown.
            m_SelectedObj.SafeActive(true);
        }

        /// <summary>
        /// プレイヤー操作対象がクリックされた
        /// </summary>
        private void OnClick()
        {
            // Clicks are ignored entirely while BattleData does not allow selecting tanks.
            if (!BattleData.IsEnablePanzerSelect) {
                return;
            }
            if (!m_OperationEnabled)
            {
                // When the tank is not operable, every handler is called separately through the
                // invocation list. A plain multicast call would return only the last handler's
                // result. A click counts as handled if any handler returns true, and otherwise it
                // focuses this tank.
                var _result = false;
                if (m_OnDisabledClickEvent != null)
                {
                    var _invocationList = m_OnDisabledClickEvent.GetInvocationList();
                    foreach (OnDisabledClickDelegate handler in _invocationList)
                    {
                        // trueを返した場合未操作扱い
                        if (handler(this))
                        {
                            _result = true;
                        }
                    }
                }
                if (!_result)
                {
                    // 未操作だったら選択通知
                    BattleManager.focus = this;
                }
            }
            else
            {
                // Under manual strategy the first click selects and focuses the tank. A click on
                // an already selected tank is treated as a tap on its own hex.
                if (StrategyType.Nothing == selectStrategyType)
                {
                    if (m_Selected)
                    {
                        // ヘックス選択解除
                        var _args = new MEMapControl.ClickEventArgs();
                        // The synthetic tap uses this tank as the sender, so when it plans a route
                        // the direction selector opens as it does for a real tap.
                        _args.hex = currentPos;
                        _args.isPress = true;
                        _args.isDrag = false;
                        _args.isRelease = true;
                        _args.isDoubleClick = false;
                        OnNotifySelectMap(this, _args);
                    }
                    else
                    {
                        BattleManager.selection = this;
                        BattleManager.focus = this;
                    }
                }
                else
                {
                    // Under an automatic strategy the tank can only be focused, never selected,
                    // because its route comes from the AI.
                    BattleManager.focus = this;
                }
            }
        }

        /// <summary>
        /// 敵対戦車がクリックされた
        /// </summary>
        /// <param name="target">クリックが行われた戦車</param>
        /// <returns>常にfalse</returns>
        public bool OnEnemyClick(BattlePanzer target)
        {
            // Clicking a tank from the other group while this one is selected cancels the
            // selection and the state it shows.
            if (m_Selected)
            {
                if (target.group != group)
                {
                    // 操作対象戦車の選択が行われている場合操作対象戦車を解除して状態を戻す
                    BattleManager.selection = null;
                }
            }

            // Always returns false, so when this is attached to another tank's disabled-click
            // event, that tank is still focused.
            return false;
        }

        /// <summary>
        /// 敵対戦車が攻撃を行って撃墜したら適用する
        /// </summary>
        /// <param name="target">対象戦車</param>
		public void OnEnemyDamaged(BattlePanzer target, BattlePanzer attacker)
		{
			// Clears the tracked attack target, the AI's target and the targeting arrow only when
			// the damaged tank is this tank's target and that damage destroyed it. Other hits are
			// ignored.
			if (target == m_AttackTarget && target.isDead)
			{
				m_AttackTarget = null;
				m_AI.SetTargetData(null);
				m_TargetingArrow.Clear();
				m_TargetingArrow.gameObject.SetActive(false);
			}
		}

        /// <summary>
        /// 操作対象戦車が長押しされた
        /// </summary>
        private void OnLongPress()
        {
            // A long press on the tank opens its detail menu through BattleManager. The operation
            // or selection state is not checked.
            BattleManager.Instance.OpenPanzerDetailMenu(this);
        }
        #endregion
    }
}
