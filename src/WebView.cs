/*
 * Shows a native web view over the screen area of a UI widget and forwards page messages to
 * configured GameObjects. Start creates a separate WebViewObject, turns the widget's corners into
 * pixel margins, then applies the URL and visibility captured in Awake. Pages load only while
 * visible; hiding blanks the page, and showing again reloads from stored HTML, then POST data,
 * then the plain URL.
 */
using UnityEngine;

/// <summary>
/// WebView
/// </summary>
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("DWLibrary/UI/Web View")]
public class WebView : MonoBehaviour {

#region Editor properties

	[SerializeField] GameObject[] targets;

#endregion

	WebViewObject webView;
	UIWidget widget;
	int marginLeft;
	int marginTop;
	int marginRight;
	int marginBottom;
	bool isStarted;
	string postData;
	string htmlData;

	BoxCollider m_Collider;

	static WebView instance = null;
	
	/// <summary>
	/// visible is forced false so that Start's Visible = initVisible registers a change and loads
	/// the page, while the earlier Url assignment only computes cacheUrl.
	/// </summary>
	void Awake()
	{
		instance = this;
		initUrl = url;
		initVisible = visible;
		visible = false;
	}

	// Use this for initialization
	void Start () {
		instance = this;
		webView = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		if(webView != null) webView.Init(OnJavascriptMessage);
		widget = GetComponent<UIWidget>();
		m_Collider = GetComponent<BoxCollider>();
		Resize();
		isStarted = true;
		if(!string.IsNullOrEmpty(initUrl)) Url = initUrl;
		Visible = initVisible;
	}

	void OnEnable()
	{
		if(isStarted && visible){
			instance = this;
			visible = false;
			Visible = true;
		}
	}

	/// <summary>
	/// Writing visible back to true after hiding lets OnEnable see the view was showing; OnEnable
	/// clears it again so its own setter call is not skipped as unchanged.
	/// </summary>
	void OnDisable()
	{
		if(Visible){
			Visible = false;
			visible = true;//表示状態は保持する
		}
	}

	/// <summary>
	/// The WebViewObject was created as its own GameObject, not under this one, so it is destroyed
	/// explicitly.
	/// </summary>
	void OnDestroy()
	{
		if(webView!=null) Destroy(webView.gameObject);
	}

