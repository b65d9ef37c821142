using System;

namespace LantaTec
{
	/// <summary>
	/// ステージに搭乗できないキャラ(出撃制限).
	/// </summary>
	[Serializable]
	public class ForbiddenCharaData
	{
		public int		character_id;	// キャラクターID
	}
}
