/*
 * Fills a tank detail window by showing either the ally or the enemy layout and passing the tank
 * to the info and crew components on the shown layout. The battle-tank overload picks the layout
 * by comparing the tank's group with the current user's group, while the other overload always
 * uses the ally layout. Missing windows or components are skipped.
 */
using UnityEngine;

public class CmnPanzerDetailMenuController : WindowBase, IWindowController
{
	/// <summary>
	/// 味方のウィンドウ
	/// </summary>
	[DisplayName("味方用ウィンドウ")]
	[SerializeField] GameObject m_AllyWindow;

	/// <summary>
	/// 敵のウィンドウ
	/// </summary>
	[DisplayName("敵用ウィンドウ")]
	[SerializeField] GameObject m_EnemyWindow;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 戦車情報をセットしていきます。
	/// </summary>
	/// <param name="data">戦車情報</param>
	public void SetData(Battle.BattlePanzer data)
	{
		GameObject target = null;
		
		//味方か確認
		if (data.group == BattleData.GetGroup(LantaTec.RuntimeData.UserId))
		{
			if (null != m_AllyWindow)
			{
				m_AllyWindow.SetActive(true);
			}

			if (null != m_EnemyWindow)
			{
				m_EnemyWindow.SetActive(false);
			}

			target = m_AllyWindow;
		}
		else
		{
			if (null != m_AllyWindow)
			{
				m_AllyWindow.SetActive(false);
			}

			if (null != m_EnemyWindow)
			{
				m_EnemyWindow.SetActive(true);
			}

			target = m_EnemyWindow;
		}

		if(null != target)
		{
			//戦車情報をセット
			CmnPanzerDetailInfo wrkInfo = target.GetComponent<CmnPanzerDetailInfo>();
			if(null != wrkInfo)
			{
				wrkInfo.SetData(data);
			}

			//搭乗者たちの情報のセット
			CmnPanzerDetailCharaList wrkChara = target.GetComponent<CmnPanzerDetailCharaList>();
			if (null != wrkChara)
			{
				// The crew list receives the tank's inner data, while the info component receives
				// the battle tank itself.
				wrkChara.SetData(data.data);
			}
		}
	}

	/// <summary>
	/// 戦車情報をセットしていきます。
	/// </summary>
	/// <param name="_panzerData">戦車情報</param>
	public void SetData(BattlePanzerData _panzerData)
	{
		GameObject target = null;

		if (null != m_AllyWindow)
		{
			m_AllyWindow.SetActive(true);
		}

		if (null != m_EnemyWindow)
		{
			m_EnemyWindow.SetActive(false);
		}

		target = m_AllyWindow;

		if (null != target)
		{
			//戦車情報をセット
			CmnPanzerDetailInfo wrkInfo = target.GetComponent<CmnPanzerDetailInfo>();
			if (null != wrkInfo)
			{
				wrkInfo.SetData(_panzerData);
			}

			//搭乗者たちの情報のセット
			CmnPanzerDetailCharaList wrkChara = target.GetComponent<CmnPanzerDetailCharaList>();
			if (null != wrkChara)
			{
				wrkChara.SetData(_panzerData);
			}
		}
	}


	
	/// <summary>
	/// 戻るボタン押下時の動作
	/// </summary>
	public void OnClickCloseButton()
	{
		Close();
	}
}
