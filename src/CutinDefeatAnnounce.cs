/*
 * Fills the cut-in that announces a destroyed tank. SetData puts the owning user's name, formatted
 * into a battle text template, on one label and the tank's model name on another. The Animation
 * property exposes the Inspector-set animation so the caller can play it.
 */
using DrariLia;
using MasterData;
using UnityEngine;

/// <summary>
/// 戦車消滅通知カットイン表示クラス
/// </summary>
public class CutinDefeatAnnounce : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("ユーザ名ラベル")]
	private UILabel	m_LabelUserName		= null;

	[SerializeField, DisplayName("戦車名ラベル")]
	private UILabel	m_LabelPanzerName	= null;

	[SerializeField, DisplayName("アニメーションインスタンス")]
	private UnityEngine.Animation m_Animation	= null;

	//=============================================================
	// プロパティ
	//=============================================================

	//---------------------------------------------------------
	// アニメーションインスタンス
	//---------------------------------------------------------
	public UnityEngine.Animation	Animation
	{
		get { return m_Animation; }
	}

	//=============================================================
	// 公開関数
	//=============================================================

	/// <summary>
	/// ユーザデータをセット
	/// </summary>
	/// <param name="panzer">戦車データ</param>
	public void SetData(Battle.BattlePanzer panzer)
	{
		// The name is resolved in two steps, from the tank's group to a user id and from that id
		// to a user name.
		m_LabelUserName.SafeText( CMNUtil.StrFormat(
										TextData.GetText( "Battle", 50400 ),
										BattleData.GetUserName( BattleData.GetUserId(panzer.group) )
									) );
		m_LabelPanzerName.SafeText( panzer.data.name_model );
	}
}
