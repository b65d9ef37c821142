/*
 * Shows one gacha banner: name and term labels, one or two play buttons depending on how many
 * entries data.gacha has, a friend-point block with badge, and a poster slideshow. SetData resets
 * the slideshow and loads the first poster into the front texture. Load callbacks set m_Sequence,
 * which Update steps through: 2 waits m_DispTime and moves to the next poster, 3 starts loading it
 * into the back texture, 1 crossfades over m_FadeTime and swaps front and back. The button
 * handlers send group id, chosen gacha entry and category to the callback given to SetData.
 */
using System;
using UnityEngine;
using LantaTec;
using DrariLia;

public class GachaContent : CMNBehaviour
{
	[DisplayName("ガチャ名称")]
	[SerializeField]
	private UILabel m_LabelName = null;

	[DisplayName("期間")]
	[SerializeField]
	private UILabel m_LabelTerm = null;

	[DisplayName("画像")]
	[SerializeField]
	private UITexture[] m_TexArray = null;

	[DisplayName("フレンドP")]
	[SerializeField]
	private GameObject m_ObjFriend = null;

	[DisplayName("フレンドP")]
	[SerializeField]
	private DisplayObjectGroup m_GroupFriendPoint = null;

	[DisplayName("フレンドPバッジ")]
	[SerializeField]
	private Badge m_BadgeFriend = null;

	[DisplayName("2ボタン")]
	[SerializeField]
	private TwoButton m_TwoButton = null;

	[DisplayName("1ボタン")]
	[SerializeField]
	private PlayButton m_OneButton = null;

	private GachaData m_GachaData = null;
	private Action<int, GachaData.Gacha, EGachaCategory> m_ClickButtonFunction = null;
	private int m_PosterIndex = 0;

	private UITexture m_TexFront = null;
	private UITexture m_TexBack = null;

	[SerializeField]
	[DisplayName("フェード時間")]
	private float m_FadeTime = 5f;

	[DisplayName("表示時間")]
	[SerializeField]
	private float m_DispTime = 3f;

	/// <summary>
	/// Transparent white, the end point of the fade-out and the start point of the fade-in.
	/// </summary>
	private Color m_ColorClear = new Color( 1, 1, 1, 0 );
	/// <summary>
	/// Slideshow state: 0 idle or waiting for a load, 1 crossfade, 2 display wait, 3 load next
	/// poster.
	/// </summary>
	private int m_Sequence = 0;
	private float m_DeltaTime = 0.0f;

	[Serializable]
	private class PlayButton
	{
		[DisplayName("本体")]
		public GameObject m_Obj = null;

		[DisplayName("名称")]
		public UILabel m_LabelName = null;

		[DisplayName("説明")]
		public UILabel m_LabelInfo = null;

		public void Enable()
		{
			m_Obj.SafeActive( true );
		}

		public void Disable()
		{
			m_Obj.SafeActive( false );
		}

		public void SetData( GachaData.Gacha gacha )
		{
			// Labels change only when all three are present; the first button whose button_id
			// matches available_button is used.
			if ( gacha == null || gacha.button == null || gacha.available_button == null ){
				return;
			}

			foreach( var button in gacha.button ){
				if ( button == null ){ continue; }
				if ( button.button_id == gacha.available_button.button_id ){
					m_LabelName.SafeText( button.button_text );
					m_LabelInfo.SafeText( button.special_text );
					break;
				}
			}
		}
	}

	[Serializable]
	private class TwoButton
	{
		[DisplayName("本体")]
		public GameObject m_Obj = null;

		[DisplayName("Lボタン")]
		public PlayButton m_ButtonL = null;

		[DisplayName("Rボタン")]
		public PlayButton m_ButtonR = null;

		public void Enable()
		{
			m_Obj.SafeActive( true );
		}

