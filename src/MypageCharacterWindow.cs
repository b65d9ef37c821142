/*
 * Shows the first entry of a character array as a full-size portrait and a name, and clears both
 * when the array is null or empty. Named clips are played on the required Animation component.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// マイページに立つキャラクター. 届いたキャラの先頭を立ち絵と名前で出す.
/// </summary>
[RequireComponent(typeof(Animation))]
public class MypageCharacterWindow : CMNBehaviour
{
	[SerializeField, DisplayName("立ち絵")]
	private UITexture m_TexChara = null;
	[SerializeField, DisplayName("名前")]
	private UILabel m_LabelName = null;

	private CharaData_Mypage[] m_CharacterData = null;

	/// <summary>
	/// 表示しているキャラ (居なければ null).
	/// </summary>
	private CharaData_Mypage Character
	{
		get { return (m_CharacterData != null && m_CharacterData.Length > 0) ? m_CharacterData[0] : null; }
	}

	/// <summary>
	/// キャラを設定する. 居なければ立ち絵と名前を消す.
	/// </summary>
	public void SetData(CharaData_Mypage[] characterData)
	{
		// The whole array is kept; Character reads element 0 of it.
		m_CharacterData = characterData;
		CharaData_Mypage chara = Character;
		if (chara == null)
		{
			if (m_TexChara != null)
			{
				m_TexChara.mainTexture = null;
			}
			m_LabelName.SafeText(string.Empty);
			return;
		}
		// Loads the eFull texture form from the character's resource and resource type.
		AppUtil.ChangeCharaTexture(m_TexChara, chara.resource, ECharaTextureType.eFull, chara.resource_type);
		m_LabelName.SafeText(chara.name);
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
