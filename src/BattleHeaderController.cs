/*
 * Shows battle state on serialized labels: user and enemy names, the turn number, reserve tank
 * counts and their maxima, and drop item tallies by rarity. The setters either check their label
 * for null or go through UILabelExtension.SafeText, so an unassigned label does not stop the other
 * fields from updating. The current reserve counts are cached in fields that Awake seeds from the
 * labels' starting text. The maxima and the drop tallies are stored only as label text and are
 * read back with int.Parse, so those labels must hold integer text.
 */
using UnityEngine;

/// <summary>
/// バトルヘッダー用UIコントローラ
/// </summary>
public class BattleHeaderController : WindowBase, IWindowController
{
	#region パブリック設定項目

	#region ユーザー情報

	[SerializeField]
	[DisplayName( "ユーザ名ラベル" )]
	private UILabel m_LabelUserName;
	/// <summary>
	/// Write-only: there is no getter, so the label text is the only copy of the name.
	/// </summary>
	public string userName
	{set
    	 { if( null != m_LabelUserName ){ m_LabelUserName.text = value; } }}

	[SerializeField]
	[DisplayName( "敵軍名ラベル" )]
	private UILabel m_LabelEnemyName;
	public string enemyName
	{set
    	 { if( null != m_LabelEnemyName ){ m_LabelEnemyName.text = value; } }}
	#endregion

	#region 経過ターン

	[DisplayName( "経過ターンラベル1" )]
	[SerializeField]
	private UILabel m_LabelPassedTurn;

	[DisplayName( "経過ターンラベル2" )]
	[SerializeField]
	private UILabel m_LabelPassedTurn2;

	/// <summary>
	/// Writes the same number to both turn labels and plays the turn-change animation on every
	/// assignment, even when the value is unchanged, so setting 3 twice plays it twice.
	/// </summary>
	public int currentTurn
	{ set {
            UILabelExtension.SafeText( m_LabelPassedTurn, value.ToString() );
			UILabelExtension.SafeText( m_LabelPassedTurn2, value.ToString() );
			if( null != m_AnimationTurnChange ){
				m_AnimationTurnChange.Play();
			}
      }}

	#endregion

	#region 控えアイコン表示

	[SerializeField]
	[DisplayName( "自軍戦車数ラベル" )]
	private UILabel m_LabelLeftPanzerNum;
	/// <summary>
	/// Cached count that mirrors the label text and is seeded from it in Awake, so the setter can
	/// skip redundant label writes.
	/// </summary>
	private int m_LeftPanzerNum;

	/// <summary>左キャラクタ控えキャラ数</summary>
	public int leftPanzerNum
	{
		get { return m_LeftPanzerNum; }
		set
		{
			// The label is rewritten only on change, so setting 4 while the cache already holds 4
			// leaves the label alone.
			if( m_LeftPanzerNum != value )
			{
				m_LeftPanzerNum = value;
				if( null != m_LabelLeftPanzerNum ){ m_LabelLeftPanzerNum.text = value.ToString(); }
			}
		}
	}

	[DisplayName( "自軍戦車最大数ラベル" )]
	[SerializeField]
	private UILabel m_LabelLeftPanzerMaxNum;

	/// <summary>左キャラクタ控えキャラ最大数</summary>
	public int leftPanzerMaxNum
	{
		// With no label the getter returns 0. Otherwise the label text is parsed, and int.Parse
		// throws a FormatException if the text is not an integer.
		get { return ( null != m_LabelLeftPanzerMaxNum ) ? int.Parse( m_LabelLeftPanzerMaxNum.text ) : 0; }
		set
		{
			if( null != m_LabelLeftPanzerMaxNum ){ m_LabelLeftPanzerMaxNum.text = value.ToString(); }
		}
	}

	[SerializeField]
	[DisplayName( "敵軍戦車数ラベル" )]
	private UILabel m_LabelRightPanzerNum;
	private int m_RightPanzerNum;

	/// <summary>右キャラクタ控えキャラ数</summary>
	public int rightPanzerNum
	{
		get { return m_RightPanzerNum; }
		set
		{
			// Same change-only rule as the left count: the cache and the label move together.
			if( m_RightPanzerNum != value )
			{
				m_RightPanzerNum = value;
				if( null != m_LabelRightPanzerNum ){ m_LabelRightPanzerNum.text = value.ToString(); }
			}
		}
	}

