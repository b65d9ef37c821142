/*
 * Fills the team-skill cut-in. Each character in the given list is shown in the slot with the same
 * index, with its art and team skill name. Slots beyond the list's length are hidden.
 */
using DrariLia;
using MasterData;
using UnityEngine;
using LantaTec;

/// <summary>
/// チームスキルカットイン表示クラス
/// </summary>
public class CutinTeamSkill : CMNBehaviour
{
	//=============================================================
	// 列挙子
	//=============================================================

	private enum TextureType
	{
		/// <summary>
		/// This is the Inspector-side facing for a slot, mapped one-to-one onto ECharaTextureType
		/// in SetData.
		/// </summary>
		Left,
		Right,
	}

	/// <summary>
	/// カットイン1人分の表示データ
	/// </summary>
	[System.Serializable]
	private class CutinChara
	{
		[DisplayName("キャラテクスチャ")]
		public UITexture	charaTexture		= null;

		[DisplayName("キャラテクスチャの向き")]
		public TextureType	charaTextureType		= TextureType.Left;

		[DisplayName("スキル名ラベル")]
		public UILabel		skillNameLabel		= null;

		[DisplayName("表示切替オブジェクト")]
		public GameObject[]	objectList			= new GameObject[]{ };
	}

	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("キャラデータ")]
	private CutinChara[] m_CutinCharaList = new CutinChara[]{ };

	//=============================================================
	// 公開関数
	//=============================================================

	/// <summary>
	/// キャラデータをセット
	/// </summary>
	/// <param name="charaList">キャラデータ一覧</param>
	public void SetData(BattleCrewData[] charaList)
	{
		// The list must not be longer than the configured slots, because slot i is read for each
		// character i without a bounds check.
		int charaCount = charaList.Length;
		for( int i = 0; i < charaCount; i++ )
		{
			// カットイン表示用データ

			var cutinData = m_CutinCharaList[i];
			foreach( var obj in cutinData.objectList )
			{
				obj.SetActive( true );
			}

			// キャラデータ

			var charaData = charaList[i];

			// キャラクター

			var textureType = ( cutinData.charaTextureType == TextureType.Left ? ECharaTextureType.Left : ECharaTextureType.Right );
			AppUtil.ChangeCharaTexture( cutinData.charaTexture, charaData.resource, textureType, charaData.resource_type);

			// スキル名

			if( null != charaData.team_skill )
			{
				// A missing team skill leaves the slot's label with whatever text it had before.
				cutinData.skillNameLabel.SafeText( charaData.team_skill.name );
			}
		}
		// Leftover slots are hidden; with 3 slots and 2 characters, only slot 2 has its objects
		// turned off.
		for( int i = charaCount, max = m_CutinCharaList.Length; i < max; i++ )
		{
			var cutinData = m_CutinCharaList[i];
			foreach( var obj in cutinData.objectList )
			{
				obj.SetActive( false );
			}
		}
	}
}
