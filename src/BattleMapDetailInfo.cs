/*
 * Shows one stat change row on a battle map detail panel: a localized label plus an up or down
 * arrow chosen by the sign of the value. SetData with a number builds the label through CreateText
 * and hides the row when the value is zero. The string overload shows the given text with both
 * arrows off, and Hide clears the row. IsVisible reflects whichever of these ran last. The arrow
 * objects can be replaced at runtime through CreateUpIcon and CreateDownIcon, and each display
 * step skips a label or arrow that is null.
 */
using UnityEngine;

public class BattleMapDetailInfo : DrariLia.CMNBehaviour
{
    public enum ParamType
    {
        eAttack,
        eDefense,
        eSpeed,
        eMobile,
        eAim,
    }

    /// <summary>
    /// この項目が表示されているか.
    /// </summary>
    public bool IsVisible { get { return m_IsVisible; } }

    [DisplayName("テキスト"), BeginGroup("設定")]
    [SerializeField]
    private UILabel m_Text;

    [DisplayName("Upアイコン")]
    [SerializeField]
    private GameObject m_UpObj;

    [DisplayName("Downアイコン"), EndGroup]
    [SerializeField]
    private GameObject m_DownObj;

    /// <summary>
    /// Set true by either SetData overload and false by Hide, which also runs for SetData with
    /// zero.
    /// </summary>
    private bool m_IsVisible = false;

    /// <summary>
    /// データのセット.
    /// </summary>
    public void SetData(int _value, ParamType _type)
    {
        // Zero means no change, so the row is cleared rather than showing a zero entry.
        if (_value == 0)
        {
            Hide();
            return;
        }

        m_IsVisible = true;

        if (m_Text != null)
        {
            m_Text.text = CreateText(_value, _type);
        }
        if (m_UpObj != null)
        {
            // Exactly one arrow shows for a nonzero value: 3 turns on the up arrow and turns off
            // the down arrow, and -3 does the reverse.
            m_UpObj.SetActive(_value > 0);
        }
        if (m_DownObj != null)
        {
            m_DownObj.SetActive(_value < 0);
        }
    }

    /// <summary>
    /// データのセット.
    /// </summary>
    public void SetData(string text)
    {
        m_IsVisible = true;

        if (m_Text != null)
        {
            m_Text.text = text;
        }
        if (m_UpObj != null)
        {
            m_UpObj.SetActive(false);
        }
        if (m_DownObj != null)
        {
            m_DownObj.SetActive(false);
        }
    }

    /// <summary>
    /// Upアイコンの作成.
    /// </summary>
    public void CreateUpIcon(LinkPrefab.SendParam _param)
    {
        // Only swaps the reference; the new object's active state is set on the next SetData or
        // Hide.
        m_UpObj = _param.gmo;
    }
    
    /// <summary>
    /// Downアイコンの作成.
    /// </summary>
    public void CreateDownIcon(LinkPrefab.SendParam _param)
    {
        m_DownObj = _param.gmo;
    }

    /// <summary>
    /// 非表示.
    /// </summary>
    public void Hide()
    {
        if (m_Text != null)
        {
            m_Text.text = string.Empty;
        }
        if (m_UpObj != null)
        {
            m_UpObj.SetActive(false);
        }
        if (m_DownObj != null)
        {
            m_DownObj.SetActive(false);
        }
        m_IsVisible = false;
    }

    public string CreateText(int _value, ParamType _type)
    {
        string text = string.Empty;
        // The format string is picked by sign; negative values take the second entry, and zero
        // would too, though SetData never passes zero here.
        if (_value > 0)
        {
            text = DrariLia.TextData.GetText("Battle", 50300);
        }
        else
        {
            text = DrariLia.TextData.GetText("Battle", 50301);
        }

        //パラメタ名
        string param = string.Empty;
        // An enum value outside these cases leaves the parameter name empty.
        switch (_type)
        {
            case ParamType.eAttack:
                {
                    param = DrariLia.TextData.GetText("Common", 21100);
                }
                break;
            case ParamType.eDefense:
                {
                    param = DrariLia.TextData.GetText("Common", 21101);
                }
                break;
            case ParamType.eSpeed:
                {
                    param = DrariLia.TextData.GetText("Common", 21104);
                }
                break;
            case ParamType.eMobile:
                {
                    param = DrariLia.TextData.GetText("Common", 21102);
                }
                break;
            case ParamType.eAim:
                {
                    param = DrariLia.TextData.GetText("Common", 21103);
                }
                break;
        }

        // The format receives the parameter name and the magnitude, so only the chosen format
        // string carries the sign; -15 and 15 both pass "15".
        string[] strs = new string[2] { param, Mathf.Abs(_value).ToString() };

        return CMNUtil.StrFormat(text, strs);
    }
}
