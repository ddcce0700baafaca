/*
 * Makes its object a button that hands this item, carrying pNum, to MainPanel.ClickItem when
 * tapped; SetMainPanel must be called first.
 */
using UnityEngine;

public class MainImageItem : MonoBehaviour {

    MainPanel m_mainPanel;
    public int pNum
    {
        get;
        set;
    }
	void Start ()
    {
        gameObject.AddComponent<UIButton>().OnBindEventClick(Click);	
	}
    public void SetMainPanel(MainPanel _script)
    {
        m_mainPanel = _script;
    }

    void Click(GameObject _obj)
    {
        m_mainPanel.ClickItem(this);
    }


}
