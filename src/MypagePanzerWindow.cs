/*
 * Shows the first entry of a panzer array as a large image with its short model name, and clears
 * both when the array is null or empty. Named clips are played on the required Animation
 * component.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// マイページに置く戦車. 届いた戦車の先頭を画像と名前で出す.
/// </summary>
[RequireComponent(typeof(Animation))]
public class MypagePanzerWindow : CMNBehaviour
{
	[SerializeField, DisplayName("戦車の画像")]
	private UITexture m_TexPanzer = null;
	[SerializeField, DisplayName("戦車名")]
	private UILabel m_LabelName = null;

	private PanzerData_Mypage[] m_PanzerData = null;

	/// <summary>
	/// 表示している戦車 (無ければ null).
	/// </summary>
	private PanzerData_Mypage Panzer
	{
		get { return (m_PanzerData != null && m_PanzerData.Length > 0) ? m_PanzerData[0] : null; }
	}

	/// <summary>
	/// 戦車を設定する. 無ければ画像と名前を消す.
	/// </summary>
	public void SetData(PanzerData_Mypage[] panzerData)
	{
		// The whole array is stored; Panzer reads only element 0.
		m_PanzerData = panzerData;
		PanzerData_Mypage panzer = Panzer;
		if (panzer == null)
		{
			if (m_TexPanzer != null)
			{
				m_TexPanzer.mainTexture = null;
			}
			m_LabelName.SafeText(string.Empty);
			return;
		}
		// Loads the eFullL texture form from the panzer's resource.
		AppUtil.ChangePanzerTexture(m_TexPanzer, panzer.resource, EPanzerTextureType.eFullL);
		m_LabelName.SafeText(panzer.short_name_model);
	}

	/// <summary>
	/// 出入りのアニメーション ("In" / "Out") を再生する.
	/// </summary>
	public void PlayAnim(string animName)
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			anim.Play(animName);
		}
	}
}
