using System;

namespace LantaTec
{
	/// <summary>
	/// ガチャで当たったもの. キャラなら card、戦車なら tank が入る.
	/// </summary>
	[Serializable]
	public class GachaResultData
	{
		public CharaData	card;		// 当たったキャラ
		public PanzerData	tank;		// 当たった戦車
	}
}
