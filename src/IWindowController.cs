/// <summary>
/// ウィンドウコントローラーの共通インターフェース.
/// シーンのメニューに載る各ウィンドウが実装し、表示・非表示を切り替える.
/// </summary>
public interface IWindowController
{
	/// <summary>
	/// 有効化 (表示する).
	/// </summary>
	void Enable();

	/// <summary>
	/// 無効化 (隠す).
	/// </summary>
	void Disable();
}
