/*
 * Routes battle map icon requests to the MEMapSelect child through static calls on the shared
 * instance. Each selection first switches the icon object for the given type and then marks hexes.
 * Deletions remove icons by type, either per hex or all at once. Every call needs Start to have
 * already found m_MapSelect.
 */
namespace Battle
{
	using System.Collections.Generic;

	using UnityEngine;

	/// <summary>
	/// 地形効果表示アイコンの出力・消去の一括処理を行うクラス
	/// </summary>
	public class HexIconController : DrariLia.CMNBehaviour<HexIconController>
	{
		/// <summary>
		/// マス上のアイコン表示操作を行うための親オブジェクト
		/// </summary>
		private MEMapSelect m_MapSelect;

		/// <summary>
		/// 移動範囲・移動経路・攻撃対象のアイコンの種類 (スキルの EAttackHexType と重ならない値).
		/// </summary>
		public static class Type { public const int MOVE_AREA = 10, MOVE_PATH = 11, TARGET_AREA = 12; }

		/// <summary>
		/// 初期化
		/// </summary>
		void Start()
		{
			// The static methods reach this field, so they cannot be called before Start has run.
			m_MapSelect = GetComponentInChildren<MEMapSelect>();
		}

		/// <summary>
		/// 指定の場所にエフェクトアイコンを出力する
		/// </summary>
		public static void SelectHex(int type, Vector2i hex)
		{
			// The icon object is switched before the hexes are marked, so the marks use the icon
			// and colour for this type.
			instance.ChangeHexIcon(type);

			instance.m_MapSelect.SelectHex(hex, true, false);
		}

		/// <summary>
		/// 指定の場所(複数)にエフェクトアイコンを出力する
		/// </summary>
		public static void SelectHex(int type, System.Collections.Generic.List<Vector2i> hexList)
		{
			instance.ChangeHexIcon(type);

			foreach(Vector2i hex in hexList)
			{
				instance.m_MapSelect.SelectHex(hex, true, false);
			}
		}

		/// <summary>
		/// 指定の場所のエフェクトのアイコンと効果を消去する(MEMapSelect#DeleteHexTypeのラッパー)。
		/// </summary>
		/// <param name="hex">対象のマス位置</param>
		public static void DeleteHex(int type, Vector2i hex)
		{
			// Removes only the icons of the given type at that hex.
			instance.m_MapSelect.DeleteHexType(hex, type);
		}

		/// <summary>
		/// 複数の場所のエフェクトのアイコンと効果を消去する(MEMapSelect#DeleteHexTypeのラッパー)。
		/// </summary>
		/// <param name="hexList">対象のマス位置</param>
		public static void DeleteHex(int type, List<Vector2i> hexList)
		{
			foreach(Vector2i hex in hexList)
			{
				instance.m_MapSelect.DeleteHexType(hex, type);
			}
		}

		/// <summary>
		/// 配置されているエフェクト効果とアイコンをすべて消去する(MEMapSelect#ClearAllのラッパー)。
		/// </summary>
		public static void DeleteHex(int type)
		{
			// Removes every placed icon of this type across the map.
			instance.m_MapSelect.ClearAll(type);
		}

		/// <summary>
		/// 地形効果のアイコン(スキルアイコンではない)を転換する
		/// </summary>
		private void ChangeHexIcon(int type)
		{
			// OnCreateHexIcon runs for the created icon object so that its colour matches the
			// type.
			m_MapSelect.ChangeHexObject(m_MapSelect.GetDefaultSelectObject(), type, null, OnCreateHexIcon);
		}

		/// <summary>
		/// 表示色を設定する
		/// </summary>
		private void OnCreateHexIcon(GameObject obj, int type, bool created)
		{
			HexIcon icon = obj.GetComponent<HexIcon>();
			if(null != icon)
			{
				// Heal icons are blue and buff icons red. Normal icons and every other type,
				// including the move and target constants, are yellow.
				switch(type)
				{
					case (int)LantaTec.EAttackHexType.eNoraml:
						icon.color = HexIcon.EColor.eYellow;	// スキルの中では通常属性は無いが念の為...
						break;
					case (int)LantaTec.EAttackHexType.eHeal:
						icon.color = HexIcon.EColor.eBlue;
						break;
					case (int)LantaTec.EAttackHexType.eBuff:
						icon.color = HexIcon.EColor.eRed;
						break;
					default:
						icon.color = HexIcon.EColor.eYellow;
						break;
				}
			}
		}
	}
}
