/*
 * One cube of the 3D model. It tints its renderer, holds its target colour, and on a matching
 * SetColorControl switches to its own colour material. It then marks itself finished, hides Num
 * and Frame, and decrements the shared PixelManage counter, showing the finish image when the
 * counter reaches zero. While the range-change prop is active, a call spreads the fill instead:
 * pixelCube completes nearby cubes that share the target colour and repeats from each cube that
 * becomes finished. Colour changes are passed to m_Model3DDataItem through SetNowColor, which the
 * model later saves.
 */
using UnityEngine;

public class PixelModelItem : MonoBehaviour
{
	public Color color;
	private bool m_bIsFirstInit;
	private Material m_materialColor;
	private Color m_finishColor;
	private bool m_bIsFinish;
	public MeshRenderer meshRenderer;
	public string m_strImageName;
	private GameObject m_numObj;
	private bool b_pixel;

	public Model3DDataItem m_Model3DDataItem;

	private void Start()
	{
		m_bIsFirstInit = true;
		b_pixel = false;
		m_numObj = transform.Find ("Num").gameObject;
	}

	/// <summary>
	/// 显示模型
	/// </summary>
	public void Refresh()
	{
		if(meshRenderer != null)
		{
			meshRenderer.sharedMaterial.SetColor ("_Color", color);
		}
	}

	/// <summary>
	/// 设置颜色
	/// </summary>
	/// <param name="_color">Color.</param>
	public void SetColor(Color _color)
	{
		color = _color;
		meshRenderer.sharedMaterial.SetColor ("_Color", color);
	}

	/// <summary>
	/// 设置模型的完成颜色
	/// </summary>
	/// <param name="_color">Color.</param>
	public void SetFinishColor(Color _color)
	{
		m_finishColor = _color;
	}

	/// <summary>
	/// 设置彩色材质
	/// </summary>
	/// <param name="_m">M.</param>
	public void SetMaterialColor(Material _m)
	{
		m_materialColor = _m;
	}

	/// <summary>
	/// 设置3D模型的颜色，并检测是否完成
	/// </summary>
	/// <param name="_color">Color.</param>
	public void SetColorControl(Color _color)
	{
		if(m_bIsFinish)
		{
			return;
		}
		// The prop flag is cleared before spreading, so the SetColorControl calls made by
		// pixelCube take the normal path.
		if (PropFunction.pIsUseRangeChange) {
			PropFunction.pIsUseRangeChange = false;
			pixelCube ();
			return;
		}
		if(_color != m_finishColor)
		{
			return;
		}
		// The cube switches from its gray copy to its colour material only the first time.
		if(m_bIsFirstInit && m_materialColor != null)
		{
			meshRenderer.material = m_materialColor;
			m_bIsFirstInit = false;
		}
		if(m_finishColor == _color)
		{
			m_bIsFinish = true;
			m_numObj.SetActive (false);
			GetFrameObj ().SetActive (false);
			// The counter is shared by all cubes; the one that brings it to zero shows the finish
			// image under UICamera/Canvas.
			PixelManage.Instance.pFinishColorNum -- ;
			if(PixelManage.Instance.pFinishColorNum == 0)
			{
				Transform traCanvas = GameObject.Find ("UICamera/Canvas").transform;
				GameObject finishObj = traCanvas.transform.Find ("ColorPanel/FinishIma").gameObject;
				finishObj.SetActive (true);
			}
		}
		else
		{
			_color.r += 0.2f;
			_color.g += 0.2f;
			_color.b += 0.2f;
			if(PlayerData.Instance.pErrorVibrate == 1)
			{
				Handheld.Vibrate ();
			}
		}
		color = _color;
		m_Model3DDataItem.SetNowColor (_color);
		meshRenderer.material.SetColor ("_Color", _color);
		PlayerData.Instance.SetUseImageName (m_strImageName);
	}

	/// <summary>
	/// 设置真是颜色
	/// </summary>
	/// <param name="_color">Color.</param>
	public void IsRealColor(Color _color)
	{
		// Used when restoring a save. It decrements the counter but, unlike SetColorControl, never
		// shows the finish image.
		if(m_finishColor == _color)
		{
			m_bIsFinish = true;
			PixelManage.Instance.pFinishColorNum -- ;
			GetNumObj().SetActive (false);
			GetFrameObj ().SetActive (false);

		}
	}

	private GameObject GetNumObj()
	{
		if(m_numObj == null)
		{
			m_numObj = transform.Find ("Num").gameObject;
		}
		return m_numObj;
	}

	/// <summary>
	/// 获得框的物体
	/// </summary>
	/// <returns>The frame object.</returns>
	private GameObject GetFrameObj()
	{
		return transform.Find ("Frame").gameObject;
	}

	private void pixelCube()
	{
		b_pixel = true;
		Collider[] cols = Physics.OverlapSphere(transform.position, 0.6f , LayerMask.NameToLayer("Everything"));
		if(cols.Length > 0)
		{
			for(int i = 0; i < cols.Length; i ++)
			{
				PixelModelItem pixelModelItem = cols [i].gameObject.GetComponent<PixelModelItem> ();
				if (pixelModelItem.m_finishColor == m_finishColor) 
				{
					pixelModelItem.SetColorControl (m_finishColor);
					// b_pixel marks a cube that has already spread the fill, so each cube spreads
					// it at most once.
					if (pixelModelItem.m_bIsFinish && !pixelModelItem.b_pixel) 
					{
						pixelModelItem.pixelCube ();
						pixelModelItem.b_pixel = true;
					}
				}
			}
		}
	}
}
