using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private System.Action<string> callback;
#if UNITY_ANDROID && !UNITY_EDITOR
	private AndroidJavaObject webView;
#endif

	public void Init(System.Action<string> cb = null)
	{
		callback = cb;
#if UNITY_ANDROID && !UNITY_EDITOR
		webView = new AndroidJavaObject("dw.android.plugin.WebViewPlugin");
		webView.Call("Init", name);
#endif
	}

	void OnDestroy()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if(webView == null)
			return;

		webView.Call("Destroy");
#endif
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if(webView == null)
			return;

		webView.Call("SetMargins", left, top, right, bottom);
#endif
	}

	public void SetVisibility(bool v)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if(webView == null)
			return;

		webView.Call("SetVisibility", v);
#endif
	}

	public void LoadURL(string url)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return;

		webView.Call("LoadURL", url);
#endif
	}
    
	public void PostURL(string url, string data)
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return;

		webView.Call("PostURL", url, data);
		#endif
	}

	public void LoadHtml(string url, string html) {
		#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return;

		webView.Call("LoadHtml", url, html);
		#endif
	}

	public void GoBack()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return;

		webView.Call("GoBack");
#endif
	}

	public bool CanGoBack()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return false;

		return webView.Call<bool>("CanGoBack");
#else
		return false;
#endif
	}

	public void GoForward()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return;

		webView.Call("GoForward");
#endif
	}

	public bool CanGoForward()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return false;

		return webView.Call<bool>("CanGoForward");
#else
		return false;
#endif
	}

	public void Reload()
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return;

		webView.Call("Reload");
#endif
	}

	public void EvaluateJS(string js)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		if (webView == null)
			return;

		webView.Call("LoadURL", "javascript:" + js);
#endif
	}

	public void CallFromJS(string message)
	{
		if (callback != null)
		{
			callback(message);
		}
	}
}
