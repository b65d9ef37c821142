using System;

namespace LantaTec
{
	/// <summary>
	/// チームに配置された戦車の枠. data が null なら戦車未配置.
	/// </summary>
	[Serializable]
	public class TeamPanzerData
	{
		public PanzerData	data;		// 配置されている戦車

		/// <summary>
		/// 戦車未配置か.
		/// </summary>
		public bool IsEmpty { get { return data == null; } }

		/// <summary>
		/// 配置されている戦車のID(未配置は0).
		/// </summary>
		public int TankId { get { return data != null ? data.tank_id : 0; } }
	}
}
