// Stand-in for the NGUI toolkit (UISprite): only the members the game's scripts call.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}
