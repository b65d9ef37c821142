/*
 * Shows the remaining-turn count on the battle-start cut-in when the battle has a turn limit.
 */
using DrariLia;
using UnityEngine;

/// <summary>
/// 戦闘開始カットイン表示クラス
/// </summary>
public class CutinStartOperation : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("制限ターン表示切替オブジェクト")]
	private GameObject	m_TurnObj	= null;

	[SerializeField, DisplayName("ターン数表示ラベル")]
	private UILabel		m_TurnLabel	= null;

	//=============================================================
	// 内部関数
	//=============================================================

	/// <summary>
	/// 開始時処理
	/// </summary>
	void Start()
	{
		// Visibility is decided once, in Start: a limit of 0 hides the turn block and any other
		// value shows it.
		if( BattleData.limitTurn == 0 )
		{
			if( null != m_TurnObj )
			{
				m_TurnObj.SetActive( false );
			}
		}
		else
		{
			if( null != m_TurnObj )
			{
				m_TurnObj.SetActive( true );
			}
		}
	}

	/// <summary>
	/// オブジェクトが有効になった時の処理
	/// </summary>
	private void OnEnable()
	{
		if( 0 < BattleData.limitTurn && null != m_TurnLabel )
		{
			// Runs on every enable so the count stays current; with a limit of 10 it shows 10 at
			// turn 1 and 1 at turn 10.
			int turn = BattleData.limitTurn - BattleData.currentTurn + 1;
			m_TurnLabel.text = turn.ToString();
		}
	}
}
