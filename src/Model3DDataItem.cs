using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class Model3DDataItem {
	public string name;
	public string strColor;
	public string pos;
	public string nowColor="0.588|0.588|0.588|1";

	private List<float> m_lstColorValue;
	private List<float> m_lstPosValue;

	public Model3DDataItem(){
	}

	/// <summary>
	/// Parses strColor once as "r|g|b|a" and caches it; later calls reuse the cached values until
	/// SetColor sets a new colour.
	/// </summary>
	public Color GetColor(){
		if(m_lstColorValue == null){
			m_lstColorValue = new List<float>();
			string[] strArr = strColor.Split('|');
			for(int i=0;i<strArr.Length;i++){
				m_lstColorValue.Add(float.Parse(strArr[i], CultureInfo.InvariantCulture));
			}
		}
		// The fourth parsed value is not used, so the returned alpha is always 1.
		return new Color(m_lstColorValue[0],m_lstColorValue[1],m_lstColorValue[2],1);
	}

	public void SetColor(Color _color){
		m_lstColorValue = null;
		strColor = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}", _color.r, _color.g, _color.b, _color.a);
	}

	public void SetNowColor(Color _color){
		nowColor = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}|{3}", _color.r, _color.g, _color.b, _color.a);
	}

	/// <summary>
	/// Parses pos once as "x|y|z" and caches the result until SetPos.
	/// </summary>
	public Vector3 GetPos(){
		if(m_lstPosValue == null){
			m_lstPosValue = new List<float>();
			string[] strArr = pos.Split('|');
			for(int i=0;i<strArr.Length;i++){
				m_lstPosValue.Add(float.Parse(strArr[i], CultureInfo.InvariantCulture));
			}
		}
		return new Vector3(m_lstPosValue[0],m_lstPosValue[1],m_lstPosValue[2]);
	}

	public void SetPos(Vector3 _pos){
		m_lstPosValue = null;
		pos = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", _pos.x, _pos.y, _pos.z);
	}
}
