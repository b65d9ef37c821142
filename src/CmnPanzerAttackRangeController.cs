/*
 * Shows a tank's attack range on a hex map that is scaled and moved to fit the window. SetData
 * only stores the range string and the tank resource. EnableMap, installed in Awake as the
 * window's open function, selects the cells around m_BaseHex and measures their bounding box. It
 * then scales the map to fit the attack-area panel and places the tank image on the base cell.
 * DisableMap clears the selection and hides the map in Awake and on Close, so SetData must be
 * called before the window opens.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmnPanzerAttackRangeController : WindowBase, IWindowController
{
	[DisplayName("戦車画像")]
	[SerializeField] private UITexture m_TexPanzer;

	/// <summary>
	/// 攻撃範囲表示のUIPanel(画角外になったら攻撃範囲を消したい)
	/// </summary>
	[SerializeField][DisplayName("攻撃範囲表示のUIPanel")]
	UIPanel m_PanelAttackArea;

	[SerializeField]
	public MEMapControl m_MapCtrl;

	[SerializeField]
	private MEMapSelect m_MapSelect;

	/// <summary>
	/// 攻撃範囲を表示する基点
	/// x→+1 ... 奥の縦に並んだ列 -1 ... 手前の縦に並んだ列
	/// y→+2 ... 中央の横の行の2マス上 -2 ... 中央の横の行の2マス下
	/// </summary>
	[SerializeField]
	[DisplayName("基点位置")]
	private Vector2i m_BaseHex = new Vector2i(16, 21);

	/// <summary>
	/// ウィンドウサイズ
	/// </summary>
	[SerializeField]
	[DisplayName("ウィンドウサイズ")]
	private Vector2 m_WindowSize = new Vector2(800f, 500f);

	//元々の座標
	private Vector3 m_DefaultPosition = new Vector3(0f, 0f, 0f);
	//攻撃範囲データ
	string m_AttackRage = string.Empty;
	//戦車画像データ
	string m_Resource = string.Empty;

	/// <summary>
	/// インスタンス生成時の処理
	/// (プールから出てくる時も毎回実行)
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// The map's starting local position is saved once here because EnableMap overwrites it on
		// every open and computes the new offset from this saved value.
		m_DefaultPosition = m_MapCtrl.transform.localPosition;

		m_OpenFunction = this.EnableMap;

		this.DisableMap();
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}


	/// <summary>
	/// 攻撃範囲データ
	/// </summary>
	public void SetData(string attack_range,string resource)
	{
		m_AttackRage = attack_range;
		m_Resource = resource;
	}

	/// <summary>
	/// 攻撃範囲を表示
	/// </summary>
	void EnableMap()
	{
		//マスクを表示
		m_MapCtrl.gameObject.SafeActive(true);

		//攻撃範囲抽出
		m_MapSelect.SelectHex(m_BaseHex, m_AttackRage, false, false);

		//最大最小座標の更新
		Vector2 vMin = m_MapCtrl.GetHex2Pos(m_BaseHex);
		Vector2 vMax = vMin;
		// 選択したマスそれぞれについて端の座標を調べる
		List<MEMapSelect.SelectData> lstSelect = m_MapSelect.GetSelectHex();
		foreach (MEMapSelect.SelectData data in lstSelect)
		{
			Vector2 vPos = m_MapCtrl.GetHex2Pos(data.hex);
			if (vMin.x > vPos.x) vMin.x = vPos.x;
			if (vMax.x < vPos.x) vMax.x = vPos.x;
			if (vMin.y > vPos.y) vMin.y = vPos.y;
			if (vMax.y < vPos.y) vMax.y = vPos.y;
		}

		Vector2 vWidth = vMax - vMin;
		// Adding one hex size widens the span between the outermost cell positions so that it
		// covers those cells themselves.
		vWidth.x += (int)m_MapCtrl.HexSize;
		vWidth.y += (int)m_MapCtrl.HexSize;

		//UIPanelを元ににウィンドウのサイズを決める
		float fMaxWidth = 640f; // ウィンドウの横幅の最大値
		float fMaxHeight = 320f; // ウィンドウの縦幅の最大値

		//攻撃範囲表示用のUIPanel
		if (m_PanelAttackArea != null)
		{
			// The usable area is the panel's clip size minus the soft edge on both sides. Without
			// a panel, the 640 by 320 defaults apply.
			fMaxWidth = m_PanelAttackArea.finalClipRegion.z - (m_PanelAttackArea.clipSoftness.x * 2f);
			fMaxHeight = m_PanelAttackArea.finalClipRegion.w - (m_PanelAttackArea.clipSoftness.y * 2f);
		}


		float fScale = 1f;
		float fRatio = 1f;
		float fRatioMax = 1f;
		if (fMaxWidth < vWidth.x)
		{
			fRatio = fMaxWidth / vWidth.x;
		}

		if (fMaxHeight < vWidth.y)
		{
			fRatioMax = fMaxHeight / vWidth.y;
		}

		// The smaller ratio wins so that both axes fit. A range 1280 wide and 200 high in a 640 by
		// 320 area gives fRatio 0.5 and fRatioMax 1, so fScale is 0.5.
		if (fRatio < fRatioMax)
		{
			fScale = fRatio;
		}
		else if (fRatio > fRatioMax)
		{
			fScale = fRatioMax;
		}

		//maskの大きさを調整
		m_MapCtrl.transform.localScale = Vector3.one * fScale;

		// 戦車画像載せる
		AppUtil.ChangePanzerTexture(m_TexPanzer, m_Resource, LantaTec.EPanzerTextureType.eBattle);
		m_TexPanzer.transform.localPosition = m_MapCtrl.GetHex2Pos(m_BaseHex);

		//座標の調整
		Vector2 vCenterPos = vMin;
		vCenterPos.x += (vWidth.x / 2) - (m_WindowSize.x / 2) - (m_MapCtrl.HexSize / 2);
		vCenterPos.y += (vWidth.y / 2) - (m_WindowSize.y / 2) - (m_MapCtrl.HexSize / 2);

		// Subtracting the centre offset from the saved position centres the range in the window,
		// and multiplying by fScale keeps it centred after the map is scaled.
		m_MapCtrl.transform.localPosition = (m_DefaultPosition - new Vector3(vCenterPos.x, vCenterPos.y, 0f)) * fScale;
	}

	//攻撃範囲を非表示
	private void DisableMap()
	{
		m_MapSelect.ClearAll();
		m_MapCtrl.gameObject.SafeActive(false);
	}

	public override void Close(bool deleteEnable = false)
	{
		DisableMap();

		base.Close(deleteEnable);
	}

    /// <summary>
    /// ボタン
    /// </summary>
    
	public void OnClickButtonClose()
	{
		Close();
	}


}