		public void Disable()
		{
			m_Obj.SafeActive( false );
		}
	}

	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		m_BadgeFriend = param.gmo.GetComponent<Badge>();
	}

	public void Enable()
	{
		base.gameObject.SafeActive( true );
	}

	public void Disable()
	{
		base.gameObject.SafeActive( false );
	}

	private void Update()
	{
		// Without posters the slideshow never advances.
		if ( m_GachaData == null ||
		    m_GachaData.poster == null ||
		    m_GachaData.poster.Length == 0 ){
			return;
		}

		switch( m_Sequence )
		{
		case 0:
			break;
		case 1:
			{
				// Fraction is elapsed / m_FadeTime; with m_FadeTime 5 and 2.5 s elapsed both
				// textures are at half alpha. Color.Lerp clamps the fraction to 1.
				m_TexFront.color = Color.Lerp( Color.white, m_ColorClear, m_DeltaTime / m_FadeTime );
				m_TexBack.color = Color.Lerp( m_ColorClear, Color.white, m_DeltaTime / m_FadeTime );
				m_DeltaTime += Time.deltaTime;
				if ( m_DeltaTime > m_FadeTime )
				{
					// Snap to final colours, hide the old front, then swap so the visible texture
					// is front and the hidden one receives the next load.
					m_TexFront.color = m_ColorClear;
					m_TexBack.color = Color.white;
					m_TexFront.gameObject.SafeActive( false );

					UITexture temp = m_TexBack;
					m_TexBack = m_TexFront;
					m_TexFront = temp;

					NextSequence();
				}
			}
			break;
		case 2:
			{
				m_DeltaTime += Time.deltaTime;
				if ( m_DeltaTime > m_DispTime )
				{
					// Wraps round: with 3 posters, index 2 goes to 3 and resets to 0.
					m_PosterIndex++;
					if ( m_PosterIndex >= m_GachaData.poster.Length ){
						m_PosterIndex = 0;
					}
					NextSequence();
				}
			}break;
		case 3:
			{
				// A single poster has nothing to fade to, so state 0 stops the loop.
				if ( m_GachaData.poster.Length > 1 ){
					LoadTexture( m_TexBack, ChangeTexture );
				}else{
					
					m_Sequence = 0;
				}
			}break;
		}
	}

	public void SetData( GachaData data, int point, Action<int, GachaData.Gacha, EGachaCategory> function )
	{
		m_GachaData = data;
		m_ClickButtonFunction = function;

		// Restarts the slideshow from the first poster for the new data.
		m_Sequence = 0;
		m_PosterIndex = 0;

		if ( data == null ){
			CMNDebug.Log( "none GachaData" );
			this.Disable();
			return;
		}
		this.Enable();

		m_LabelName.SafeText( m_GachaData.gacha_group_name );
		m_LabelTerm.SafeText( m_GachaData.Term );

		GachaData.Gacha gacha = null;
		int btnCnt = m_GachaData.gacha == null ? 0 : m_GachaData.gacha.Length;

		if ( btnCnt == 1 ){
			if ( m_OneButton != null ){ m_OneButton.Enable(); }
			if ( m_TwoButton != null ){ m_TwoButton.Disable(); }
			m_OneButton.SetData( m_GachaData.gacha[0] );

			gacha = m_GachaData.gacha[0];

		}else if ( btnCnt > 1 ){
			if ( m_OneButton != null ){ m_OneButton.Disable(); }
			if ( m_TwoButton != null ){
				m_TwoButton.Enable();
				m_TwoButton.m_ButtonL.SetData( m_GachaData.gacha[0] );
				m_TwoButton.m_ButtonR.SetData( m_GachaData.gacha[1] );
			}

			gacha = m_GachaData.gacha[0];
		}
		else{
			if ( m_OneButton != null ){ m_OneButton.Disable(); }
			if ( m_TwoButton != null ){ m_TwoButton.Disable(); }
		}

		// The active texture becomes front and the inactive one back; with more than two, the last
		// of each kind wins.
		foreach( var tex in m_TexArray )
		{
			if ( tex.gameObject.activeInHierarchy )
			{
				m_TexFront = tex;
			}else{

				m_TexBack = tex;
			}
		}
		if ( m_TexFront != null ){
			// Front stays hidden until InitTexture shows it once its poster has loaded.
			m_TexFront.gameObject.SafeActive( false );
		}

		if ( m_GachaData.poster != null && m_GachaData.poster.Length > 0 ){
			LoadTexture(m_TexFront, InitTexture);
		}

		m_ObjFriend.SafeActive( false );
		GachaData.Gacha.GachaButton playBtn = gacha != null ? gacha.available_button : null;
		// The friend-point block appears only when the available button's item has category 102.
		if ( gacha != null && playBtn != null && playBtn.item != null && playBtn.item.category == 102 ){
			m_ObjFriend.SafeActive( true );
			m_GroupFriendPoint.SetTitleValue( TextData.GetText( "Gacha", 170001 ),playBtn.possession_count );
			
			if ( m_BadgeFriend != null ){
				// num must be positive before it is used as a divisor.
				if ( playBtn.num > 0 ){
					m_BadgeFriend.Enable();
					// Whole plays the held amount covers, e.g. 350 / 100 gives 3, passed with a
					// maximum of 99.
					int badgeCount = playBtn.possession_count / playBtn.num;
					int badgeMax = 99;
					m_BadgeFriend.SetData( badgeMax, badgeCount );
				}else{
					m_BadgeFriend.Disable();
				}
			}
		}
	}

	public void OnClickButton()
	{
		if ( m_ClickButtonFunction != null ){
			m_ClickButtonFunction( m_GachaData.gacha_group_id, m_GachaData.gacha[ 0 ], m_GachaData.category );
		}
	}

	public void OnClickButtonSingle()
	{
		if ( m_ClickButtonFunction != null ){
			// Single play uses the first gacha entry, plural play the second.
			m_ClickButtonFunction( m_GachaData.gacha_group_id, m_GachaData.gacha[ 0 ], m_GachaData.category );
		}
	}

	public void OnClickButtonPlural()
	{
		if ( m_ClickButtonFunction != null ){
			m_ClickButtonFunction( m_GachaData.gacha_group_id, m_GachaData.gacha[ 1 ], m_GachaData.category );
		}
	}

	private void NextSequence()
	{
		m_Sequence += 1;
		m_DeltaTime = 0;
	}

	private string GetPosterURL()
	{
		string url = string.Empty;
		if ( m_GachaData != null )
		{
			// Built from the prefix plus the poster at the current index; ".png" is appended only
			// when GetResourceUrl returns a non-empty URL.
			string kPrefix = "resource/gacha/";
			string resource = m_GachaData.poster[ m_PosterIndex ];

			url = HttpMsgPackRequest.GetResourceUrl( kPrefix + resource );

			if ( !string.IsNullOrEmpty( url ) ){
				url += ".png";
			}
		}

		return url;
	}

	private void LoadTexture( UITexture tex, Action<UITexture> callback )
	{
		// State 0 keeps Update idle while the download runs; the callback sets the next state.
		m_Sequence = 0;
		string url = GetPosterURL();
		// The current scene must be a GachaScene, which performs the download into the given
		// texture.
		GachaScene gacha = SceneBase.Instance as GachaScene;
		gacha.GetWWWFileTexture( url, tex, callback );
	}

	private void InitTexture( UITexture tex )
	{
		// First poster loaded: go straight to the display wait, with no fade.
		m_Sequence = 2;
		m_DeltaTime = 0;
		if ( tex != null )
		{
			tex.gameObject.SafeActive( true );
		}
	}

	private void ChangeTexture( UITexture tex )
	{
		m_Sequence = 1;
		m_DeltaTime = 0;
		if ( tex != null )
		{
			tex.gameObject.SafeActive( true );
			// The new poster starts transparent and becomes the back texture that state 1 fades
			// in.
			tex.color = m_ColorClear;
			m_TexBack = tex;
		}
	}
}
