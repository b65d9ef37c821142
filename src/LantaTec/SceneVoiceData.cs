using System;

namespace LantaTec
{
	/// <summary>
	/// 画面で再生するボイス. list_resource のボイスリストから voice_resource の音声を鳴らし、word を台詞として出す.
	/// chara_resource はそのキャラの画像.
	/// </summary>
	[Serializable]
	public class SceneVoiceData
	{
		public string	list_resource;			// ボイスリスト名
		public string	voice_resource;			// 再生する音声名
		public string	word;					// 台詞
		public string	chara_resource;			// キャラのリソース
		public string	chara_resource_type;	// キャラのリソースタイプ
	}
}
