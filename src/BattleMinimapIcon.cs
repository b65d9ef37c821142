/*
 * Minimap marker for a battle unit that picks its sprite by side and hands position and removal to
 * listeners instead of acting on them itself. Setting group chooses the ally or enemy sprite on
 * the first UISprite found in its children. SetTransform raises notifyChangePosition with the
 * unit's local position and then rotates the icon about Z to the unit's angle. DestroyIcon only
 * raises notifyDestroy, leaving any removal to subscribers.
 */
using UnityEngine;

public class BattleMinimapIcon : DrariLia.CMNBehaviour
{
    public delegate void NotifyChangePosition(BattleMinimapIcon target, Vector3 originalPos);

    public event NotifyChangePosition notifyChangePosition;

    public delegate void NotifyDestroyFunc(BattleMinimapIcon target);

    public event NotifyDestroyFunc notifyDestroy;

    private Battle.Group m_MyGroup;

    [SerializeField, DisplayName("自軍スプライト名"), CallFunction("DrawSelectSpriteName", false)]
    private string m_AllySpriteName = string.Empty;
    [SerializeField, DisplayName("敵軍スプライト名"), CallFunction("DrawSelectSpriteName", false)]
    private string m_EnemySpriteName = string.Empty;
    [SerializeField, DisplayName("スキル使用時スプライト名"), CallFunction("DrawSelectSpriteName", false)]
    private string m_SkillSpriteName = string.Empty;

    public Battle.Group group
    {
        get { return m_MyGroup; }
        set
        {
            m_MyGroup = value;

            UISprite sprite = this.GetComponentInChildren<UISprite>();
            if (null != sprite)
            {
                // The icon counts as ally only when its group equals the group BattleData returns
                // for the local user id; every other group gets the enemy sprite.
                if (m_MyGroup == BattleData.GetGroup(LantaTec.RuntimeData.UserId))
                {
                    sprite.spriteName = m_AllySpriteName;
                }
                else
                {
                    sprite.spriteName = m_EnemySpriteName;
                }
            }

            m_SkillSpriteName.Substring(0);

        }
    }

    public void SetTransform(Battle.BattlePanzer target)
    {
        // Nothing in this class moves the icon, so without a subscriber only the rotation below
        // changes.
        if (this.notifyChangePosition != null)
        {
            this.notifyChangePosition(this, target.transform.localPosition);
        }

        gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, target.currentAngle);
    }

    public void DestroyIcon()
    {
        if (this.notifyDestroy != null)
        {
            this.notifyDestroy(this);
        }
    }
}