	/// <summary>
	/// Messages starting with "http" open externally; "Method@param" calls Method on every target
	/// with the URL-unescaped param, so "Show@a%20b" sends "a b", and a message without "@" is sent
	/// as a bare method name.
	/// </summary>
	static void OnJavascriptMessage(string message)
	{
		if(message.StartsWith("http")){
			Application.OpenURL(message);
		} else { 
			var pos = message.IndexOf("@");
			if(pos == -1)
			{
				foreach(var target in instance.targets){
					target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
			} else {
				string method = message.Substring(0, pos);
				string param = WWW.UnEscapeURL(message.Substring(pos + 1));
				if(instance.targets != null) {
					foreach(GameObject target in instance.targets){
						if(target != null) target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
	
	public void Resize()
	{
		if(widget==null) return;
		Camera cam = UICamera.FindCameraForLayer(gameObject.layer).GetComponent<Camera>();
		Vector3[] corners = widget.worldCorners;
		var bottomLeft = cam.WorldToViewportPoint(corners[0]);
		var topRight = cam.WorldToViewportPoint(corners[2]);

		// Viewport values run from 0 to 1: a bottom-left x of 0.1 on a 1000-pixel screen gives
		// marginLeft 100, and a top-right y of 0.8 on a 600-pixel screen gives marginTop 120.
		marginLeft = (int)((bottomLeft.x)*Screen.width);
		marginBottom = (int)((bottomLeft.y)*Screen.height);
		marginRight = (int)( (1f-topRight.x)*Screen.width );
		marginTop = (int)( (1f-topRight.y)*Screen.height);
		if(marginLeft<0) marginLeft = 0;
		if(marginTop<0) marginTop = 0;
		if(marginRight<0) marginRight = 0;
		if(marginBottom<0) marginBottom = 0;
		if(webView!=null) webView.SetMargins(marginLeft, marginTop, marginRight, marginBottom);
	}

	[SerializeField] bool visible = true;
	[SerializeField] string url = string.Empty;

	string cacheUrl = string.Empty;

	public string Url
	{
		set
		{
			url = value;
			postData = null;
			htmlData = null;
			// Appends the current tick count so each assignment is a distinct URL, using "&" when
			// a query exists; URLs containing "#" are kept as given.
			if(!url.Contains("#")){
				if(url.Contains("?")){
					cacheUrl = url + "&dtnt=" + System.DateTime.Now.Ticks;
				} else {
					cacheUrl = url + "?dtnt=" + System.DateTime.Now.Ticks;
				}
			} else {
				cacheUrl = url;
			}

			if(webView!=null && visible) webView.LoadURL(cacheUrl);
		}
		get
		{
			return url;
		}
	}

	public void LoadPost(string url, string data)
	{
		// Hiding around the Url assignment computes cacheUrl without loading it; post data is set
		// afterwards because the setter clears it. An empty url reuses the previous cacheUrl.
		if(!string.IsNullOrEmpty(url)){
			var tmpV = visible;
			visible = false;
			Url = url;
			visible = tmpV;
		} 
		postData = data;
		htmlData = null;
		if(webView!=null && visible) webView.PostURL(cacheUrl, postData);
	}

	public void LoadHtml(string url, string html)
	{
		if(!string.IsNullOrEmpty(url)){
			var tmpV = visible;
			visible = false;
			Url = url;
			visible = tmpV;
		}
		postData = null;
		htmlData = html;
		if(webView!=null && visible) webView.LoadHtml(cacheUrl, htmlData);
	}	

	string initUrl = string.Empty;

	bool initVisible = true;

	public bool Visible
	{
		set
		{
			// Before Start the value is only stored for Start to apply; afterwards an unchanged
			// value does nothing.
			if(!isStarted){
				initVisible = value;
				return;
			} 
			if(visible==value){ return; }
            visible = value;
			if(webView!=null){
				if(visible && this.gameObject.activeInHierarchy){
					if(!string.IsNullOrEmpty(htmlData)) webView.LoadHtml(cacheUrl, htmlData);
					else if(!string.IsNullOrEmpty(postData)) webView.PostURL(cacheUrl, postData);
					else webView.LoadURL(cacheUrl);
					Resize();
					webView.SetVisibility(true);
				} else {
					webView.SetVisibility(false);
					webView.LoadURL("about:blank");
				}
			}
		}
		get
		{
			return visible;
		}
	}

#region Navigation

	public void GoBack()
	{
		if(webView!=null) webView.GoBack();
	}

	public bool CanGoBack()
	{
		if(webView!=null) return webView.CanGoBack();
		return false;
	}

	public void GoForward()
	{
		if(webView!=null) webView.GoForward();
	}

	public bool CanGoForward()
	{
		if(webView!=null) return webView.CanGoForward();
		return false;
	}

	public void Reload()
	{
		if(webView!=null) webView.Reload();
	}
	
#endregion

	void OnGUI()
	{
	}

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            if (m_Collider == null) m_Collider = GetComponent<BoxCollider>();
            if (m_Collider == null) return;

            Vector3 center = m_Collider.bounds.center;
            center.x -= m_Collider.bounds.size.x / 2;
            center.y -= m_Collider.bounds.size.y / 2;

            Vector3 horizon = new Vector3(m_Collider.bounds.size.x, 0, 0);
            Vector3 vertical = new Vector3(0, m_Collider.bounds.size.y, 0);
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(center, center + horizon);
            Gizmos.DrawLine(center, center + vertical);
            Gizmos.DrawLine(center + horizon + vertical, center + horizon);
            Gizmos.DrawLine(center + horizon + vertical, center + vertical);
        }
    }
}
