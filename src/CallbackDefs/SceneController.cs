using DrariLia;

namespace CallbackDefs
{
	/// <summary>
	/// 現在のシーンを取り出す窓口.
	/// </summary>
	public static class SceneController
	{
		/// <summary>
		/// 現在のシーン(SceneBase.Instance).
		/// </summary>
		public static SceneBase Instance { get { return SceneBase.Instance; } }
	}
}
