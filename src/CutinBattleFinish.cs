/*
 * Handles a click on the battle result cut-in. If a closeFunction has been assigned it is called;
 * otherwise an OK dialog with a battle message is shown. The dialog is built once and reused on
 * later clicks.
 */
using System;
using DrariLia;
using UnityEngine;
using MasterData;
using LantaTec;

/// <summary>
/// 戦闘結果画面の表示クラス
/// </summary>
public class CutinBattleFinish : CMNBehaviour
{
	//=============================================================
	// プロパティ
	//=============================================================

	public Action	closeFunction	{ private get; set; }

	//=============================================================
	// インスタンス変数
	//=============================================================

	private AppDialog	m_Dialog	= null;

	//=============================================================
	// コールバック用関数
	//=============================================================

	/// <summary>
	/// クリックされたときの処理
	/// </summary>
	private void OnClick()
	{
		if( closeFunction == null )
		{
			// Created on first use under the front camera's Panel child, or with no parent when no
			// front camera exists.
			if( null == m_Dialog )
			{
				var camera = SceneBase.Instance.FrontCamera();
				m_Dialog = AppDialog.CreateDialog(
					AppDialog.EDialogSize.eL,
					AppDialog.EDialogType.eOk,
					"DialogWindowYesNo",
					camera != null ? camera.transform.Find( "Panel" ) : null
				);
			}

			m_Dialog.SetData(string.Empty, TextData.GetText( "Battle", 50100 ), null );
			m_Dialog.SetButtonText( TextData.GetText( "System", 10100 ), null );
			m_Dialog.Open();
		}
		else
		{
			closeFunction();
		}
	}
}
