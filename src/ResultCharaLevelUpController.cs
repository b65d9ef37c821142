/*
 * Shows each team member's level change on the result screen by giving every linked character item
 * the before and after entries at the same index. Items arrive one at a time through the
 * link-prefab callback before SetData fills them. Closing resets them, and the next button passes
 * control to the result scene.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// 生徒レベルアップ
/// </summary>
public class ResultCharaLevelUpController : WindowBase, IWindowController
{
	/// <summary>
	/// チーム名ラベル
	/// </summary>
	[SerializeField, DisplayName("チーム名ラベル")]
	private UILabel m_TeamNameLabel;
	
	/// <summary>
	/// 連携用Controller
	/// </summary>
	ResultScene m_Result = null;
	/// <summary>
	/// 初期化フラグ
	/// </summary>
	bool m_Initialized = false;

	void Init()
	{
		if(m_Initialized == false)
		{
			m_Result = DrariLia.SceneBase.Instance as ResultScene;
		}

		m_Initialized = true;
	}
	
	List<ResultCharaInfo> m_CharaList = new List<ResultCharaInfo>();

	/// <summary>
	/// データをセットする
	/// </summary>
	public void SetData(LantaTec.TeamData _beforeTeam, LantaTec.TeamData _afterTeam)
	{
		Init();
		AppUtil.DispTeamName(m_TeamNameLabel, _afterTeam.team_no);

		// Items and team arrays are paired by index, so both charaArray arrays need at least as
		// many entries as there are linked items.
		for (int i = 0; i < m_CharaList.Count; i++)
		{
			m_CharaList[i].SetData(_beforeTeam.charaArray[i], _afterTeam.charaArray[i], _afterTeam.panzer.data.crew);
		}
	}

	public void Enable()
	{
		base.gameObject.SetActive(true);
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void OnClickCloseButton()
	{
		for (int i = 0; i < m_CharaList.Count; i++)
		{
			m_CharaList[i].Reset();
		}
		Close(false);
	}
	public void LinkPrefabCharaListItem(LinkPrefab.SendParam _param)
	{
		var obj = _param.gmo.GetComponent<ResultCharaInfo>();
		if(obj == null)
		{
			return;
		}
		m_CharaList.Add(obj);
	}

    /// <summary>
    /// 次へ
    /// </summary>
    public void OnPressNextButton()
    {
        m_Result.OpenNextMenu();
    }
}
