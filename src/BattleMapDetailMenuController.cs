/*
 * Fills a terrain detail window for one map hex: its name plus rows for five parameter modifiers.
 * CreateMapDetailInfo registers the rows as their prefabs are created, and this must happen before
 * SetData. SetData assumes at least five rows, in the order attack, defense, speed, mobility and
 * aim. Non-zero modifiers are packed into the top rows. An impassable hex shows a single message
 * in the first row, and when no row ends up visible, the first row shows a no-modifier text.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// マップ詳細用コントローラ
/// </summary>
public class BattleMapDetailMenuController : WindowBase, IWindowController
{
    [SerializeField]
    [DisplayName("属性名のラベル")]
    private UILabel m_NameLabel;

    #region メニュー操作[WindowBase]

    /// <summary>
    /// ウィンドウ表示
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// ウィンドウ非表示
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

	#endregion

	/// <summary>
	/// マップ地形データ設定
	/// </summary>
	public void SetData( MEMap.MEMapHex _hex )
	{
		if( _hex == null ) { return; }

		m_NameLabel.text = _hex.name;

		// The array is sized from the row count but slots 0..4 are always written, so fewer than
		// five registered rows throws IndexOutOfRangeException.
		m_ParamList = new int[ m_ParamInfoList.Count ];
		m_ParamList[ 0 ] = _hex.prm_diff_attack;	// 攻撃力
		m_ParamList[ 1 ] = _hex.prm_diff_defense;	// 防御力
		m_ParamList[ 2 ] = _hex.prm_diff_speed;	// 速度
		m_ParamList[ 3 ] = _hex.prm_diff_mobile;	// 機動力
		m_ParamList[ 4 ] = _hex.prm_diff_aim;	// 命中力
		
		int skipCount = 0;
		for( int i = 0; i < m_ParamList.Length; ++i )
		{
			// Each row is hidden when the loop reaches it. Packed writes go only to rows at or
			// above the current index, so rows already filled are never hidden again.
			m_ParamInfoList[ i ].Hide();

			int value = m_ParamList[ i ];
			if( false == _hex.no_entry )
			{
				// 補正値が０なら補正なし
				if( value == 0 )
				{
					++skipCount;
				}
				else
				{
					// Zero modifiers are skipped and later ones move up. With attack 0, defense
					// +10 and speed -5, defense fills row 0 and speed fills row 1. The ParamType
					// still comes from the original index i.
					m_ParamInfoList[ i - skipCount ].SetData( value, ( BattleMapDetailInfo.ParamType )i );
				}
			}
			else
			{// 侵入不可
                // For an impassable hex the modifier values are ignored, and only row 0 gets the
                // message.
                if (0 == i)
                {
                    // 攻撃補正欄に侵入不可フラグを渡して表示
                    m_ParamInfoList[ i ].SetData( TextData.GetText("Battle", 50302) );
                }
			}
		}

		// Every registered row is checked for visibility, including any beyond the first five.
		bool all_zero_fixed = true;
		foreach( var info in m_ParamInfoList )
		{
			if( info.IsVisible )
			{
				all_zero_fixed = false;
				break;
			}
		}

		// 全ての補正値が０なら特に補正なししか表示しない
        if (all_zero_fixed)
        {
            m_ParamInfoList[0].SetData(TextData.GetText("Battle", 50303));
        }
	}

	/// <summary>
	/// Closes the window through WindowBase.Close with false.
	/// </summary>
	public void OnClickCloseButton()
	{
        Close( false );
	}


	/// <summary>
	/// マップ詳細情報作成
	/// 
	/// 編成画面と違いインスタンス化する数が少ないので、各コントローラ側で制御する
	/// 
	/// パフォーマンスを意識する場合、一覧データ作成用と詳細用に分けてコンポーネントを作り、
	/// そちらを使って生成数を制御した方が良いかもしれない
	/// </summary>
	public void CreateMapDetailInfo( LinkPrefab.SendParam _param )
	{
		// Rows are appended in creation order, and that order fixes which parameter each row
		// shows.
		m_ParamInfoList.Add( _param.gmo.GetComponent<BattleMapDetailInfo>() );
	}

	#region 内部クラス・列挙

	/// <summary>表示するラベルリスト（５種類のパラメータ分）</summary>
	private List<BattleMapDetailInfo> m_ParamInfoList = new List<BattleMapDetailInfo>();

	/// <summary>表示するパラメータリスト</summary>
	private int[] m_ParamList;

	#endregion
}
