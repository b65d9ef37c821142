/*
 * Shows one character's result panel: portrait, name, seat name, experience gauge, and either a
 * before/after level pair or a single level. SetData takes the character's data before and after
 * the result plus the crew seat list. It keeps the after-data so that Reset can later put back the
 * portrait cached in Awake and unload the full-body texture path built for that character.
 */
using DrariLia;
using System;
using UnityEngine;

public class ResultCharaInfo : CMNBehaviour
{
	[DisplayName( "キャラテクスチャ" )]
	[SerializeField, BeginGroup( "設定" )]
	private UITexture m_CharaTex;		//!< 立ち絵

	[DisplayName( "生徒名ラベル" )]
	[SerializeField]
	private UILabel m_NameLael;         //!< 名前ラベル

	[DisplayName( "座席名ラベル" )]
	[SerializeField]
	private UILabel m_SeatLael;         //!< ポジションラベル

	[DisplayName( "経験値ゲージ" )]
	[SerializeField]
	private ExpGauge m_ExpGauge;        //!< 経験値ゲージ

	[DisplayName( "ステータス背景" )]
	[SerializeField, EndGroup]
	private GameObject m_StatusBGObj;   //!< 差分表示用背景

	[DisplayName( "オブジェクト" )]
	[SerializeField, BeginGroup( "レベルアップ" )]
	private GameObject m_LevelUpObj;

	[DisplayName( "前のレベルラベル" )]
	[SerializeField]
	private UILabel m_PreLevelLabel;	//!< レベルアップ前のレベル

	[DisplayName( "今のレベルラベル" )]
	[SerializeField]
	private UILabel m_NowLevelLabel;	//!< レベルアップ後のレベル

	[DisplayName( "レベルアップアイコン" )]
	[SerializeField, EndGroup]
	private GameObject m_LevelUpIcon;	//!< UPアイコン

	[DisplayName( "レベルアップ時オブジェクト" )]
	[SerializeField, BeginGroup( "変化なし" )]
	private GameObject m_DefaultObj;

	[DisplayName( "今のレベルラベル" )]
	[SerializeField, EndGroup]
	private UILabel m_DefaultLevelLabel;//!< 現在のレベル

	/// <summary>
	/// Cached once in Awake before any character texture replaces it, so SetData and Reset can
	/// return to the original portrait.
	/// </summary>
	private Texture m_DefaultTexture;   //!< デフォルトのテクスチャは、re:ビルド経由で作成される可能性が高いので、キャッシュしておく
	/// <summary>
	/// Set by SetData and read by Reset to rebuild the texture path to unload.
	/// </summary>
	private LantaTec.TeamCharaData m_CharaData; // 設定されたキャラクターデータ

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// 最初に読んでおく
		if( null != m_CharaTex && null == m_DefaultTexture )
		{
			m_DefaultTexture = m_CharaTex.mainTexture;
		}
	}

	public void Reset()
	{
		m_CharaTex.mainTexture = m_DefaultTexture;

		// もしキャッシュを設定していたら、Unload する
		if( null != m_CharaData && null != m_CharaData.data )
		{
			// The path uses the same resource, eFull type and resource_type that SetData passes to
			// ChangeCharaTexture, so the unload targets that character's full-body texture.
			string pathName = AppUtil.GetPathCharaTexture( m_CharaData.data.resource, LantaTec.ECharaTextureType.eFull, m_CharaData.data.resource_type );
			CMNResources.UnloadPath( pathName, true );
		}
	}

	public void SetData( LantaTec.TeamCharaData _beforeChara, LantaTec.TeamCharaData _afterChara, LantaTec.SeatData[] _crew )
	{
		m_CharaData = _afterChara;	// 最後に表示したキャラクターのデータを保持しておく


		// A character is shown only when the after-data exists and its character_id is positive; a
		// missing entry or an id of 0 hides every part of the panel and returns early.
		bool useChara = _afterChara.data != null && _afterChara.data.character_id > 0;

		// Every part is first toggled by useChara; the level branch below then hides whichever of
		// the level-up or default group does not apply.
		m_CharaTex.gameObject.SetActive( useChara );
		m_NameLael.gameObject.SetActive( useChara );
		m_SeatLael.gameObject.SetActive( useChara );

		m_LevelUpObj.SetActive( useChara );
		m_DefaultObj.SetActive( useChara );
		m_LevelUpIcon.SetActive( useChara );

		m_ExpGauge.gameObject.SetActive( useChara );

		if( m_StatusBGObj != null )
		{
			m_StatusBGObj.SetActive( useChara );
		}

		if( !useChara )
			return;

		// Start from the cached default before applying the new character's full-body texture.
		m_CharaTex.mainTexture = m_DefaultTexture;
		AppUtil.ChangeCharaTexture( m_CharaTex, _afterChara.data, LantaTec.ECharaTextureType.eFull );

		m_NameLael.text = _afterChara.data.name;

		// Looks up the crew seat whose position_no equals the character's seat_type; with no match
		// an empty position name is passed.
		var seat = Array.Find( _crew, x => x.position_no == _afterChara.seat_type );
		AppUtil.SetPanzerPositionName( m_SeatLael, (LantaTec.ESeatType)_afterChara.seat_type, seat != null ? seat.position_name : string.Empty );

		// Example: before exp 120 and after exp 180 give addExp 60, so the gauge starts at 120 and
		// adds 60 within the after level's exp_from to exp_to range.
		int currentExp = _beforeChara.data.exp;
		int addExp = _afterChara.data.exp - _beforeChara.data.exp;
		int fromExp = _afterChara.data.exp_from;
		int toExp = _afterChara.data.exp_to;

		bool levelUp = _beforeChara.data.level < _afterChara.data.level;

		// The level-up flag passed to the gauge is false when the new level equals level_max, even
		// if a level was gained.
		m_ExpGauge.SetData( currentExp, addExp, fromExp, toExp, levelUp && _afterChara.data.level != _afterChara.data.level_max, string.Empty );

		// レベルが上がっていたらlevelを表示 アイコンを表示
		if( levelUp )
		{
			m_PreLevelLabel.SafeText( _beforeChara.data.Level.ToString() );
			m_NowLevelLabel.SafeText( _afterChara.data.Level.ToString() );

			m_DefaultObj.SetActive( false );
			m_LevelUpIcon.SetActive( true );
		}
		else
		{
			// レベルが上がっていなかったら単体でlevelを表示 アイコンを消す
			m_DefaultLevelLabel.SafeText( _afterChara.data.Level.ToString() );

			m_LevelUpObj.SetActive( false );
			m_LevelUpIcon.SetActive( false );
		}
	}
}
