/*
 * Builds and runs a 3D paint-by-number model. Init creates a parent object and one Grid cube per
 * data item for the current model name. Each cube gets a gray material copy, a PixelModelItem
 * holding its target colour, and a number material based on the order in which that colour first
 * appears. Colours saved in PlayerData are then restored. ScaleModel, RotModel and
 * MoveCreateParent change only the parent transform and the number labels' alpha. Recycle saves
 * each cell's data, resets the pose, captures a 512 by 512 snapshot with CaptrueCamera, and
 * destroys the model and this object. SetCreateNum and IsReset must be called before Init, because
 * Init reads both values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using DG;

public class PixelFillingModel : MonoBehaviour
{
	/// <summary>
	/// Current uniform scale of the model, kept between m_fMinScaleFactor and m_fMaxScaleFactor by
	/// ScaleModel.
	/// </summary>
	private float m_fScaleFactor = 1.0f;		//缩放数值
	private float m_fMinScaleFactor;
	private float m_fMaxScaleFactor = 4.0f;
	private GameObject m_model;				//模型
	private string m_strModelName = "2000";
	private Material m_materialColor;		//彩色材质
	private Material m_materialGray;		//灰色材质
	private List<MeshRenderer> m_lstModelMeshRender;		//所有格子的meshrender
	private bool m_bIsReset;				//是否开始还原
	private List<Color> m_lstColor;			//颜色列表
	private Dictionary<Color, int> m_dicColorSetNum;			//颜色对应数据
	private Camera m_camera;
	public Camera pCamera{
		get{ return m_camera;}
	}
	private GameObject m_camera3d;
	private GameObject m_BG;
	private bool m_bIsFirstRot;

	private Dictionary<int, Material> m_dicNumMaterial;

	private List<MeshRenderer> m_lstNumMR;
	private List<GameObject> m_lstFrameObj;

	public List<Color> pLstColor{
		get{ return m_lstColor;}
	}

	private  Vector3 m_modelInitAngles;
	public bool m_bIsMoveModelAngle;

	private List<Model3DDataItem> m_GridData;


	private int allModelCube;
	public int p_allModelCube
	{
		get{ return allModelCube;}
	}

	public void Init()
	{
		m_dicNumMaterial = new Dictionary<int, Material>();
		// Only numbers 1 to 30 get materials, so a model with more than 30 distinct colours has no
		// material for its higher numbers and the lookup further down throws.
		for(int i = 1; i <= 30; i ++)
		{
			m_dicNumMaterial.Add (i,  Resources.Load<Material> ("3D/Material/Num" + i));
		}

		m_lstNumMR = new List<MeshRenderer>();
		m_lstFrameObj = new List<GameObject>();
		m_BG = GameObject.Find("UICamera/Canvas/BG");
		m_BG.SetActive(false);
		m_model =  new GameObject(m_strModelName);
		m_model.transform.position = new Vector3 (0, 0, 10f);
		Vector3 scaleData = JsonLoad.Instance.pDicModel3DData [m_strModelName].GetScale ();
		m_model.transform.localScale = scaleData;
		m_fScaleFactor = scaleData.x;
		m_fMinScaleFactor = scaleData.x;
		// The scale loaded from JSON is the minimum, and the maximum is four times it; for
		// example, 0.5 allows a range of 0.5 to 2.0.
		m_fMaxScaleFactor = m_fScaleFactor * 4;
		m_lstColor = new List<Color>();
		m_dicColorSetNum = new Dictionary<Color, int>();
		m_camera3d = GameObject.Find("3DCamera");
		if(m_camera3d == null)
		{
			m_camera3d = Instantiate(Resources.Load("3D/3DCamera")) as GameObject;
			m_camera3d.name = "3DCamera";
			m_camera3d.transform.position = new Vector3(0, 0 , -1);
		}
		m_camera3d.SetActive(true);
		m_camera = m_camera3d.GetComponent<Camera>();
		m_materialColor = Resources.Load<Material> ("3D/Material/101");
		m_materialGray = Resources.Load<Material> ("3D/Material/102");
		int cubeLV = 0;
		Object obj = Resources.Load ("3D/Grid");

		m_GridData = new List<Model3DDataItem>();
		//读取存档用来还原数据
		Model3DData save3Ddata = PlayerData.Instance.GetSave3DData(m_strModelName);

		// The shared finish counter starts at the cube count, and PixelModelItem decrements it as
		// each cube is completed.
		allModelCube = JsonLoad.Instance.pDicModel3DData [m_strModelName].lstModel3DDataItem.Count;
		PixelManage.Instance.pFinishColorNum = allModelCube;
		for(int i = 0; i < allModelCube; i ++)
		{
			Model3DDataItem model3DDataItem = JsonLoad.Instance.pDicModel3DData [m_strModelName].lstModel3DDataItem [i];
			GameObject newGrid = Instantiate(obj) as GameObject;
			newGrid.name = model3DDataItem.name;
			newGrid.transform.SetParent (m_model.transform);
			newGrid.transform.localPosition = model3DDataItem.GetPos ();
			newGrid.transform.localScale = Vector3.one;
			MeshRenderer meshRender = newGrid.GetComponent<MeshRenderer>();
			// Each cube gets its own material copy, so tinting one cube's material never changes
			// the others.
			meshRender.material = Instantiate(m_materialGray);
			PixelModelItem pixelModelItem = newGrid.AddComponent<PixelModelItem>();
			pixelModelItem.meshRenderer = meshRender;
			pixelModelItem.SetMaterialColor(Instantiate(m_materialColor));
			Color color = model3DDataItem.GetColor();
			pixelModelItem.SetFinishColor(color);
			pixelModelItem.SetColor(color);
			pixelModelItem.m_strImageName = m_strModelName;
			// Numbers follow the order in which colours first appear; for the colours red, blue,
			// red, red is 1, blue is 2, and the third cube shows 1.
			if(m_lstColor.Contains (color) == false)
			{
				m_lstColor.Add (color);
				cubeLV ++;
				m_dicColorSetNum.Add (color, cubeLV);
			}
			int num = m_dicColorSetNum [color];

			// The Grid prefab must have children named Num and Frame, or these lookups fail.
			GameObject numObj = newGrid.transform.Find ("Num").gameObject;
			MeshRenderer numMR = numObj.GetComponent<MeshRenderer> ();
			numMR.material = Instantiate (m_dicNumMaterial [num]);

			m_lstNumMR.Add (numMR);

			m_lstFrameObj.Add (newGrid.transform.Find ("Frame").gameObject);

			m_GridData.Add (model3DDataItem);

			pixelModelItem.m_Model3DDataItem = m_GridData [m_GridData.Count - 1];

			// Saved items are matched by index i, so the save must list cubes in the same order.
			// Restoring is skipped when IsReset was set, and for cells whose saved colour string
			// equals this fixed value.
			if(save3Ddata != null && m_bIsReset == false && "0.588|0.588|0.588|1" != save3Ddata.lstModel3DDataItem[i].nowColor)
			{
				pixelModelItem.meshRenderer.material = m_materialColor;
				Color saveColor = GetColor (save3Ddata.lstModel3DDataItem [i].nowColor);
				pixelModelItem.meshRenderer.material.SetColor ("_Color", saveColor);
				m_GridData [m_GridData.Count - 1].nowColor = save3Ddata.lstModel3DDataItem [i].nowColor;
				// Marks the cell finished, and decrements the counter, only when the restored
				// colour equals its target.
				pixelModelItem.IsRealColor (saveColor);
			}

		}
		// Number labels start fully transparent.
		SetAlphaText (0);
		m_modelInitAngles = new Vector3 (340, 45, 340);
		m_model.transform.eulerAngles = m_modelInitAngles;
	}

	private Color GetColor(string _color)
	{
		// Expects four '|'-separated floats as r|g|b|a, written with '.' whatever the locale; any other
		// shape fails to parse.
		string[] str = _color.Split ('|');

		Color color = new Color (float.Parse(str [0], CultureInfo.InvariantCulture), float.Parse(str [1], CultureInfo.InvariantCulture), float.Parse(str [2], CultureInfo.InvariantCulture), float.Parse(str [3], CultureInfo.InvariantCulture));
		return color;
	}

	public void SetCreateNum(int _id)
	{
		m_strModelName = _id.ToString();
	}

	public void IsReset(bool _reset)
	{
		m_bIsReset = _reset;
	}

	/// <summary>
	/// 缩放模型
	/// </summary>
	/// <param name="_value">Value.</param>
	public void ScaleModel(float _value)
	{
		m_fScaleFactor += _value;
		// Clamp to the range set in Init. Alpha stays 0 up to a scale of 0.6; above that it is
		// scale minus 0.6, so a scale of 1.1 gives 0.5.
		if(m_fScaleFactor <= m_fMinScaleFactor)
		{
			m_fScaleFactor = m_fMinScaleFactor;
		}
		if(m_fScaleFactor >= m_fMaxScaleFactor)
		{
			m_fScaleFactor = m_fMaxScaleFactor;
		}
		
		if(m_fScaleFactor <= 0.6f)
		{
			SetAlphaText (0);
		}
		else
		{
			SetAlphaText (Mathf.Abs (0.6f - m_fScaleFactor));
		}
		m_model.transform.localScale = new Vector3 (m_fScaleFactor, m_fScaleFactor, m_fScaleFactor);
	}

	/// <summary>
	/// 旋转模型
	/// </summary>
	public void RotModel()
	{
		// Horizontal mouse movement turns the model about world Y, negated; vertical movement
		// turns it about world X. Both are scaled by 3.
		float h  = -3 * Input.GetAxis ("Mouse X");
		float v = 3 * Input.GetAxis ("Mouse Y");
		m_model.transform.Rotate (new Vector3 (v, h , 0), Space.World);
	}

	public void Recycle()
	{
		// The save runs first, while m_GridData still holds the current colours.
		SaveData ();
		m_model.transform.eulerAngles = m_modelInitAngles;
		m_model.transform.localScale = Vector3.one * m_fMinScaleFactor;
		// Hides every number and frame so the snapshot shows only the coloured cubes. The two
		// lists were filled in step in Init, so they have the same length.
		for(int i = 0; i < m_lstNumMR.Count; i ++)
		{
			m_lstNumMR[i].gameObject.SetActive (false);
			m_lstFrameObj [i].SetActive (false);
		}
		CaptrueCamera captureCamera = new CaptrueCamera();
		GameObject photographCamera = Instantiate(Resources.Load("3D/PhotographCamera")) as GameObject;
		photographCamera.transform.position = new Vector3 (0, 0, -1);
		Camera camera = photographCamera.GetComponent<Camera> ();
		camera.orthographic = true;
		string strOrthographicSize = JsonLoad.Instance.pDicModel3DData [m_strModelName].orthographicSize;
		// Falls back to 3 when the data gives no orthographic size.
		float orthographicSize = 3;
		if(!string.IsNullOrEmpty(strOrthographicSize))
		{
			orthographicSize = float.Parse (strOrthographicSize, CultureInfo.InvariantCulture);
		}

		camera.orthographicSize = orthographicSize;
		// The folder ends with '/' because CaptureScreen appends the name directly.
		captureCamera.CaptureScreen (camera, new Rect (0, 0, 512, 512), Application.persistentDataPath + "/" + "3D" +"/" + "Textures3D" + "/", m_strModelName);
		Destroy (photographCamera);
		m_BG.SetActive(true);
		m_camera3d.SetActive(false);
		Destroy (m_model);
		// Destroying its own GameObject ends this instance; a new model needs a new component and
		// another Init.
		Destroy (gameObject);
	}

	private void AlphaPixelItemText()
	{
		// Maps the scale onto 0..1; with min 1 and max 4, a scale of 2.5 gives 0.5.
		float alpha = (m_fScaleFactor - m_fMinScaleFactor) / (m_fMaxScaleFactor - m_fMinScaleFactor);
		if(alpha <= 0)
		{
			alpha = 0;
		}
		SetAlphaText (alpha);
	}

	public void MoveCreateParent(Vector3 _pos)
	{
		// Panning is scaled by half the zoom, so at a scale of 2 the model moves by exactly _pos.
		m_model.transform.position += _pos * (m_fScaleFactor * 0.5f);
	}
	private void SetAlphaText(float _alpha)
	{
		for(int i = 0; i < m_lstNumMR.Count; i ++)
		{
			m_lstNumMR [i].material.SetFloat ("_Alpha", _alpha);
		}
	}

	private void ResetModelAngles()
	{
		m_bIsMoveModelAngle = true;
	}

	private void ModelAnglesLogic()
	{
		if(m_bIsMoveModelAngle)
		{
			// Eases towards the initial angles at a rate of deltaTime * 8, and stops once the
			// Euler angles are within 0.05 of the target.
			m_model.transform.rotation = Quaternion.Lerp (m_model.transform.rotation, Quaternion.Euler(m_modelInitAngles), Time.deltaTime * 8);
			if(Vector3.Distance(m_model.transform.eulerAngles, m_modelInitAngles) < 0.05f)
			{
				m_bIsMoveModelAngle = false;
			}
		}
	}

	private void Start()
	{
	}
	
	private void Update()
	{

		if(Input.GetKeyDown(KeyCode.H))
		{
			ResetModelAngles();
		}

		ModelAnglesLogic();
	}

	/// <summary>
	/// 保存数据
	/// </summary>
	private void SaveData()
	{
		// Builds a fresh record with the model name and every cell's current item, then writes it
		// through PlayerData.
		Model3DData model3Ddata = new Model3DData ();
		model3Ddata.name = m_strModelName;
		model3Ddata.lstModel3DDataItem = new List<Model3DDataItem> ();

		for(int i = 0; i < m_GridData.Count; i ++)
		{
			model3Ddata.lstModel3DDataItem.Add (m_GridData [i]);
		}
		PlayerData.Instance.SetSave3DData (model3Ddata);
		PlayerData.Instance.Save ();
	}
}
