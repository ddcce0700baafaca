/*
 * UI cell in a 2D paint-by-number grid. It keeps an initial, a target and a shown colour on its
 * Image, and tracks three flags: selected, filling and finished. SetText picks its number label,
 * and neighbouring cells are collected when its Col child's trigger reports them. SetColor and
 * SetColorControl both mark the cell finished when the colour equals the target. SetColorControl
 * also ignores cells that are already finished, and shows a wrong colour at half alpha with a
 * vibration. The selection highlight only applies to cells that are neither finished nor filling.
 * Recycle clears everything so the cell can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using DG;
using DG.Tweening;
using UnityEngine.UI;

public class PixelItem : MonoBehaviour {

	private PixelFillingColor m_pixelFillingColor;
	private Image m_image;
	private RectTransform m_rectTransform;
	private List<Image> m_lstTextNum;
	private Image m_textImage;
	private Color m_finishColor;
	private Color m_initColor;
	private bool m_bIsFilling;
	private bool m_bIsSelect;
	private bool m_bIsFinish;

	private List<PixelItem> m_lstNearItem;

	public Color pFinishColor{
		get{ return m_finishColor;}
	}

	public List<PixelItem> pLstNearItem{
		get{ return m_lstNearItem;}
	}

	private GameObject m_textObj;

	private void Start ()
	{
		if(m_image == null)
		{
			m_image = GetComponent<Image>();
		}
		m_rectTransform = GetComponent<RectTransform>();
		// The square collider takes its side from the rect width and has zero depth.
		GetComponent<BoxCollider> ().size = new Vector3 (1,1,0) * m_rectTransform.sizeDelta.x;
		UIButton uibtn = gameObject.AddComponent<UIButton>();
		uibtn.OnBindEventClick (Click);
	}

	public void ActiveCol(bool _b)
	{
		if(m_lstNearItem == null)
		{
			m_lstNearItem = new List<PixelItem>();
		}
		// The neighbour list is emptied on every call, so after Col is re-enabled its triggers
		// rebuild the list from scratch.
		m_lstNearItem.Clear ();
		transform.Find ("Col").gameObject.SetActive (_b);
	}

	/// <summary>
	/// 设置初始化颜色
	/// </summary>
	/// <param name="_color">Color.</param>
	public void SetInitColor(Color _color)
	{
		m_initColor = _color;
	}

	/// <summary>
	/// 设置颜色初始化流程
	/// </summary>
	/// <param name="_color">Color.</param>
	public void SetColor(Color _color)
	{
		if(m_image == null)
		{
			m_image = GetComponent<Image>();
		}
		if(m_finishColor == _color)
		{
			if(m_textObj != null)
			{
				m_textObj.SetActive(false);
			}
			m_bIsFinish = true;
		}
		if(m_initColor != _color)
		{
			m_bIsFilling = true;
		}
		m_image.color = _color;
	}

	public void SetFinishColor(Color _color)
	{
		m_finishColor = _color;
	}

	public void SetColorControl(Color _color)
	{
		if(m_bIsFinish)
		{
			return;
		}
		if(m_finishColor == _color)
		{
			if(m_textObj != null)
			{
				m_textObj.SetActive(false);
			}
			m_bIsFinish = true;
		}
		else
		{
			if(m_initColor != _color)
			{
				m_bIsFilling = true;
			}
			// A wrong colour is shown at half alpha, and GetImageColor returns that dimmed colour
			// while the cell is filling.
			_color.a = 0.5f;
			Handheld.Vibrate ();
		}
		m_image.color = _color;
	}

	/// <summary>
	/// Order of priority: the target colour once finished, then the shown colour while filling,
	/// then the initial colour while selected, then the shown colour.
	/// </summary>
	public Color GetImageColor()
	{
		if(m_bIsFinish)
		{
			return m_finishColor;
		}
		if(m_bIsFilling)
		{
			return m_image.color;
		}
		if(m_bIsSelect)
		{
			return m_initColor;
		}
		return m_image.color;
	}

	public void SetText(int _num)
	{
		// Numbers above 30 are ignored. The label is chosen only once, because the list stays
		// non-null afterwards even when no child matched, until Recycle clears it.
		if(_num > 30) return;
		if (m_lstTextNum == null)
		{
			m_lstTextNum = new List<Image>();
			for (int j = 0; j < transform.childCount; j ++)
			{
				Transform trasChild = transform.GetChild (j);
				if (trasChild.name == _num.ToString ()) 
				{
					trasChild.gameObject.SetActive (true);
					m_textObj = trasChild.gameObject;
					m_lstTextNum.Add (trasChild.GetComponent<Image> ());
					for (int i = 0; i < trasChild.childCount; i++) {
						m_lstTextNum.Add (trasChild.GetChild (i).GetComponent<Image> ());
					}
				}
			}
		}
	}

	/// <summary>
	/// 设置字体颜色
	/// </summary>
	/// <param name="_alpha">Alpha.</param>
	public void SetAlphaText(float _alpha)
	{
		if(m_lstTextNum != null)
		{
			for(int i = 0; i < m_lstTextNum.Count; i ++)
			{
				Color color = m_lstTextNum[i].color;
				// Clamps to the range 0 to 1.
				if(_alpha >= 1)
				{
					_alpha = 1;
				}
				if(_alpha <= 0)
				{
					_alpha = 0;
				}
				color.a = _alpha;
				m_lstTextNum[i].color = color;
			}
		}
	}

	public void SetSelectColor()
	{
		if(m_bIsFinish)
		{
			return;
		}
		if(m_bIsFilling)
		{
			return;
		}
		m_bIsSelect = true;
		Color selectColor = m_initColor;
		// The chained assignment lowers b by 0.1 and copies that value to r and g; an initial
		// colour of (1, 0.5, 0.8) becomes gray (0.7, 0.7, 0.7).
		selectColor.r = selectColor.g = selectColor.b -= 0.1f;
		m_image.color = selectColor;
	}

	public void ResetSelectColor()
	{
		if(m_bIsFinish)
		{
			return;
		}
		if(m_bIsFilling)
		{
			return;
		}
		m_bIsSelect = false;
		m_image.color = m_initColor;
	}

	public void AddNearItem(PixelItem _item)
	{
		if(m_lstNearItem == null)
		{
			m_lstNearItem = new List<PixelItem>();
		}
		m_lstNearItem.Add (_item);
	}

	public void SetPixelFillingColor(PixelFillingColor _script)
	{
		m_pixelFillingColor = _script;
	}

	private void Click(GameObject _obj)
	{
		// A click cancels whichever prop mode is pending, checking range change first.
		if(PropFunction.pIsUseRangeChange)
		{
			PropFunction.pIsUseRangeChange = false;
		}
		else if(PropFunction.pIsUseRangeBomb)
		{
			PropFunction.pIsUseRangeBomb = false;
		}
	}

	public void Finish()
	{
		SetColorControl(m_finishColor);
	}

	/// <summary>
	/// Resets the cell so it can be reused: the label is hidden and forgotten for SetText to choose
	/// again, the state flags and the neighbour list are cleared, and the cell is hidden and detached.
	/// </summary>
	public void Recycle()
	{
		if(m_textObj != null)
		{
			m_textObj.SetActive(false);
		}
		m_textObj = null;
		m_lstTextNum = null;
		m_bIsFinish = m_bIsFilling = m_bIsSelect = false;
		ActiveCol (false);
		gameObject.SetActive (false);
		transform.SetParent (null);
	}

	public void SetSprite()
	{

	}
}
