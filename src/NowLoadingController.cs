/*
 * Shows or hides the loading window by switching its game object active or inactive.
 */
using UnityEngine;

public class NowLoadingController : WindowBase, IWindowController
{
	#region 生成・初期化
	
	public NowLoadingController() : base()
	{
		// nop.
	}
	
	#endregion

	public void Enable()
	{
		gameObject.SetActive(true);
	}


	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
