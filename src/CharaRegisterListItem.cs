/*
 * Fills one album row with a character's full-body picture and name, tints the picture black for
 * characters not yet registered, and toggles the New marker. Picture loading goes through the base
 * class: Awake hands it m_TexChara before base.Awake runs, OnItemShow passes the path to
 * OnItemShowFunc, and OnItemHide passes the same path from GetTexturePath to OnItemHideFunc.
 */
using UnityEngine;
using LantaTec;

/// <summary>
/// 生徒登録 (アルバム) 一覧のアイテム: 立ち絵と名前、登録済みでなければ暗く、新しく登録されたら New を出す.
/// </summary>
public class CharaRegisterListItem : CmnUnloadListItem<CharaRegisterListItem.Data>
{
	/// <summary>
	/// 表示データ.
	/// </summary>
	public struct Data
	{
		public AlbumCharaData data;		// アルバムのキャラ
	}

	[SerializeField, DisplayName("生徒画像")]
	private UITexture m_TexChara = null;
	[SerializeField, DisplayName("名前")]
	private UILabel m_LabelName = null;
	[SerializeField, DisplayName("New")]
	private GameObject m_ObjNew = null;

	protected override void Awake()
	{
		// 基底クラスが画像を読み込むテクスチャ
		m_MainTexture = m_TexChara;
		base.Awake();
	}

	protected override void OnItemShow(int index, Data item)
	{
		AlbumCharaData chara = item.data;
		// A row with no data only clears the name and the New marker; the picture and its tint
		// stay as they were.
		if (chara == null)
		{
			m_LabelName.SafeText(string.Empty);
			m_ObjNew.SafeActive(false);
			return;
		}
		OnItemShowFunc(GetTexturePath(chara));
		m_LabelName.SafeText(chara.name);
		m_ObjNew.SafeActive(chara.IsNewRegistration);
		if (m_TexChara != null)
		{
			m_TexChara.color = chara.registered ? Color.white : Color.black;
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
		if (item.data != null)
		{
			OnItemHideFunc(GetTexturePath(item.data));
		}
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}

	/// <summary>
	/// 立ち絵のパス (表示と非表示で同じ物を使う).
	/// </summary>
	private static string GetTexturePath(AlbumCharaData chara)
	{
		return AppUtil.GetPathCharaTexture(chara.resource, ECharaTextureType.eFull, chara.resource_type);
	}
}
