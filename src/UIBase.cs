/*
 * Base for panels: Show asks UIManage to ResetParent by object name, then activates; Hide
 * deactivates.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public virtual void Init()
    {

    }

    public virtual void Show()
    {
        UIManage.Instance.ResetParent(gameObject.name);
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
