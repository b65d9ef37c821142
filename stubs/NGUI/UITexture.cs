// Stand-in for the NGUI toolkit (UITexture): only the members the game's scripts call.
using System;
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	Action<UITexture> mOnEnable;
	Action<UITexture> mOnDisable;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get { return mShader; }
		set { mShader = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	public Action<UITexture> onEnable
	{
		get { return mOnEnable; }
		set { mOnEnable = value; }
	}

	public Action<UITexture> onDisable
	{
		get { return mOnDisable; }
		set { mOnDisable = value; }
	}

	void OnEnable()
	{
		if (mOnEnable != null)
		{
			mOnEnable(this);
		}
	}

	void OnDisable()
	{
		if (mOnDisable != null)
		{
			mOnDisable(this);
		}
	}

	// Sizes the widget to its texture, then snaps it onto whole pixels.
	public override void MakePixelPerfect()
	{
		if (mTexture != null)
		{
			mWidth = mTexture.width;
			mHeight = mTexture.height;
		}
		base.MakePixelPerfect();
	}
}
