// Stand-in for the NGUI toolkit (UIScrollView): only the members the game's scripts call.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool iOSDragEmulation = true;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	public UIProgressBar horizontalScrollBar { get; set; }
	public UIProgressBar verticalScrollBar { get; set; }

	// Content bounds in the scroll view's local space: those of the enabled widgets under it.
	public virtual Bounds bounds
	{
		get
		{
			Bounds world = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
			Vector3 min = transform.InverseTransformPoint(world.center - world.size * 0.5f);
			Vector3 max = transform.InverseTransformPoint(world.center + world.size * 0.5f);
			return new Bounds((min + max) * 0.5f, max - min);
		}
	}

	// Scrolls back so the content's top-left corner sits at the clip's top-left corner.
	public void ResetPosition()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Bounds b = bounds;
		Vector3 bmin = b.center - b.size * 0.5f;
		Vector3 bmax = b.center + b.size * 0.5f;
		if (panel == null || bmin.x == bmax.x || bmin.y == bmax.y)
		{
			return;
		}
		Vector4 clip = panel.finalClipRegion;
		Vector2 soft = panel.clipSoftness;
		float left = bmin.x + clip.z * 0.5f - soft.x;
		float top = bmax.y - clip.w * 0.5f + soft.y;
		Vector3 pos = transform.localPosition;
		if (movement != Movement.Vertical)
		{
			pos.x += clip.x - left;
			clip.x = left;
		}
		if (movement != Movement.Horizontal)
		{
			pos.y += clip.y - top;
			clip.y = top;
		}
		transform.localPosition = pos;
		Vector4 cr = panel.baseClipRegion;
		panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
	}

	// A finger's drag over the view: the content follows it along the view's movement, is kept
	// within the clip when restrictWithinPanel, and the drag ends.
	public void Drag(Vector2 delta)
	{
		onDragStarted?.Invoke();
		MoveRelative(new Vector3(movement == Movement.Vertical ? 0f : delta.x, movement == Movement.Horizontal ? 0f : delta.y, 0f));
		UIPanel panel = GetComponent<UIPanel>();
		if (restrictWithinPanel && panel != null)
		{
			Bounds b = bounds;
			Vector4 clip = panel.finalClipRegion;
			Vector2 soft = panel.clipSoftness;
			float x = Restrict(clip.x - clip.z * 0.5f - soft.x, clip.x + clip.z * 0.5f + soft.x, b.center.x - b.size.x * 0.5f, b.center.x + b.size.x * 0.5f, true);
			float y = Restrict(clip.y - clip.w * 0.5f - soft.y, clip.y + clip.w * 0.5f + soft.y, b.center.y - b.size.y * 0.5f, b.center.y + b.size.y * 0.5f, false);
			MoveRelative(new Vector3(movement == Movement.Vertical ? 0f : x, movement == Movement.Horizontal ? 0f : y, 0f));
		}
		onDragFinished?.Invoke();
		onStoppedMoving?.Invoke();
	}

	// How far the clip [min, max] must move back to stay over the content [cmin, cmax]: content that
	// fits is held at its left (or top) edge.
	static float Restrict(float min, float max, float cmin, float cmax, bool fromMin)
	{
		if (cmax - cmin <= max - min)
		{
			return fromMin ? min - cmin : max - cmax;
		}
		return min < cmin ? min - cmin : max > cmax ? max - cmax : 0f;
	}

	// Moves the content by the offset, keeping the panel's clip where it is on screen.
	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}
}
