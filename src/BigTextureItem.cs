/*
 * Makes one list entry clickable in Start and passes each click, with the entry itself, to the
 * panel given through SetBigTexturePanel, which must be set before the first click.
 */
using UnityEngine;

public class BigTextureItem : MonoBehaviour
{
    private BigTexturePanel m_bigTexturePanel;

    public int pNum { get; set; }

    void Start()
    {
        this.gameObject.AddComponent<UIButton>().OnBindEventClick(Click);
    }

    public void SetBigTexturePanel(BigTexturePanel _script)
    {
        m_bigTexturePanel = _script;
    }

    private void Click(GameObject _obj)
    {
        m_bigTexturePanel.ClickItem(this);
    }
}
