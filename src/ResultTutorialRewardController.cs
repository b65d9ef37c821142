/*
 * Fills a fixed set of reward labels from text 59100, one line per label, and closes the window
 * when its button is clicked.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// チュートリアル用獲得報酬ウィンドウコントローラー
/// </summary>
public class ResultTutorialRewardController : WindowBase , IWindowController
{
    /// <summary>
    /// 報酬ラベル
    /// </summary>
    [SerializeField, DisplayName("報酬ラベル")]
    private UILabel[] m_RewardLabels = new UILabel[0] ;



    /// <summary>
    /// 表示データを設定する
    /// </summary>
    public void SetData()
    {
        // 1行づつ分割させる.
		string message = TextData.GetText("Result", 59100);
		// Each newline starts a new label.
		string[] wordDataArray = message.Split('\n');

        // 表示にかかわる数を一応調べておく.
        int wordMax = wordDataArray.Length;
        int labelMax = m_RewardLabels.Length;
        // Surplus lines are dropped and unused labels are hidden: 5 lines on 3 labels shows 3,
        // while 2 lines on 3 labels hides label 2.
        if (wordMax > labelMax) {
            wordMax = labelMax;
        }

        // 格納と表示を行う.
        int i = 0;
        for (; i < wordMax; ++i) {
            m_RewardLabels[i].text = wordDataArray[i];
        }
        for (; i < labelMax; ++i) {
            m_RewardLabels[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 有効化
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true) ;
    }

    /// <summary>
    /// 無効化
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false) ;
    }

    /// <summary>
    /// ボタンをクリックしたときに呼び出す関数.
    /// </summary>
    public void OnClickButton()
    {
        Close(false);
    }
}
