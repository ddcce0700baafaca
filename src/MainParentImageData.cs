/*
 * Groups a picture's gray and finished textures with one RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainParentImageData
{
	//灰色图
	public Texture2D m_texGrayImage;
	//完成图
	public Texture2D m_texFinishImage;
	//UI参数Image
	public RawImage m_rawImage;

}
