using System;

namespace LantaTec.Event
{
	/// <summary>
	/// イベントのガチャ. 中身は通常のガチャ(GachaData.Gacha)と同じで、ボタンも GachaData.Gacha.GachaButton.
	/// </summary>
	[Serializable]
	public class Gacha : LantaTec.GachaData.Gacha
	{
	}
}
