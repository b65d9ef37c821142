/*
 * Replaces the image shown by the object's UITexture, adding a UITexture first when none is
 * attached.
 */
using UnityEngine;

namespace LantaTec
{
	/// <summary>
	/// 画像を差し替えて表示するテクスチャ.
	/// </summary>
	public class DWTexture : MonoBehaviour
	{
		/// <summary>
		/// 表示する画像を差し替える.
		/// </summary>
		public void ChangeTexture(Texture tex_src)
		{
			UITexture texture = GetComponent<UITexture>();
			if (texture == null)
			{
				texture = gameObject.AddComponent<UITexture>();
			}
			texture.mainTexture = tex_src;
		}
	}
}
