/*
 * Drives a window that shows one tank's stats, product info and equipped parts, and lets the
 * player switch to a remodel view, repair or quick-repair the tank, equip recommended parts, strip
 * all parts, or open an attack range view. SetData is the entry point: it stores the tank, calls
 * SetDispMode to toggle the button groups for the chosen EDispMode, fills the labels, and starts
 * the repair countdown when the tank is under repair. Button callbacks open AppDialog instances
 * that are created on first use and then reused. Confirming a dialog sends an HTTP request with
 * scene input locked; each response handler unlocks input, patches the shared m_ServerData
 * dictionaries and garage array, and calls SetData again to redraw in the current mode. The three
 * parts list items must arrive through ReceiveLinkPrefab before SetPartsData runs, and the repair
 * and equip flows read m_ServerData and m_CtrlParam, which only the formation-scene SetData
 * overload stores.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 戦車詳細表示ウィンドウコントローラ.
/// </summary>
public class PanzerDetailInfoController : AppWindowBase, IWindowController
{
    /// <summary>
    /// パラメータ表示内容ラベル.
    /// </summary>
    [System.Serializable]
    public struct GroupLabelStatus
    {
        /// <summary>タイトルラベル</summary>
        [DisplayName( "タイトル" )]
        public UILabel m_LabelTitle;
        /// <summary>値ラベル</summary>
        [DisplayName( "値" )]
        public UILabel m_LabelValue;

        /// <summary>
        /// 値設定.
        /// </summary>
        /// <param name="title">タイトルラベル</param>
        /// <param name="value">値</param>
        public void SetData( string title, int value )
        {
            // Both labels go through SafeText. This overload formats the number with ToString, so
            // a value of 120 shows as "120", while the string overload below passes its text
            // through unchanged.
            m_LabelTitle.SafeText( title );
            m_LabelValue.SafeText( value.ToString() );
        }

        /// <summary>
        /// 値設定.
        /// </summary>
        /// <param name="title">タイトルラベル</param>
        /// <param name="value">値</param>
        public void SetData( string title, string value )
        {
            m_LabelTitle.SafeText( title );
            m_LabelValue.SafeText( value );
        }
    }

    /// <summary>
    /// 装備パーツ表示内容ラベル.
    /// </summary>
    [System.Serializable]
    public struct GroupLabelParts
    {
        /// <summary>タイトルラベル</summary>
        [DisplayName( "タイトル" )]
        public UILabel m_LabelTitle;
        /// <summary>ランクラベル</summary>
        [DisplayName( "ランク" )]
        public UILabel m_LabelRank;
        /// <summary>値ラベル</summary>
        [DisplayName( "値" )]
        public UILabel m_LabelValue;

        /// <summary>
        /// 値設定.
        /// </summary>
        /// <param name="title">タイトルラベル</param>
        /// <param name="data">パーツデータ</param>
        public void SetData( string title, LantaTec.PanzerPartsData data )
        {
            m_LabelTitle.SafeText( title );
            // A null part means the slot is empty. Rank and value then both show the same common
            // text entry instead of being left with the previous tank's text.
            if( data == null )
            {
                m_LabelRank.SafeText( DrariLia.TextData.GetText( "Common", 20002 ) );
                m_LabelValue.SafeText( DrariLia.TextData.GetText( "Common", 20002 ) );
            }
            else
            {
                // The rank goes through the same AppUtil.ConvertRankPanzer converter that SetData
                // uses for the tank's own rank, so part ranks and tank ranks display in one
                // format.
                m_LabelRank.SafeText( AppUtil.ConvertRankPanzer( data.Rank ) );
                m_LabelValue.SafeText( data.Name );
            }
        }
    }

    /// <summary>
    /// 表示モード.
    /// </summary>
    public enum EDispMode
    {
        /// <summary>
        /// SetData casts these values from the int m_DetailPanzerDispMode, and
        /// OnClickButtonChangeParts stores them back as int. The numeric order must therefore stay
        /// stable for the mode to survive the round trip through the parts menu.
        /// </summary>
        eDetail = 0,    // 詳細.
        eRemodel,       // 改造.
        eGacha,         // ガチャ.
        eBrowse,       // "ガレージから詳細画面を開く" や "ガチャ結果の画面を開く" と言った戦車数が1台や重複戦車だった時に呼ばれるモードです(オプションボタンが表示されない)
    }

    /// <summary>
    /// 表示情報種別.
    /// </summary>
    private enum EDispInfo
    {
        /// <summary>
        /// eMax is not a page. Awake uses it as the entry count for the cycle button, giving two
        /// pages with types 0 and 1. Only eInfo1 shows the status panel.
        /// </summary>
        eInfo1,     // 情報１.
        eInfo2,     // 情報２.
        eMax,       // Max.
    }

    [SerializeField, DisplayName( "戦車名" )]
    private UILabel m_LabelName;

    [SerializeField, DisplayName( "戦車画像" )]
    private UITexture m_TexPanzer;

    [SerializeField, DisplayName( "情報切り替えボタン" )]
    private CycleButton m_ButtonDispInfo;

    /// <summary>
    /// OnClickButtonChangeInfo shows this panel only on page eInfo1 and hides it on every other
    /// page.
    /// </summary>
    [SerializeField, DisplayName( "表示情報(GameObject)" )]
    private GameObject m_ObjStatus;

    /// <summary>
    /// SetData shows this icon only while the tank belongs to a platoon (IsAffiliationPlatoon).
    /// </summary>
    [SerializeField, DisplayName( "戦車のステータスアイコン" )]
    private UISprite m_StatusIconSprite;

    /// <summary>
    /// SetDispMode enables the protect button only in eDetail and disables it in the other three
    /// modes. SetData keeps its value in step with IsProtect.
    /// </summary>
    [SerializeField, DisplayName( "保護ボタン" )]
    private ProtectButton m_Protect;

    [SerializeField, DisplayName( "攻撃範囲ボタン" )]
    private UIButton m_ButtonAttackRange;

    /// <summary>
    /// SetDispMode switches the gacha, detail, parts and product groups on and off per mode. In
    /// eDetail, SetData then chooses between the remodel group and the repair group based on the
    /// tank's failure and repair state.
    /// </summary>
    [SerializeField, DisplayName( "ガチャ結果用ボタン" )]
    private GameObject m_ObjGroupGacha;
    [SerializeField, DisplayName( "詳細表示用ボタン" )]
    private GameObject m_ObjGroupDetail;
    [SerializeField, DisplayName( "改造用ボタン" )]
    private GameObject m_ObjRemodel;
    [SerializeField, DisplayName( "修理用ボタン" )]
    private GameObject m_ObjRepair;
    /// <summary>
    /// SetData enables quick repair for a failed tank. For a tank already in repair, it is enabled
    /// only until IsCompleteRepair. CountEnd disables it when the countdown runs out.
    /// </summary>
    [SerializeField, DisplayName( "高速修理ボタン" )]
    private UIButton m_ButtonQuickRepair;
    [SerializeField, DisplayName( "パーツ切り替え用ボタン" )]
    private GameObject m_ObjPartsChange;

    [SerializeField, DisplayName( "もう一度引くボタン" )]
    private UIButton m_ButtonGachaRetry;
    [SerializeField, DisplayName( "ガチャへボタン" )]
    private UIButton m_ButtonGachaReturn;

    [SerializeField, DisplayName( "改造時パーツ情報" )]
    private GameObject m_ObjGroupParts;
    [SerializeField, DisplayName( "製品情報" )]
    private GameObject m_ObjGroupProduct;
    /// <summary>
    /// The dismantle button is enabled only when the tank is outside any platoon and has at least
    /// one part equipped.
    /// </summary>
    [SerializeField, DisplayName( "分解ボタン" )]
    private UIButton m_ButtonRemovePartsAll;

    [BeginGroup( "パラメータ" )]
    [SerializeField, DisplayName( "ランク" )]
    private GroupLabelStatus m_GroupRank;
    [SerializeField, DisplayName( "コスト" )]
    private GroupLabelStatus m_GroupCost;
    [SerializeField, DisplayName( "搭乗可能数" )]
    private GroupLabelStatus m_GroupSeat;
    /// <summary>
    /// Durability uses a DisplayObjectGroup rather than GroupLabelStatus because it takes a max and
    /// a current value, and then a "current/max" text.
    /// </summary>
    [SerializeField, DisplayName( "耐久力" )]
    private LantaTec.DisplayObjectGroup m_GroupHp;
    [SerializeField, DisplayName( "攻撃" )]
    private GroupLabelStatus m_GroupAttack;
    [SerializeField, DisplayName( "照準" )]
    private GroupLabelStatus m_GroupHit;
    [SerializeField, DisplayName( "装甲" )]
    private GroupLabelStatus m_GroupDefense;
    [SerializeField, DisplayName( "機動" )]
    private GroupLabelStatus m_GroupEvade;
    [SerializeField, DisplayName( "装填" )]
    private GroupLabelStatus m_GroupLoadSpeed;
    [SerializeField, DisplayName( "移動" ), EndGroup()]
    private GroupLabelStatus m_GroupMove;
    [SerializeField, DisplayName( "地形適正" )]
    private DisplayAptitude m_Aptitude;

    [BeginGroup( "Product" )]
    [SerializeField, DisplayName( "略称" )]
    private GroupLabelStatus m_GroupShortName;
    [SerializeField, DisplayName( "車種" )]
    private GroupLabelStatus m_GroupKind;
    [SerializeField, DisplayName( "生産国" ), EndGroup()]
    private GroupLabelStatus m_GroupMadeIn;

    [BeginGroup( "装備パーツ" )]
    [SerializeField, DisplayName( "タイトル" )]
    private UILabel m_LabelTitleParts;
    [SerializeField, DisplayName( "武装" )]
    private GroupLabelParts m_GroupWeaponParts;
    [SerializeField, DisplayName( "装甲" )]
    private GroupLabelParts m_GroupArmorParts;
    [SerializeField, DisplayName( "駆動" ), EndGroup()]
    private GroupLabelParts m_GroupDriveParts;
    /// <summary>
    /// SetPartsData shows this warning whenever the stored tank's IsOrganization is false.
    /// </summary>
    [SerializeField, DisplayName( "パーツ不足アイコン" )]
    private GameObject m_PartsStatusIcon;

    /// <summary>
    /// Holds the page last chosen on the cycle button. OnClickButtonChangeInfo writes it.
    /// </summary>
    private EDispInfo m_DispInfo;

    /// <summary>
    /// Only SetDispMode assigns this. OpenAttackRange, the dismantle result callback and every
    /// response handler read it, so they can redraw or route in the same mode.
    /// </summary>
    private EDispMode m_DispMode;

    /// <summary>
    /// Assigned only by the SetData overload that takes server data and control parameters. The
    /// repair, quick repair, equip and change-parts paths read both.
    /// </summary>
    private FormationScene.FormationServerData m_ServerData;
    private FormationScene.FormationCtrlParam m_CtrlParam;

    /// <summary>
    /// m_PanzerData is the tank being shown. OpenDialogRepir sets m_GarageData to the first free
    /// slot, or to null when there is none, and the repair confirm callback reads it.
    /// </summary>
    private LantaTec.PanzerData m_PanzerData;
    private LantaTec.GarageData m_GarageData;
    /// <summary>
    /// The texture colour captured in Awake. Its alpha is restored when the user returns to page
    /// eInfo1.
    /// </summary>
    private Color m_DefaultColor;

    /// <summary>
    /// ReceiveLinkPrefab fills these from link prefab numbers 0, 1 and 2. SetPartsData calls into
    /// all three without a null check.
    /// </summary>
    private PanzerPartsCatalogListItem m_PartsWeapon;
    private PanzerPartsCatalogListItem m_PartsArmor;
    private PanzerPartsCatalogListItem m_PartsDrive;

    /// <summary>
    /// The shop list and attack range controllers are created on first need and kept for reuse.
    /// </summary>
    private ShopListController m_ShopCtrlList;
    private CmnPanzerAttackRangeController m_CtrlAtkRange;
    /// <summary>
    /// Each dialog is created on first use and reused afterwards. m_DialogRepair is shared by the
    /// repair and quick repair dialogs, so whichever opens first decides the object name.
    /// m_DialogResult is likewise shared by both result dialogs.
    /// </summary>
    private AppDialog m_DialogCaution;
    private AppDialog m_DialogRepair;
    private AppDialog m_DialogNowRepair;
    private AppDialog m_DialogDismantle;
    private AppDialog m_DialogResult;
    /// <summary>
    /// Added as a component by the first SetData call and reset on every later call.
    /// </summary>
    private CountDownTimer m_Timer;


    /// <summary>
    /// ガチャ結果もう一度引くボタン有効化関数ポインタ参照設定プロパティ.
    /// </summary>
    public EventDelegate.Callback ButtonGachaRetryFunc
    {
        // Write-only. When the button exists, EventDelegate.Set replaces the button's click
        // handlers with the given callback. A missing button makes the assignment do nothing.
        set
        {
            if( m_ButtonGachaRetry != null )
            {
                EventDelegate.Set( m_ButtonGachaRetry.onClick, value );
            }
        }
    }

    /// <summary>
    /// ガチャ結果もう一度引くボタン使用可否プロパティ.
    /// </summary>
    public bool ButtonGachaRetryIsEnable
    {
        // Write-only toggle for the retry button. It is ignored when the button is not assigned.
        set { if( m_ButtonGachaRetry != null ) { m_ButtonGachaRetry.isEnabled = value; } }
    }

    /// <summary>
    /// ガチャ結果にもどるボタン有効化関数ポインタ参照設定プロパティ.
    /// </summary>
    public EventDelegate.Callback ButtonGachaReturnFunc
    {
        // Same pattern as the retry setter, applied to the return button.
        set
        {
            if( m_ButtonGachaReturn != null )
            {
                EventDelegate.Set( m_ButtonGachaReturn.onClick, value );
            }
        }
    }

    /// <summary>
    /// ガチャ結果もどるボタン使用可否プロパティ.
    /// </summary>
    public bool ButtonGachaReturnIsEnable
    {
        set { if( m_ButtonGachaReturn != null ) { m_ButtonGachaReturn.isEnabled = value; } }
    }


    /// <summary>
    /// 起動処理.
    /// </summary>
    public override void Awake()
    {
        // The base setup runs before the cycle button and colour are prepared.
        base.Awake();
        if( m_ButtonDispInfo != null )
        {
            // Builds one entry per EDispInfo value below eMax. With eMax at 2, this gives entries
            // of type 0 and 1.
            int max = (int)EDispInfo.eMax;
            CycleButton.CycleData[] array = new CycleButton.CycleData[max];
            for( int i = 0; i < max; i++ )
            {
                // The display number is one-based, so the entries are labelled with common text
                // 20001 formatted with "1" and "2", while their types stay 0 and 1.
                int no = i + 1;
                array[i].type = i;
                array[i].name = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Common", 20001 ), new string[ 1 ] { no.ToString() } );
            }
            m_ButtonDispInfo.SetData( array );
            // Each page change on the cycle button now reaches OnClickButtonChangeInfo with the
            // chosen entry.
            m_ButtonDispInfo.OnChanged += OnClickButtonChangeInfo;
        }
        if( m_TexPanzer != null )
        {
            // Stores the starting colour so that its alpha can be put back when the page changes.
            m_DefaultColor = m_TexPanzer.color;
        }
    }

    /// <summary>
    /// LinkPrefabの情報取得
    /// </summary>
    /// <param name="param">送られて来たデータ</param>
    public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
    {
        // Takes the parts list item component from the sent object. Number 0 fills the weapon
        // slot, 1 the armor slot and 2 the drive slot. Any other number is ignored.
        var gmo = param.gmo.GetComponent<PanzerPartsCatalogListItem>();
        switch( param.number )
        {
            case 0:
                m_PartsWeapon = gmo;
                break;
            case 1:
                m_PartsArmor = gmo;
                break;
            case 2:
                m_PartsDrive = gmo;
                break;
        }
    }

    /// <summary>
    /// ウィンドウ表示.
    /// </summary>
    public void Enable()
    {
        // The window appears and disappears by toggling its own GameObject.
        gameObject.SetActive( true );
    }

    /// <summary>
    /// ウィンドウ非表示.
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive( false );
    }

    /// <summary>
    /// 表示モード設定.
    /// </summary>
    private void SetDispMode( EDispMode mode )
    {
        m_DispMode = mode;

        // Each case sets which button groups are visible. Only eDetail and eRemodel set the telop
        // text and rebuild the menu. eGacha and eBrowse leave the telop and the header back
        // function as they were.
        switch( m_DispMode )
        {
            case EDispMode.eDetail:
                // The telop type and ID are stored before SettingMenu, which comes from the base
                // class, is called.
                m_TelopData.textType = "Telop";
                m_TelopData.textID = 300024;

                SettingMenu();
                m_ObjGroupDetail.SafeActive( true );
                m_ObjGroupGacha.SafeActive( false );
                m_ObjGroupParts.SafeActive( false );
                m_ObjGroupProduct.SafeActive( true );
                m_ObjPartsChange.SafeActive( false );

                if( m_Protect != null )
                {
                    m_Protect.Enable();
                }

                // Clearing the back function returns the header's back button to its default
                // handling. eRemodel instead routes it to OnClickButtonBackModeRemodel.
                DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
                break;

            case EDispMode.eRemodel:
                m_TelopData.textType = "Telop";
                m_TelopData.textID = 300023;

                SettingMenu();
                m_ObjGroupDetail.SafeActive( true );
                m_ObjGroupGacha.SafeActive( false );
                m_ObjGroupParts.SafeActive( true );
                m_ObjGroupProduct.SafeActive( false );
                // Remodel mode hides both the remodel and the repair groups. In detail mode they
                // are left for SetData to choose after this method returns.
                m_ObjRemodel.SafeActive( false );
                m_ObjRepair.SafeActive( false );
                m_ObjPartsChange.SafeActive( true );

                if( m_Protect != null )
                {
                    m_Protect.Disable();
                }

                // While remodelling, the header back button calls SetData in eDetail mode rather
                // than leaving the window.
                DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = OnClickButtonBackModeRemodel;
                break;

            case EDispMode.eGacha:
                m_ObjGroupDetail.SafeActive( false );
                m_ObjGroupGacha.SafeActive( true );
                m_ObjGroupParts.SafeActive( true );
                m_ObjGroupProduct.SafeActive( false );
                m_ObjPartsChange.SafeActive( false );

                if( m_Protect != null )
                {
                    m_Protect.Disable();
                }
                break;

            // Browse mode hides the detail, gacha and parts-change groups and disables protection,
            // so the window offers no action buttons.
            case EDispMode.eBrowse:
                m_ObjGroupDetail.SafeActive( false );
                m_ObjGroupGacha.SafeActive( false );
                m_ObjGroupParts.SafeActive( false );
                m_ObjGroupProduct.SafeActive( true );
                m_ObjPartsChange.SafeActive( false );
                if( m_Protect != null )
                {
                    m_Protect.Disable();
                }
                break;
        }
    }

    /// <summary>
    /// 戦車データ設定.
    /// </summary>
    /// <param name="serverData">サーバーデータ</param>
    /// <param name="ctrlParam">制御パラメータ</param>
    public void SetData( FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam )
    {
        // Builds the menu before the data arrives. SetDispMode calls SettingMenu again for the
        // detail and remodel modes.
        SettingMenu();

        m_ServerData = serverData;
        m_CtrlParam = ctrlParam;
        // The display mode is stored as an int in the control parameters and is cast back to
        // EDispMode here.
        SetData( m_CtrlParam.m_DetailPanzer, (EDispMode)m_CtrlParam.m_DetailPanzerDispMode );
    }

    /// <summary>
    /// 戦車データ設定.
    /// </summary>
    /// <param name="mode">表示モード</param>
    /// <param name="data">データ</param>
    public void SetData( LantaTec.PanzerData data, EDispMode mode, bool _enableRetry = false )
    {
        // The timer is created and its events are subscribed only once. This way repeated SetData
        // calls do not stack handlers on CountEvent and CountEnd.
        if( m_Timer == null )
        {
            m_Timer = gameObject.AddComponent<CountDownTimer>();
            m_Timer.m_CountEvent += CountEvent;
            m_Timer.m_EndEvent += CountEnd;
        }
        // Resetting on every call stops a countdown for a previously shown tank from continuing
        // for the new one.
        m_Timer.Reset();

        m_PanzerData = data;
        // The mode is applied before the null check. With null data the layout still changes, but
        // the labels keep whatever they last showed.
        SetDispMode( mode );

        if( m_PanzerData == null )
        {
            return;
        }

        m_LabelName.SafeText( m_PanzerData.ShortName );
        AppUtil.ChangePanzerTexture( m_TexPanzer, m_PanzerData.resource, LantaTec.EPanzerTextureType.eFullLD );

        m_GroupRank.SetData( DrariLia.TextData.GetText( "Common", 21110 ), AppUtil.ConvertRankPanzer( m_PanzerData.Rank ) );
        m_GroupCost.SetData( DrariLia.TextData.GetText( "Common", 21111 ), m_PanzerData.Cost );
        m_GroupSeat.SetData( DrariLia.TextData.GetText( "Common", 21112 ), m_PanzerData.SeatCount );
        // HP
        m_GroupHp.SetTitleMaxValue( DrariLia.TextData.GetText( "Common", 21106 ), m_PanzerData.MaxHp, m_PanzerData.Hp );
        // This overwrites the value text as "current/max". For example, Hp 350 and MaxHp 500
        // display as "350/500".
        m_GroupHp.Value = m_PanzerData.Hp + "/" + m_PanzerData.MaxHp;
        // 攻撃力.
        m_GroupAttack.SetData( DrariLia.TextData.GetText( "Common", 21100 ), m_PanzerData.Attack );
        // 命中率.
        m_GroupHit.SetData( DrariLia.TextData.GetText( "Common", 21103 ), m_PanzerData.Hit );
        // 防御力.
        m_GroupDefense.SetData( DrariLia.TextData.GetText( "Common", 21101 ), m_PanzerData.Defense );
        // 回避力.
        m_GroupEvade.SetData( DrariLia.TextData.GetText( "Common", 21102 ), m_PanzerData.Evade );
        // 装填速度.
        m_GroupLoadSpeed.SetData( DrariLia.TextData.GetText( "Common", 21105 ), m_PanzerData.LoadSpeed );
        // 移動速度.
        m_GroupMove.SetData( DrariLia.TextData.GetText( "Common", 21104 ), m_PanzerData.Move );
        // 地形適正.
        m_Aptitude.SetData( m_PanzerData.IsAptitude( LantaTec.EAptitude.eUneven ),
            m_PanzerData.IsAptitude( LantaTec.EAptitude.eSnowfield ), 
            m_PanzerData.IsAptitude( LantaTec.EAptitude.eWaterside ), 
            m_PanzerData.IsAptitude( LantaTec.EAptitude.eSands ), 
            true );

        // 略称.
        m_GroupShortName.SetData( DrariLia.TextData.GetText( "Common", 21113 ), m_PanzerData.Name );
        // 車種.
        m_GroupKind.SetData( DrariLia.TextData.GetText( "Common", 21114 ), m_PanzerData.FrameName );
        // 生産国.
        m_GroupMadeIn.SetData( DrariLia.TextData.GetText( "Common", 21115 ), m_PanzerData.MadeIn );

        // Platoon membership drives both the status icon and whether the dismantle button can be
        // used.
        var registerd = m_PanzerData.IsAffiliationPlatoon;

        m_StatusIconSprite.gameObject.SafeActive( registerd );

        var isNotHavePanzer = ( m_PanzerData.parts_weapon == null && m_PanzerData.parts_armor == null && m_PanzerData.parts_drive == null );
        // Enabled only when the tank is outside any platoon and at least one of the three part
        // slots is non-null. For example, a tank with only armor equipped gets an enabled button,
        // while a tank in a platoon gets a disabled one regardless of its parts.
        m_ButtonRemovePartsAll.isEnabled = ( ( registerd == false ) && ( isNotHavePanzer == false ) );

        SetPartsData( m_PanzerData.parts_weapon, m_PanzerData.parts_armor, m_PanzerData.parts_drive );

        if( m_ButtonAttackRange != null )
        {
            // The attack range button is usable only when the tank has a non-empty AttackRange
            // string.
            m_ButtonAttackRange.isEnabled = !string.IsNullOrEmpty( m_PanzerData.AttackRange );
        }

        // The remodel/repair choice is made only in eDetail, because SetDispMode hides both groups
        // in the other modes.
        if( m_DispMode == EDispMode.eDetail )
        {
            // A failed tank, or one already in repair, shows the repair group in place of the
            // remodel group.
            if( m_PanzerData.IsFailure || m_PanzerData.IsRepair )
            {
                m_ObjRemodel.SafeActive( false );
                m_ObjRepair.SafeActive( true );
                if( m_ButtonQuickRepair != null )
                {
                    if( m_PanzerData.IsRepair )
                    {
                        // While a repair is running, quick repair stays available until the repair
                        // reports completion. A failed tank that is not yet repairing can always
                        // be quick-repaired.
                        m_ButtonQuickRepair.isEnabled = !m_PanzerData.IsCompleteRepair;
                    }
                    else
                    {
                        m_ButtonQuickRepair.isEnabled = true;
                    }
                }
            }
            else
            {
                m_ObjRemodel.SafeActive( true );
                m_ObjRepair.SafeActive( false );
            }
        }

        if( m_Protect != null )
        {
            // The toggle shows the tank's current protect flag. SetData then passes the category,
            // the tank ID and OnToggleChangeLock as the change callback.
            m_Protect.Value = m_PanzerData.IsProtect;
            m_Protect.SetData( m_PanzerData.category, m_PanzerData.tank_id, OnToggleChangeLock );
        }

        // The countdown starts only for eRepair status, from RepairTime. CountEvent refreshes the
        // in-repair dialog on each tick, and CountEnd disables quick repair.
        if( m_PanzerData.Status == LantaTec.PanzerStatus.eRepair )
        {
            if( m_Timer != null )
            {
                m_Timer.SetCount( m_PanzerData.RepairTime );
            }
        }
    }

    /// <summary>
    /// 戦車パーツデータ更新.
    /// </summary>
    /// <param name="weapon"></param>
    /// <param name="armor"></param>
    /// <param name="drive"></param>
    public void SetPartsData( LantaTec.PanzerPartsData weapon, LantaTec.PanzerPartsData armor, LantaTec.PanzerPartsData drive )
    {
        // 装備パーツ.
        m_LabelTitleParts.SafeText( DrariLia.TextData.GetText( "Common", 21120 ) );
        // 武装.
        m_GroupWeaponParts.SetData( DrariLia.TextData.GetText( "Common", 21116 ), weapon );
        // 装甲.
        m_GroupArmorParts.SetData( DrariLia.TextData.GetText( "Common", 21117 ), armor );
        // 駆動.
        m_GroupDriveParts.SetData( DrariLia.TextData.GetText( "Common", 21118 ), drive );

        // Each list item is shown in its detail mode with OpenAttackRange as its callback, so a
        // part can open the same attack range view as the tank button. A null part is passed
        // straight through.
        m_PartsWeapon.SetData( weapon, PanzerPartsCatalogListItem.EDispMode.eDetail, OpenAttackRange );
        m_PartsArmor.SetData( armor, PanzerPartsCatalogListItem.EDispMode.eDetail, OpenAttackRange );
        // After the lists, the warning icon reads IsOrganization from m_PanzerData, the stored
        // tank, not from the parts passed in as arguments.
        m_PartsDrive.SetData( drive, PanzerPartsCatalogListItem.EDispMode.eDetail, OpenAttackRange );

        //　パーツを装備していない（所属戦車で編成されていない等）場合は警告を出す
        m_PartsStatusIcon.SafeActive( m_PanzerData.IsOrganization == false );
    }

    /// <summary>
    /// 情報切り替えボタンタップコールバック.
    /// </summary>
    private void OnClickButtonChangeInfo( CycleButton.CycleData data )
    {
        // data.type is the index assigned in Awake, so it maps directly onto EDispInfo.
        m_DispInfo = (EDispInfo)data.type;
        m_ObjStatus.SafeActive( m_DispInfo == EDispInfo.eInfo1 );
        if( m_TexPanzer != null )
        {
            Color color = m_TexPanzer.color;
            // Page eInfo1 restores the original alpha. Other pages force full opacity while the
            // status panel is hidden. For example, with a default alpha of 0.5, page 2 shows the
            // texture at 1.0 and page 1 returns it to 0.5.
            if( m_DispInfo == EDispInfo.eInfo1 )
            {
                color.a = m_DefaultColor.a;
            }
            else
            {
                color.a = 1.0f;
            }
            m_TexPanzer.color = color;
        }
    }

    /// <summary>
    /// 攻撃範囲ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonAttackRange()
    {
        // Without tank data there is no range to show, so the tap is ignored.
        if( m_PanzerData != null )
        {
            OpenAttackRange( m_PanzerData.AttackRange, m_PanzerData.ModelResource );
        }
    }

    /// <summary>
    /// 攻撃範囲開く.
    /// </summary>
    /// <param name="attack_range"></param>
    private void OpenAttackRange( string attack_range, string model_resource )
    {
        // In gacha mode the scene is treated as a plain AppScene and the window builds its own
        // attack range controller from a link prefab. Every other mode asks FormationScene to open
        // the view.
        if( m_DispMode == EDispMode.eGacha )
        {
            GameObject go = null;
            if( m_CtrlAtkRange == null )
            {
                // The link prefab is instantiated only the first time. Later opens reuse the
                // stored controller.
                AppScene thisscene = (AppScene)DrariLia.SceneBase.Instance;
                LinkPrefab link = thisscene.GetLinkPrefab( "CmnPanzerAttackRange" );
                go = link.Create();

                m_CtrlAtkRange = go.GetComponent<CmnPanzerAttackRangeController>();
            }
            else
            {
                go = m_CtrlAtkRange.gameObject;
            }

            m_CtrlAtkRange.SetData( attack_range, model_resource );
            // A new half-transparent black background is created on every open.
            m_CtrlAtkRange.BackGround = AppUtil.CreateBackGround( new Color( 0.0f, 0.0f, 0.0f, 0.5f ) );
            m_CtrlAtkRange.Open();
        }
        else
        {
            FormationScene thisscene = (FormationScene)DrariLia.SceneBase.Instance;
            // Keeps the controller that the formation scene returns, so the field always holds the
            // last view that was opened.
            m_CtrlAtkRange = (CmnPanzerAttackRangeController)thisscene.OpenAttackRange( attack_range, model_resource );
        }
    }

    /// <summary>
    /// 戦車改造ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonRemodel()
    {
        // Switching mode reruns the whole SetData with the same tank, so every label and group is
        // redrawn for remodelling.
        SetData( m_PanzerData, EDispMode.eRemodel );
    }

    /// <summary>
    /// 改造時戻るボタンタップコールバック.
    /// </summary>
    public void OnClickButtonBackModeRemodel()
    {
        SetData( m_PanzerData, EDispMode.eDetail );
    }

    /// <summary>
    /// 戦車修理ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonRepair()
    {
        OpenDialogRepir();
    }

    /// <summary>
    /// 戦車高速修理ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonQuickRepair()
    {
        OpenDialogQuickRepair();
    }

    /// <summary>
    /// パーツ切り替え(上級配備)ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonChangePartsRecommend()
    {
        // The "as" cast makes this tap do nothing outside a FormationScene.
        var scene = DrariLia.SceneBase.Instance as FormationScene;

        //戦車のmodel_idからタイプを識別して、おすすめパーツを配備する
        if( scene != null )
        {
            // The scene picks one recommended part per category from the tank's model and ID. Any
            // of the three results may be null.
            var weaponData = scene.RecommendParts( m_PanzerData.model_id, m_PanzerData.tank_id, LantaTec.ItemCategory.ePartsWeapon );
            var armorData = scene.RecommendParts( m_PanzerData.model_id, m_PanzerData.tank_id, LantaTec.ItemCategory.ePartsArmor );
            var driveData = scene.RecommendParts( m_PanzerData.model_id, m_PanzerData.tank_id, LantaTec.ItemCategory.ePartsDrive );
            //パーツ所持数が0の場合は要確認メッセージを出す
            if( weaponData != null && armorData != null && driveData != null )
            {
                //戦車に既に上級配備パーツがついていた場合、要求は発行しない
                if( m_PanzerData.parts_id_weapon == weaponData.parts_id &&
                    m_PanzerData.parts_id_armor == armorData.parts_id &&
                    m_PanzerData.parts_id_drive == driveData.parts_id )
                {
                    // All three recommendations are already equipped, so no request is sent and
                    // the caution dialog opens instead.
                    OpenDialogCaution();
                }
                else
                {
                    //現状とちがうパーツだけを要求する
                    var partsIDList = new List<int>();
                    // Only slots whose equipped ID differs from the recommendation are requested.
                    // For example, if the weapon already matches but armor and drive differ, the
                    // request carries two part IDs.
                    if( m_PanzerData.parts_id_weapon != weaponData.parts_id )
                    {
                        partsIDList.Add( weaponData.parts_id );
                    }
                    if( m_PanzerData.parts_id_armor != armorData.parts_id )
                    {
                        partsIDList.Add( armorData.parts_id );
                    }
                    if( m_PanzerData.parts_id_drive != driveData.parts_id )
                    {
                        partsIDList.Add( driveData.parts_id );
                    }

                    //装備判定
                    RequestEquipParts( m_PanzerData.tank_id, partsIDList.ToArray() );
                }
            }
            else
            {
                // At least one recommendation came back null, so the caution dialog opens and
                // nothing is requested.
                OpenDialogCaution();
            }
        }
    }

    /// <summary>
    /// パーツ変更ボタンタップコールバック.
    /// </summary>
    /// <param name="category">パーツ種別</param>
    /// <param name="data">変更前パーツデータ</param>
    private void OnClickButtonChangeParts( LantaTec.ItemCategory category, LantaTec.PanzerPartsData data )
    {
        // The control parameters carry the tank, the current mode as an int, the category and the
        // part being replaced. This lets the parts menu bring the detail window back in the same
        // mode through the overload that casts it.
        m_CtrlParam.m_PanzerData = m_PanzerData;
        m_CtrlParam.m_DetailPanzerDispMode = (int)m_DispMode;
        m_CtrlParam.m_ItemCategory = category;
        m_CtrlParam.m_PartsData = data;

        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        // Opens scene menu 15 with these parameters through the scene's animated menu switch.
        scene.OpenMenuAnimWait( 15, m_CtrlParam, true, true );
    }

    /// <summary>
    /// 武装パーツ変更ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonChangePartsWeapon()
    {
        // Passes the currently equipped weapon, which is null when the slot is empty.
        OnClickButtonChangeParts( LantaTec.ItemCategory.ePartsWeapon, m_PanzerData.parts_weapon );
    }

    /// <summary>
    /// 装甲パーツ変更ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonChangePartsArmor()
    {
        OnClickButtonChangeParts( LantaTec.ItemCategory.ePartsArmor, m_PanzerData.parts_armor );
    }

    /// <summary>
    /// 駆動パーツ変更ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonChangePartsDrive()
    {
        OnClickButtonChangeParts( LantaTec.ItemCategory.ePartsDrive, m_PanzerData.parts_drive );
    }

    /// <summary>
    /// 戦車分解ボタンタップコールバック.
    /// </summary>
    public void OnClickButtonDismantle()
    {
        OpenDialogDismantle();
    }

    /// <summary>
    /// 保護ボタンタップコールバック.
    /// </summary>
    public void OnToggleChangeLock( bool value )
    {
        // Only the local flag changes here. The toggle callback itself sends no request.
        if( m_PanzerData != null )
        {
            m_PanzerData.IsProtect = value;
        }
    }

    /// <summary>
    /// カウントイベント
    /// </summary>
    private void CountEvent()
    {
        // The text is refreshed only while the in-repair dialog exists and is open. Its second
        // message shows Panzer text 84014 formatted with the timer's remaining time.
        if( m_DialogNowRepair != null && m_DialogNowRepair.IsOpen )
        {
            m_DialogNowRepair.Message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Panzer", 84014 ), m_Timer.GetCountString() );
        }
    }

    /// <summary>
    /// カウント終了イベント
    /// </summary>
    private void CountEnd()
    {
        if( m_ButtonQuickRepair != null )
        {
            // When the countdown reaches its end, quick repair is switched off.
            m_ButtonQuickRepair.isEnabled = false;
        }
    }

    /// <summary>
    /// 要確認ダイアログ展開
    /// </summary>
    private void OpenDialogCaution()
    {
        // Created once and parented to the "Panel" child of the UI camera when a camera exists,
        // otherwise with a null parent. The other dialogs use the same pattern.
        if( m_DialogCaution == null )
        {
            var uiCamera = DrariLia.SceneBase.Instance.UICamera();
            m_DialogCaution = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogCaution", uiCamera != null ? uiCamera.transform.Find( "Panel" ) : null );
        }

        string title = DrariLia.TextData.GetText( "Panzer", 81100 );
        string message = DrariLia.TextData.GetText( "Panzer", 81104 );
        string message2 = DrariLia.TextData.GetText( "Panzer", 81105 );

        m_DialogCaution.SetData( title, message, message2, null );
        m_DialogCaution.SetButtonText( DrariLia.TextData.GetText( "System", 10101 ), null );
        // With no button function set, pressing OK runs no callback of this class.
        m_DialogCaution.ButtonFunction = null;
        m_DialogCaution.Open();
    }

    /// <summary>
    /// 修理準備ダイアログ展開.
    /// </summary>
    private void OpenDialogRepir()
    {
        // Without a tank no dialog opens.
        if( m_PanzerData == null )
        {
            return;
        }

        // The slot is cleared on each open and set to the first non-null, unlocked, empty garage
        // in array order. Without server data it stays null, which selects the "no free slot"
        // message below.
        m_GarageData = null;
        if( m_ServerData != null )
        {
            foreach( var data in m_ServerData.m_GarageArray )
            {
                if( data != null )
                {
                    if( data.IsLock == false && data.IsEmpty == true )
                    {
                        m_GarageData = data;
                        break;
                    }
                }
            }
        }

        string title = DrariLia.TextData.GetText( "Panzer", 84009 );
        string message;
        string message2;
        // Three messages are possible. A tank in repair shows the timer's remaining time. A tank
        // with a free slot shows CalcRepairTime formatted as hours, minutes and seconds. A tank
        // with no slot gets the no-slot texts.
        if( m_PanzerData.IsRepair )
        {
            message = DrariLia.TextData.GetText( "Panzer", 84010 );
            message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Panzer", 84014 ), m_Timer.GetCountString() );
            if( m_DialogNowRepair == null )
            {
                var uiCamera = DrariLia.SceneBase.Instance.UICamera();
                m_DialogNowRepair = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogNowRepair", uiCamera != null ? uiCamera.transform.Find( "Panel" ) : null );
            }
            m_DialogNowRepair.SetData( title, message, message2, null );
            // The in-repair dialog and the start-repair dialog both confirm through
            // OnClickDialogButtonRepair, which checks IsRepair again.
            m_DialogNowRepair.ButtonFunction = OnClickDialogButtonRepair;
            m_DialogNowRepair.Open();
        }
        else
        {
            if( m_GarageData != null )
            {
                message = DrariLia.TextData.GetText( "Panzer", 84011 );
                message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Panzer", 84014 ), CMNUtil.StrTimeCountHMS( m_PanzerData.CalcRepairTime() ) );
            }
            else
            {
                message = DrariLia.TextData.GetText( "Panzer", 84012 );
                message2 = DrariLia.TextData.GetText( "Panzer", 84013 );
            }
            if( m_DialogRepair == null )
            {
                var uiCamera = DrariLia.SceneBase.Instance.UICamera();
                m_DialogRepair = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogRepair", uiCamera != null ? uiCamera.transform.Find( "Panel" ) : null );
            }
            m_DialogRepair.SetData( title, message, message2, null );
            m_DialogRepair.ButtonFunction = OnClickDialogButtonRepair;
            m_DialogRepair.Open();
        }
    }

    /// <summary>
    /// Builds the soul shop list from a link prefab on first call, then opens it in QUEST mode with
    /// ShopListEnd as its end callback. It returns the controller, or null when the prefab has no
    /// ShopListController.
    /// </summary>
    public WindowBase CreateShopList()
    {
        if( m_ShopCtrlList == null )
        {
            AppScene thisscene = (AppScene)DrariLia.SceneBase.Instance;
            GameObject go = thisscene.CreateLinkPrefab( "CmnShopPanzerSoul" );

            m_ShopCtrlList = go.GetComponent<ShopListController>();
        }

        if( m_ShopCtrlList != null )
        {
            m_ShopCtrlList.SetData( ShopListController.SHOP_MODE.QUEST, ShopListEnd );
            m_ShopCtrlList.Open();
        }

        return m_ShopCtrlList;
    }

    public void ShopListEnd()
    {
    }

    /// <summary>
    /// A result of 1 is the yes button. A tank already in repair, or one without a free slot, goes
    /// to scene menu 17. A tank with a free slot instead sends a repair start request for that
    /// slot. A result of 0 does nothing.
    /// </summary>
    private void OnClickDialogButtonRepair( int result )
    {
        if( result == 1 )
        {
            m_CtrlParam.m_PanzerData = m_PanzerData;

            var scene = (FormationScene)DrariLia.SceneBase.Instance;
            if( m_PanzerData.IsRepair )
            {
                scene.OpenMenuAnimWait( 17, m_CtrlParam, true, true );
            }
            else
            {
                if( m_GarageData != null )
                {
                    RequestRepairStart( m_GarageData.slot_no, m_PanzerData.tank_id );
                }
                else
                {
                    scene.OpenMenuAnimWait( 17, m_CtrlParam, true, true );
                }
            }
        }
        else if( result == 0 )
        {
        }
    }

    /// <summary>
    /// 高速修理準備ダイアログ展開.
    /// </summary>
    private void OpenDialogQuickRepair()
    {
        // The quick repair dialog reuses m_DialogRepair, so its button function is reassigned on
        // every open.
        if( m_PanzerData == null )
        {
            return;
        }

        if( m_DialogRepair == null )
        {
            var uiCamera = DrariLia.SceneBase.Instance.UICamera();
            m_DialogRepair = AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogQuickRepair", uiCamera != null ? uiCamera.transform.Find( "Panel" ) : null );
        }

        string title, message, message2, noticeMsg;
        var userparam_controller = FrontMenu.GetUserParam();
        // The balance counts as 0 when the user parameters are unavailable, which sends the dialog
        // down the shop branch.
        int real_money = ( userparam_controller != null ) ? userparam_controller.real_money : 0;

        title = DrariLia.TextData.GetText( "Panzer", 84015 );
        // Both branches show the same balance text. With a positive balance, confirming performs
        // the quick repair. With a balance of 0 or less, a notice is added and confirming opens
        // the shop list instead.
        if( real_money > 0 )
        {
            message = DrariLia.TextData.GetText( "Panzer", 84016 );
            message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Common", 20006 ), real_money.ToString() );
            noticeMsg = "";

            m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepair;
        }
        else
        {
            message = DrariLia.TextData.GetText( "Panzer", 84016 );
            message2 = CMNUtil.StrFormat( DrariLia.TextData.GetText( "Common", 20006 ), real_money.ToString() );
            noticeMsg = DrariLia.TextData.GetText( "Panzer", 84017 );

            m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepairError;
        }
        m_DialogRepair.SetDataNotice( title, message, message2, noticeMsg , null );
        m_DialogRepair.Open();
    }

    /// <summary>
    /// On yes, a tank already in repair completes its running repair using an item. Otherwise an
    /// immediate quick repair is requested by tank ID.
    /// </summary>
    private void OnClickDialogButtonQuickRepair( int result )
    {
        if( result == 1 )
        {
            if( m_PanzerData.IsRepair )
            {
                // Searches the garage array for the slot holding this tank. If none matches, slot
                // 0 is sent.
                int slot_no = 0;
                foreach( var data in m_ServerData.m_GarageArray )
                {
                    if( data != null )
                    {
                        if( data.tank_id == m_PanzerData.tank_id )
                        {
                            slot_no = data.slot_no;
                            break;
                        }
                    }
                }
                RequestRepairComplete( slot_no, true );
            }
            else
            {
                RequestQuickRepair( m_PanzerData.tank_id );
            }
        }
        else if( result == 0 )
        {
        }
    }

    /// <summary>
    /// On yes, opens the soul shop so the player can get more. No yes answer does anything else.
    /// </summary>
    private void OnClickDialogButtonQuickRepairError( int result )
    {
        if( result == 1 )
        {
            CreateShopList();
        }
        else if( result == 0 )
        {
        }
    }

    /// <summary>
    /// Shares m_DialogResult with the dismantle result dialog and does not assign a button function
    /// here.
    /// </summary>
    private void OpenDialogQuickRepairResult()
    {
        if( m_DialogResult == null )
        {
            var uiCamera = DrariLia.SceneBase.Instance.UICamera();
            m_DialogResult = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogResult", uiCamera != null ? uiCamera.transform.Find( "Panel" ) : null );
        }

        string title = DrariLia.TextData.GetText( "Panzer", 84020 );
        string message = DrariLia.TextData.GetText( "Panzer", 84021 );

        m_DialogResult.SetData( title, message, null );
        m_DialogResult.Open();
    }

    /// <summary>
    /// 分解確認ダイアログ展開.
    /// </summary>
    private void OpenDialogDismantle()
    {
        if( m_DialogDismantle == null )
        {
            var uiCamera = DrariLia.SceneBase.Instance.UICamera();
            m_DialogDismantle = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogDismantle", uiCamera != null ? uiCamera.transform.Find( "Panel" ) : null );
        }

        string title = DrariLia.TextData.GetText( "Panzer", 81101 );
        string message = DrariLia.TextData.GetText( "Panzer", 81102 );

        m_DialogDismantle.SetData( title, message, null );
        // The dismantle dialog uses its own yes/no button texts instead of the default labels.
        m_DialogDismantle.SetButtonText( DrariLia.TextData.GetText( "System", 10109 ), DrariLia.TextData.GetText( "System", 10108 ) );
        m_DialogDismantle.ButtonFunction = OnClickDialogButtonDismantle;
        m_DialogDismantle.Open();
    }

    private void OnClickDialogButtonDismantle( int result )
    {
        // On yes, all parts are removed from the shown tank. Both answers only write a debug log
        // besides that.
        if( result == 1 )
        {
            CMNDebug.Log( "YES" );

            RequestRemovePartsAll( m_PanzerData.tank_id );
        }
        else if( result == 0 )
        {
            CMNDebug.Log( "NO" );
        }
    }

    private void OpenDialogDismantleResult()
    {
        if( m_DialogResult == null )
        {
            var uiCamera = DrariLia.SceneBase.Instance.UICamera();
            m_DialogResult = AppDialog.CreateDialog( AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogResult", uiCamera != null ? uiCamera.transform.Find( "Panel" ) : null );
        }

        string title = DrariLia.TextData.GetText( "Panzer", 84018 );
        string message = DrariLia.TextData.GetText( "Panzer", 84019 );

        m_DialogResult.SetData( title, message, null );
        // The result dialog's button decides where the window goes after dismantling.
        m_DialogResult.ButtonFunction = OnClickDialogButtonDismantleResult;
        m_DialogResult.Open();
    }

    /// <summary>
    /// The button result is not checked. In gacha mode the scene returns to menu 0 and this window
    /// closes. In remodel mode the same tank is redrawn. In the other modes nothing happens.
    /// </summary>
    private void OnClickDialogButtonDismantleResult( int result )
    {
        if( m_DispMode == EDispMode.eGacha )
        {
            var scene = (GachaScene)DrariLia.SceneBase.Instance;

            scene.OpenMenuAnimWait( 0, null, false, true );
            Close( false );
        }
        else if( m_DispMode == EDispMode.eRemodel )
        {
            SetData( m_PanzerData, EDispMode.eRemodel );
        }
    }

    /// <summary>
    /// Input is locked before the request and unlocked at the start of ResponseEquipParts.
    /// </summary>
    private void RequestEquipParts( int tank_id, int[] partsIDArray )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.LockInput();

        var reqdata = new RequestData_FormationEquipParts();

        reqdata.tank_id = tank_id;
        reqdata.partsIDArray = partsIDArray;

        HttpRequestManager.Request( HttpRequestDefine.FORMATION_EQUIP_PARTS, reqdata, ResponseEquipParts );
    }

    /// <summary>
    /// Input is unlocked before success is checked, so a failed request still frees the screen.
    /// </summary>
    private void ResponseEquipParts( HttpMsgPackRequest response )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.UnLockInput();

        if( response.isSuccess )
        {
            ResponseData_FormationEquipParts resdata = response.GetResponseData<ResponseData_FormationEquipParts>();
            if( resdata != null )
            {
                if( resdata.isSuccess == true )
                {
                    LantaTec.PanzerData panzerData = null;
                    LantaTec.PanzerData panzerData2 = null;

                    // The tank is looked up by the tank_id in the response. If it is not in the
                    // dictionary, no local data changes and the window is not redrawn.
                    if( m_ServerData.m_DictPanzer.ContainsKey( resdata.tank_id ) )
                    {
                        panzerData = m_ServerData.m_DictPanzer[resdata.tank_id];
                    }
                    if( panzerData != null )
                    {
                        // For each part, the code notes the other tank currently wearing it, moves
                        // the part onto this tank, and then moves whatever this tank had in that
                        // slot onto the other tank. For example, if tank A has W1 and tank B has
                        // W2, equipping W2 on A unequips W1 and puts it on B.
                        foreach( int partsID in resdata.partsIDArray )
                        {
                            LantaTec.PanzerPartsData partsData = null;
                            // The other tank is cleared for each part so a swap target never
                            // carries over to the next part ID.
                            panzerData2 = null;

                            if( m_ServerData.m_DictParts.ContainsKey( partsID ) )
                            {
                                partsData = m_ServerData.m_DictParts[partsID];
                            }
                            if( partsData != null )
                            {
                                if( partsData.IsEquip )
                                {
                                    if( m_ServerData.m_DictPanzer.ContainsKey( partsData.equip_tank_id ) )
                                    {
                                        panzerData2 = m_ServerData.m_DictPanzer[partsData.equip_tank_id];
                                    }
                                }

                                partsData.Equip( resdata.tank_id );
                                var unEquipParts = panzerData.EquipParts( partsData );
                                if( unEquipParts != null )
                                {
                                    //前回装備パーツの処理
                                    unEquipParts.UnEquip();
                                    if( panzerData2 != null )
                                    {
                                        //今回装備パーツ（上記で一旦取り外しをしているのでここで付け替える）
                                        unEquipParts.Equip( panzerData2.tank_id );
                                        panzerData2.EquipParts( unEquipParts );
                                    }
                                }
                            }
                        }

                        // The window is redrawn with the dictionary's copy of the tank, then the
                        // parts are set again from that copy.
                        SetData( panzerData, m_DispMode );
                        SetPartsData( panzerData.parts_weapon, panzerData.parts_armor, panzerData.parts_drive );
                    }
                }
            }
        }
        else
        {
            // 通信エラー.
        }
    }

    /// <summary>
    /// Uses an AppScene cast so stripping parts also works from the gacha scene, where the window
    /// is not in a FormationScene.
    /// </summary>
    private void RequestRemovePartsAll( int tank_id )
    {
        var scene = (AppScene)DrariLia.SceneBase.Instance;
        scene.LockInput();

        var reqdata = new RequestData_FormationRemovePartsAll();

        reqdata.tank_id = tank_id;

        HttpRequestManager.Request( HttpRequestDefine.FORMATION_REMOVE_PARTS_ALL, reqdata, ResponseRemovePartsAll );
    }

    /// <summary>
    /// On success the local parts are detached only in remodel mode. The result dialog opens in
    /// every mode.
    /// </summary>
    private void ResponseRemovePartsAll( HttpMsgPackRequest response )
    {
        var scene = (AppScene)DrariLia.SceneBase.Instance;
        scene.UnLockInput();

        if( response.isSuccess )
        {
            ResponseData_FormationRemovePartsAll resdata = response.GetResponseData<ResponseData_FormationRemovePartsAll>();
            if( resdata != null )
            {
                if( resdata.isSuccess == true )
                {
                    // 改造時に手動で分解した場合のみローカルデータにbindで付け替える
                    if( m_DispMode == EDispMode.eRemodel )
                    {
                        // Each non-null slot is released on both sides: the part is unequipped,
                        // and then the tank's slot for that category is cleared.
                        if( m_PanzerData.parts_weapon != null )
                        {
                            m_PanzerData.parts_weapon.UnEquip();
                            m_PanzerData.UnEquipParts( LantaTec.ItemCategory.ePartsWeapon );
                        }
                        if( m_PanzerData.parts_armor != null )
                        {
                            m_PanzerData.parts_armor.UnEquip();
                            m_PanzerData.UnEquipParts( LantaTec.ItemCategory.ePartsArmor );
                        }
                        if( m_PanzerData.parts_drive != null )
                        {
                            m_PanzerData.parts_drive.UnEquip();
                            m_PanzerData.UnEquipParts( LantaTec.ItemCategory.ePartsDrive );
                        }
                    }
                    OpenDialogDismantleResult();
                }
            }
        }
        else
        {
            // 通信エラー.
        }
    }

    /// <summary>
    /// Sends the chosen garage slot and tank, with input locked until the response arrives.
    /// </summary>
    private void RequestRepairStart( int slot_no, int tank_id )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.LockInput();

        var reqdata = new RequestData_FormationRepairStart();

        reqdata.slot_no = slot_no;
        reqdata.tank_id = tank_id;

        HttpRequestManager.Request( HttpRequestDefine.FORMATION_REPAIR_START, reqdata, ResponseRepairStart );
    }

    /// <summary>
    /// On success, the matching garage slot takes the tank, its completion date is cleared, it
    /// takes the returned seconds, and it is reinitialised.
    /// </summary>
    private void ResponseRepairStart( HttpMsgPackRequest response )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.UnLockInput();

        if( response.isSuccess )
        {
            ResponseData_FormationRepairStart resdata = response.GetResponseData<ResponseData_FormationRepairStart>();
            if( resdata != null )
            {
                if( resdata.isSuccess == true )
                {
                    foreach( var data in m_ServerData.m_GarageArray )
                    {
                        if( data != null )
                        {
                            if( data.slot_no == resdata.slot_no )
                            {
                                data.tank_id = resdata.tank_id;
                                data.complete_date = string.Empty;
                                data.complete_sec = resdata.complete_sec;
                                data.Init();
                                break;
                            }
                        }
                    }

                    // Falls back to the shown tank when the dictionary does not hold the returned
                    // ID. Init runs before repair_time and in_warehouse are set, so the order
                    // matters.
                    LantaTec.PanzerData panzerData = m_PanzerData;
                    if( m_ServerData.m_DictPanzer.ContainsKey( resdata.tank_id ) )
                    {
                        panzerData = m_ServerData.m_DictPanzer[resdata.tank_id];
                    }
                    if( panzerData != null )
                    {
                        panzerData.Init();
                        panzerData.repair_time = resdata.complete_sec;
                        panzerData.in_warehouse = true;
                    }

                    // The updated tank is stored in the control parameters for the repair menu
                    // opened below.
                    m_CtrlParam.m_PanzerData = panzerData;

                    // 損傷している戦車があるかどうか
                    bool damaged = false;
                    // The scan stops at the first tank that is outside the warehouse with current
                    // HP below max. With no tanks, damaged stays false.
                    foreach( var p in m_ServerData.m_DictPanzer.Values )
                    {
                        // 未格納 and 損傷中
                        damaged = !p.in_warehouse && (p.hp_current < p.hp_max);
                        if( damaged )
                        {
                            break;
                        }
                    }

                    var footerController = FrontMenu.GetFooterBadgeController();
                    // The footer's formation badge shows whether any damaged tank was found. The
                    // scene then moves to menu 17.
                    footerController.SetFormationDamage( damaged );  // 戦車が破損しているかどうか
                    scene.OpenMenuAnimWait( 17, m_CtrlParam, true, true );
                }
            }
        }
        else
        {
            // 通信エラー.
        }
    }

    /// <summary>
    /// Requests an immediate repair by tank ID, with input locked until the response.
    /// </summary>
    private void RequestQuickRepair( int tank_id )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.LockInput();

        var reqdata = new RequestData_FormationRepairQuick();

        reqdata.tank_id = tank_id;

        HttpRequestManager.Request( HttpRequestDefine.FORMATION_REPAIR_QUICK, reqdata, ResponseQucikRepair );
    }

    /// <summary>
    /// On success, the tank's HP is restored to max, it is taken out of the warehouse, and its
    /// repair time is cleared. Then one soul is consumed through the user controller.
    /// </summary>
    private void ResponseQucikRepair( HttpMsgPackRequest response )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.UnLockInput();

        if( response.isSuccess )
        {
            ResponseData_FormationRepairQuick resdata = response.GetResponseData<ResponseData_FormationRepairQuick>();
            if( resdata != null )
            {
                if( resdata.isSuccess == true )
                {
                    LantaTec.PanzerData panzerData = null;
                    if( m_ServerData.m_DictPanzer.ContainsKey( resdata.tank_id ) )
                    {
                        panzerData = m_ServerData.m_DictPanzer[resdata.tank_id];
                    }
                    if( panzerData != null )
                    {
                        panzerData.hp_current = panzerData.hp_max;
                        panzerData.in_warehouse = false;
                        panzerData.repair_time = 0;
                    }
                    var userController = FrontMenu.GetUserParamController();
                    if( userController != null )
                    {
                        userController.UsePanzerSoul( 1, true );
                    }
                    // If the tank was not found, null is passed, so SetData only reapplies the
                    // mode before showing the result dialog.
                    SetData( panzerData, m_DispMode );       // 上のレスポンス受け取り箇所だと、UIの表示が遅いので、受け取った先で更新

                    OpenDialogQuickRepairResult();
                }
            }
        }
        else
        {
            // 通信エラー.
        }
    }

    /// <summary>
    /// Asks the server to finish the repair in the given slot. use_item says whether an item is
    /// spent.
    /// </summary>
    private void RequestRepairComplete( int slot_no, bool use_item )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.LockInput();

        var reqdata = new RequestData_FormationRepairComplete();

        reqdata.slot_no = slot_no;
        reqdata.use_item = use_item;

        HttpRequestManager.Request( HttpRequestDefine.FORMATION_REPAIR_COMPLETE, reqdata, ResponseRepairComplete );
    }

    /// <summary>
    /// On success, the tank in the matching slot is found, the slot's tank_id is set to 0, and the
    /// tank is restored to full HP outside the warehouse. A soul is consumed only when the response
    /// says an item was used.
    /// </summary>
    private void ResponseRepairComplete( HttpMsgPackRequest response )
    {
        var scene = (FormationScene)DrariLia.SceneBase.Instance;

        scene.UnLockInput();

        if( response.isSuccess )
        {
            ResponseData_FormationRepairComplete resdata = response.GetResponseData<ResponseData_FormationRepairComplete>();
            if( resdata != null )
            {
                if( resdata.isSuccess == true )
                {
                    LantaTec.PanzerData panzerData = null;
                    foreach( var data in m_ServerData.m_GarageArray )
                    {
                        if( data != null )
                        {
                            if( data.slot_no == resdata.slot_no )
                            {
                                if( m_ServerData.m_DictPanzer.ContainsKey( data.tank_id ) )
                                {
                                    panzerData = m_ServerData.m_DictPanzer[data.tank_id];
                                }
                                data.tank_id = 0;
                                break;
                            }
                        }
                    }
                    if( panzerData != null )
                    {
                        panzerData.hp_current = panzerData.hp_max;
                        panzerData.in_warehouse = false;
                        panzerData.repair_time = 0;
                    }
                    if( resdata.use_item == true )
                    {
                        var userController = FrontMenu.GetUserParamController();
                        if( userController != null )
                        {
                            userController.UsePanzerSoul( 1, true );
                        }
                    }
                    SetData( panzerData, m_DispMode );       // 上のレスポンス受け取り箇所だと、UIの表示が遅いので、受け取った先で更新

                    OpenDialogQuickRepairResult();
                }
            }
        }
        else
        {
            // 通信エラー.
        }
    }
}
