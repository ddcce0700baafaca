/*
 * Shows one numbered palette swatch and makes it a button. Tapping it makes its colour the current
 * paint colour, selects its number in 2D mode, and moves the highlight frame to it via
 * ColorPanel.CloseActiveFrame. ColorPanel calls the setters right after instantiation, before
 * Start has run, so each setter fetches the component it needs if it is still null. SetFinish
 * marks the colour done, after which taps are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ColorItem : MonoBehaviour {
    private ColorPanel m_colorPanel;
    private Image m_image;
    private RectTransform m_rectTransform;
    private Text m_text;
    private Color m_color;
    private int m_iSelectNum;
    private GameObject m_frameObj;
    private GameObject m_finishObj;
    private GameObject m_numObj;

    bool m_bIsFinish;

	void Start ()
    {
        if(m_image == null)
        {
            m_image = this.GetComponent<Image>();
        }
        if(m_rectTransform == null)
        {
            m_rectTransform = this.GetComponent<RectTransform>();
        }
        if(m_text == null)
        {
            m_text = this.transform.Find("Text").GetComponent<Text>();
        }
        if(m_frameObj == null)
        {
            m_frameObj = transform.Find("frame").gameObject;
        }
        if(m_finishObj == null)
        {
            m_finishObj = transform.Find("Finish").gameObject;
        }

        m_finishObj.SetActive(false);

        
        m_bIsFinish = false;

        gameObject.AddComponent<UIButton>().OnBindEventClick(Click);
	}

    public void SetColorPanel(ColorPanel _colorPanel)
    {
        m_colorPanel = _colorPanel;
    }
    public void SetPos(Vector3 _pos)
    {
        if(m_rectTransform == null)
        {
            m_rectTransform = this.GetComponent<RectTransform>();
        }
        m_rectTransform.localPosition = _pos;
    }
    public void SetColor(Color _color)
    {
        if(m_image == null)
        {
            m_image = this.GetComponent<Image>();
        }
        m_image.color = _color;
        m_color = _color;
    }

    public void ActiveFrame(bool _b)
    {
        if(m_frameObj == null)
        {
            m_frameObj = transform.Find("frame").gameObject;
        }
        m_frameObj.SetActive(_b);
        if(_b)
        {
            // Enlarges the number on the selected swatch by 1.4.
            m_text.transform.localScale = Vector3.one * 1.4f;
        }
        else
        {
            m_text.transform.localScale = Vector3.one;
        }
    }

    public void SetText(int _num)
    {
        if(m_text == null)
        {
            m_text = this.transform.GetChild(0).GetComponent<Text>();
        }
        m_text.text = _num.ToString();
        m_iSelectNum = _num;
    }
    public void SetTextColor()
    {
        Color c = m_image.color;
        // Sum of the channels scaled to 0..765; below 200 counts as dark, e.g. (0.2, 0.2, 0.2)
        // gives 153 and white text, otherwise the text colour is left alone. Needs SetColor and
        // SetText to have run first.
        float a = (c.r + c.g + c.b) * 255;
        if(a < 200)
        {
            m_text.color = Color.white;
        }
    }

    public void SetFinish()
    {
        m_bIsFinish = true;
        m_finishObj.SetActive(true);
        Color c = m_image.color;
        float a = (c.r + c.g + c.b) * 255;
        // The same darkness test chooses which of two check textures to show.
        if(a < 200)
        {
            m_finishObj.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/ColorPanel/yesW");
        }
        else
        {
            m_finishObj.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/ColorPanel/yesB");
        }
        m_text.gameObject.SetActive(false);
    }

    void Click(GameObject _obj)
    {
        if(m_bIsFinish)
            return;
        // Order matters: CloseActiveFrame clears every frame, this one included, before
        // ActiveFrame(true) re-enables it.
        m_colorPanel.pPixelManage.pClickColor = m_color;
        if(PixelManage.Instance.pPixelModelType == PixelModelType.D2)
        {
            m_colorPanel.pPixelManage.pPixelFillingColor.SelectPixelColorItem(m_iSelectNum);
        }
        m_colorPanel.CloseActiveFrame();
        ActiveFrame(true);
    }


}
