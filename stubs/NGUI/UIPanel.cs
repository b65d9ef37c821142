// Stand-in for the NGUI toolkit (UIPanel): only the members the game's scripts call.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector4 mClipRange = new Vector4 { x = 0f, y = 0f, z = 300f, w = 200f };
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp(value, 0f, 1f); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// Clip rectangle in local space: centre (x, y), size (z, w).
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
	}

	public Vector4 finalClipRegion
	{
		get { return new Vector4 { x = mClipRange.x + mClipOffset.x, y = mClipRange.y + mClipOffset.y, z = mClipRange.z, w = mClipRange.w }; }
	}

	// Nothing is culled: drawing is not rebuilt.
	public bool IsVisible(Vector3 worldPos)
	{
		return true;
	}

	// Draw calls are not rebuilt, so there is nothing to refresh.
	public void Refresh()
	{
	}

	// Sets the clip rectangle: centre (x, y) and size.
	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4 { x = x, y = y, z = width, w = height };
	}
}
