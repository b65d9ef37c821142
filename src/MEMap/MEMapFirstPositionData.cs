using System.Collections.Generic;

namespace MEMap
{
	/// <summary>
	/// 初期配置データ (初期位置ファイルのJSON)
	/// </summary>
	public class MEMapFirstPositionData
	{
		/** 配置リスト */
		public List<MEMapPosData> pos;
	}
}
