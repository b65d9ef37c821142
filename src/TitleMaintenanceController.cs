/*
 * Fills a maintenance notice window on the title screen from the maintenance data held by the
 * current TitleScene. SetData uses the server's maintenance type to pick three strings from the
 * "Title" text table, and shows the server's own maintenance message in the info message label.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// タイトルメンテナンスコントローラ
/// </summary>
public class TitleMaintenanceController : AppWindowBase, IWindowController
{
    [SerializeField]
    [DisplayName("タイトル")]
    UILabel
        m_TitleLabel = null;

    [DisplayName("情報タイトル")]
    [SerializeField]
    UILabel
        m_InfoTitleLabel = null;

    [SerializeField]
    [DisplayName("情報メッセージ")]
    UILabel
        m_InfoMessageLabel = null;

    [SerializeField]
    [DisplayName("注意文言")]
    UILabel
        m_CautionLabel = null;

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetData()
    {
        // SetData expects the active scene to be a TitleScene, because its server data is read
        // right after this cast.
        TitleScene titleScene = SceneBase.Instance as TitleScene;

        var type = titleScene.m_ServerData.maintenance_type;

        // The title, info title and caution labels are optional and are left untouched when not
        // assigned.
        if(m_TitleLabel != null)
        {
            m_TitleLabel.SafeText(GetTitle(type));
        }

        if (m_InfoTitleLabel != null)
        {
            m_InfoTitleLabel.SafeText(GetInfoTitle(type));
        }

        m_InfoMessageLabel.SafeText(titleScene.m_ServerData.maintenance_message);

        if (m_CautionLabel != null)
        {
            m_CautionLabel.SafeText(GetCaution(type));
        }
    }

    /// <summary>
    /// タイトル文言を取得
    /// </summary>
    /// <param name="_type">MaintenanceType</param>
    private string GetTitle(int _type)
    {
        // Each maintenance type owns a block of ten text IDs. For example, type 2 gives 201021
        // here, 201022 for the info title and 201023 for the caution.
        return TextData.GetText("Title", 201001 + _type * 10);
    }

    /// <summary>
    /// 情報タイトル文言を取得
    /// </summary>
    /// <param name="_type">MaintenanceType</param>
    private string GetInfoTitle(int _type)
    {
        return TextData.GetText("Title", 201002 + _type * 10);
    }

    /// <summary>
    /// 注意文言を取得
    /// </summary>
    /// <param name="_type">MaintenanceType</param>
    private string GetCaution(int _type)
    {
        return TextData.GetText("Title", 201003 + _type * 10);
    }
}
