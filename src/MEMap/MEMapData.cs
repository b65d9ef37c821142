using System.Collections.Generic;

namespace MEMap
{
	/// <summary>
	/// マップデータ (マップファイルのJSON).
	/// ヘックス (x, y) の地形は hexIds[y * size.x + x] の地形IDを hexTypes から引く.
	/// </summary>
	public class MEMapData
	{
		/** 背景テクスチャ名 */
		public string textureName;

		/** マップのヘックス数 (横, 縦) */
		public Vector2i size;

		/** 地形の種類 */
		public List<MEMapHex> hexTypes;

		/** ヘックスごとの地形ID (行ごとに左から) */
		public int[] hexIds;

		/// <summary>
		/// 地形IDから引く表 (初回に作る)
		/// </summary>
		private Dictionary<int, MEMapHex> m_HexTable;

		/// <summary>
		/// 表を作った時の地形の種類の数
		/// </summary>
		private int m_HexTableCount = -1;

		/// <summary>
		/// 指定ヘックスの地形情報を取得する
		/// </summary>
		/// <param name="hex">ヘックス位置</param>
		/// <returns>地形情報. マップ外やデータが無い場合は null</returns>
		public MEMapHex GetHexInfo(Vector2i hex)
		{
			if (null == (object)hex || null == (object)size || null == hexIds)
			{
				return null;
			}
			if (hex.x < 0 || hex.x >= size.x || hex.y < 0 || hex.y >= size.y)
			{
				return null;
			}
			int index = hex.y * size.x + hex.x;
			if (index >= hexIds.Length)
			{
				return null;
			}

			MEMapHex res;
			if (GetHexTable().TryGetValue(hexIds[index], out res))
			{
				return res;
			}
			return null;
		}

		/// <summary>
		/// 地形IDの表を取得する (地形の種類が書き換えられていたら作り直す)
		/// </summary>
		private Dictionary<int, MEMapHex> GetHexTable()
		{
			int count = (null != hexTypes) ? hexTypes.Count : 0;
			if (null == m_HexTable || m_HexTableCount != count)
			{
				m_HexTable = new Dictionary<int, MEMapHex>();
				m_HexTableCount = count;
				if (null != hexTypes)
				{
					foreach (MEMapHex h in hexTypes)
					{
						// 同じIDは最初の定義を使う
						if (null != h && !m_HexTable.ContainsKey(h.id))
						{
							m_HexTable.Add(h.id, h);
						}
					}
				}
			}
			return m_HexTable;
		}
	}
}