	[SerializeField]
	[DisplayName( "敵軍戦車最大数ラベル" )]
	private UILabel m_LabelRightPanzerMaxNum;

	/// <summary>右キャラクタ控えキャラ最大数</summary>
	public int rightPanzerMaxNum
	{
		// Parsed back from the label like the left maximum, and returns 0 when the label is
		// unassigned.
		get { return ( null != m_LabelRightPanzerMaxNum ) ? int.Parse( m_LabelRightPanzerMaxNum.text ) : 0; }
		set
		{
			if( null != m_LabelRightPanzerMaxNum ){ m_LabelRightPanzerMaxNum.text = value.ToString(); }
		}
	}
	#endregion

	#region ドロップアイテム

	[SerializeField]
	[DisplayName( "ドロップアイテム関連ルートオブジェクト" )]
	private GameObject m_ObjDropItems;

	public bool dropItemVisibled
	{
		// Reports the root's own activeSelf, so it can be true while a parent is inactive, and it
		// is false when no root is assigned.
		get { return ( null != m_ObjDropItems ) ? m_ObjDropItems.activeSelf : false; }
		set { GameObjectExtension.SafeActive( m_ObjDropItems, value ); }
	}

	[SerializeField]
	[DisplayName( "ドロップアイテムラベルA" )]
	private UILabel m_LabelItemNumA;

	[SerializeField]
	[DisplayName( "ドロップアイテムラベルB" )]
	private UILabel m_LabelItemNumB;

	[SerializeField]
	[DisplayName( "ドロップアイテムラベルC" )]
	private UILabel m_LabelItemNumC;
	#endregion

    #region ターン切り替えアニメーション

    /// <summary>
    /// Played by the currentTurn setter whenever it is assigned; it may be left unassigned.
    /// </summary>
    [SerializeField]
	[DisplayName( "ターン切り替えアニメーション" )]
	private Animation m_AnimationTurnChange;
	#endregion

	#endregion


	/// <summary>
	/// 初期化
	/// </summary>
	public override void Awake()
	{
		// Runs the WindowBase initialisation before the labels are read.
		base.Awake();

		// Seeds the caches from the label text set up in the scene, so these labels must start
		// with integer text or int.Parse throws.
		if( null != m_LabelLeftPanzerNum ){ m_LeftPanzerNum = int.Parse( m_LabelLeftPanzerNum.text ); }
		if( null != m_LabelRightPanzerNum ){ m_RightPanzerNum = int.Parse( m_LabelRightPanzerNum.text ); }

		// Resets every tally to "0" so that AddDropItemNum's int.Parse and increment start from a
		// known value.
		UILabelExtension.SafeText( m_LabelItemNumA, "0" );
		UILabelExtension.SafeText( m_LabelItemNumB, "0" );
		UILabelExtension.SafeText( m_LabelItemNumC, "0" );
	}

	#region メニュー操作[WindowBase]

	/// <summary>
	/// ウィンドウ表示
	/// 
	/// ・ウィンドウの開閉時に生じるアニメーションを処理する場合は、
	///   Open()メソッドをオーバーライドして実装するとよい。
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>
	/// ウィンドウ非表示
	/// 
	/// ・ウィンドウの開閉時に生じるアニメーションを処理する場合は、
	///   Close()メソッドをオーバーライドして実装するとよい。
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}
	#endregion

	/// <summary>
	/// ドロップアイテムの取得数加算
	/// </summary>
	public void AddDropItemNum( BattleDropItemData drop )
	{
		// 実行データがなければ何もしない(ダミー側で使わない)
		if( drop == null ) { return; }

		// 1アイテムごとの増加数は固定なのでチェックなしで加算
		switch( drop.rarity )
		{
		// A rarity 3 drop adds one to label A, so "4" becomes "5".
		case 3:	// レア
			if( null != m_LabelItemNumA ){ m_LabelItemNumA.text = ( int.Parse( m_LabelItemNumA.text ) + 1 ).ToString(); }
			break;

		case 2:	// ノーマル
			if( null != m_LabelItemNumB ){ m_LabelItemNumB.text = ( int.Parse( m_LabelItemNumB.text ) + 1 ).ToString(); }
			break;

		case 1:	// コモン
		// Rarity 1 and any other value not listed, such as 0 or 4, are counted on label C.
		default:
			if( null != m_LabelItemNumC ){ m_LabelItemNumC.text = ( int.Parse( m_LabelItemNumC.text ) + 1 ).ToString(); }
			break;
		}
	}
}
