using UnityEngine;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// 編成画面のキャラボイス.
/// キャラごとのボイスリスト (FormationCharaVoiceList) をボイスリソース名で引く.
/// リストは子オブジェクト (名前がボイスリソース名) か、"Prefabs/Voice/Formation/ボイスリソース名" のプレハブから読む.
/// </summary>
[ComponentOrder(typeof(AudioSource))]//順番固定:AudioSource
[RequireComponent(typeof(AudioSource))]
public class FormationVoice : CmnVoiceList
{
	/// <summary>
	/// キャラごとのボイスリストのプレハブを置く Resources 内のフォルダ.
	/// </summary>
	public const string CHARA_VOICE_DIR = "Prefabs/Voice/Formation/";

	/// <summary>
	/// 読み込んだボイスリスト (ボイスリソース名 → リスト). 無いものは null で覚えて読み直さない.
	/// </summary>
	private Dictionary<string, FormationCharaVoiceList> m_DictVoice = new Dictionary<string, FormationCharaVoiceList>();

	public override void Awake()
	{
		base.Awake();

		// プレハブに置かれたキャラのリストを登録.
		foreach (FormationCharaVoiceList list in GetComponentsInChildren<FormationCharaVoiceList>(true))
		{
			m_DictVoice[list.gameObject.name] = list;
		}
	}

	/// <summary>
	/// キャラのボイスリストを取得する. 無ければ null.
	/// </summary>
	/// <param name="voice_resource">キャラのボイスリソース名.</param>
	public FormationCharaVoiceList GetVoiceList(string voice_resource)
	{
		if (string.IsNullOrEmpty(voice_resource))
		{
			return null;
		}

		FormationCharaVoiceList list;
		if (m_DictVoice.TryGetValue(voice_resource, out list))
		{
			return list;
		}

		// 初めてのキャラはプレハブから作って子に置く.
		list = null;
		GameObject prefab = CMNResources.Load(CHARA_VOICE_DIR + voice_resource) as GameObject;
		if (prefab != null)
		{
			GameObject obj = CMNUtil.InstantiatePrefub(prefab, voice_resource, transform);
			list = obj.GetComponent<FormationCharaVoiceList>();
		}
		m_DictVoice[voice_resource] = list;
		return list;
	}
}
