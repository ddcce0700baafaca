/*
 * Makes its game object clickable in Start and passes each click, with itself, to the MainPanel
 * given through SetMainPanel.
 */
using UnityEngine;

public class CollectImageItem : MonoBehaviour
{
    private MainPanel m_mainPanel;

    public int pNum { get; set; }

    void Start()
    {
        this.gameObject.AddComponent<UIButton>().OnBindEventClick(Click);
    }

    public void SetMainPanel(MainPanel _script)
    {
        m_mainPanel = _script;
    }

    private void Click(GameObject _obj)
    {
        m_mainPanel.ClickCollectItem(this);
    }
}
