/*
 * Links one pixel to its up to four grid neighbours by building "x-y" keys and looking them up in
 * the owning PixelFillingColor's dictionary; pixels without a matching key are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class PixelColorItem {
	public PixelFillingColor pPixelFillingColor;
	public Color finishColor;
	public Color initColor;
	public int x;
	public int y;
	public string key;
	public List<PixelColorItem> pLstNearItem;

	public PixelColorItem(){}

	public void SetNearItem(){
		string strKey = string.Empty;
		int nX = x -1;
		if(nX>=0){
			strKey = nX +"-" +y;
			SetPixelColorItem(strKey);
		}
		// There is no upper-bound check, because a key past the grid edge is simply absent from
		// the dictionary.
		nX = x +1;
		strKey = nX +"-" +y;
		SetPixelColorItem(strKey);

		int nY = y-1;
		if(nY>=0){
			strKey = x +"-" +nY;
			SetPixelColorItem(strKey);
		}
		nY = y+1;
			strKey = x +"-" +nY;
			SetPixelColorItem(strKey);
	}

	/// <summary>
	/// Calling SetNearItem again appends the same neighbours a second time.
	/// </summary>
	void SetPixelColorItem(string _key){
		if(pLstNearItem == null){
			pLstNearItem = new List<PixelColorItem>();
		}
		if(pPixelFillingColor.pDicColorItem.ContainsKey(_key)){
			pLstNearItem.Add(pPixelFillingColor.pDicColorItem[_key]);
		}
	}
}
