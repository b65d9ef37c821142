namespace LantaTec
{
	/// <summary>
	/// 読み込んだボイスリストと、それで鳴らすボイスの情報の組.
	/// </summary>
	public class VoiceDataGroup
	{
		public SceneVoiceData			voice_data;		// ボイス情報(無ければ null)
		public CommonCharaVoiceList		voice_list;		// 読み込んだボイスリスト
	}
}
