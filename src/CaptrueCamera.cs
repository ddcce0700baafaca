/*
 * Renders a camera into a temporary RenderTexture, copies a rectangle of it into a new Texture2D,
 * writes that texture to disk as a JPG and returns it. CaptureScreen takes the rectangle and the
 * destination folder and name from the caller. CaptureScreen2 derives a screen-centred rectangle
 * from the static shade values and the current screen size, and always writes to a fixed file name
 * under persistentDataPath. Both methods point the camera and RenderTexture.active at the
 * temporary texture, read from it, and reset both to null before releasing it.
 */
using UnityEngine;
using System.IO;

public class CaptrueCamera
{
	/// <summary>
	/// Static and shared by every instance; CaptureScreen2 turns these into half-width and
	/// half-height margins against a 720 by 1280 layout.
	/// </summary>
	public static float s_fShadeX = 100;
	public static float s_fShadeY = 400;

	private string m_strScreenShotPath = "Screenshot";

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void TakeSnap()
	{
	}

	/// <summary>
	/// 截取图片
	/// </summary>
	/// <returns>The screen.</returns>
	/// <param name="came">Camera.</param>
	/// <param name="r">Rect.</param>
	public Texture2D CaptureScreen(Camera came , Rect r  ,string _path, string _name)
	{
		//创建临时渲染纹理并分配给相机
		RenderTexture rt = new RenderTexture((int)r.width, (int)r.height, 32);

		came.targetTexture = rt;
		//开始从相机往创建的纹理进行渲染
		came.Render(); 
		//激活指定的渲染纹理 
		RenderTexture.active = rt; 
		//以下就将渲染纹理里的颜色 复制到 贴图纹理里了 

		Texture2D screenShot = new Texture2D((int)r.width, (int)r.height);
		// ReadPixels copies from RenderTexture.active, so it only sees the camera's output because
		// the active texture was set above; Apply then uploads the copied pixels.
		screenShot.ReadPixels(r, 0, 0); 
		screenShot.Apply(); 
		//重置相关参数，以使用camera渲染屏幕 
		came.targetTexture = null; 
		RenderTexture.active = null; 
		//回收内存 
		Object.DestroyImmediate (rt); 

		//保存纹理成jpg图片 
		byte[] bytes = screenShot.EncodeToJPG(); 
		string fileType = ".jpg"; 
		// _path and _name are concatenated directly, so _path must end with a separator.
		string fileName = _path + _name + fileType; 
		Directory.CreateDirectory (_path);
		File.WriteAllBytes (fileName, bytes);
		return screenShot;
	}

	/// <summary>
	/// 获取纹理图
	/// </summary>
	/// <returns>The screen2.</returns>
	/// <param name="camera">Camera.</param>
	/// <param name="rect">Rect.</param>
	public Texture2D CaptureScreen2(Camera camera, Rect rect)
	{
		RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
		camera.targetTexture = rt;
		camera.Render();

		RenderTexture.active = rt;

		// With the defaults, (720 - 200) * 0.5 gives a half-width of 260 and (1280 - 800) * 0.5
		// gives a half-height of 240.
		float _fShadeX = (720 - s_fShadeX * 2) * 0.5f;
		float _fShadeY = (1280 - s_fShadeY* 2) * 0.5f;
		float _fScaleX = 0;
		if(Screen.width != 720)
		{
			float _fScreenWidthFactor = Screen.width / _fShadeX;
			float _fDeviceWidthFactor = 720 / _fShadeX;
			// The two factors reduce to Screen.width / 720; for example, 1080 gives 1.5 and a
			// half-width of 390.
			_fScaleX = _fScreenWidthFactor / _fDeviceWidthFactor;
		}

		float _fScaleY = 0;
		if(Screen.height != 1280)
		{
			float _fScreenHeightFactor = Screen.height / _fShadeY;
			float _fDeviceHeightFactor = 1280 / _fShadeY;
			_fScaleY = _fScreenHeightFactor / _fDeviceHeightFactor;
		}
		// A scale of 0 means the screen already matches 720 or 1280, so the half-size is used
		// unchanged.
		float _fw = _fScaleX == 0 ? _fShadeX : _fShadeX * _fScaleX;
		float _fh = _fScaleY == 0 ? _fShadeY : _fShadeY * _fScaleY;
		float _fx = Screen.width * 0.5f - _fw;
		float _fy = Screen.height * 0.5f - _fh;
		// The rectangle is centred on the screen; at 1080 pixels wide, x = 540 - 390 = 150 and the
		// width is 780.
		Rect _rect = new Rect(_fx, _fy, _fw * 2, _fh * 2);
		Texture2D screenShot = new Texture2D((int)_rect.width, (int)_rect.height);
		screenShot.ReadPixels(_rect, 0, 0);

		screenShot.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);

		string fileType = ".jpg"; 
		// With a fixed name, each call overwrites the same file.
		string fileNumber = "11111";
		byte[] bytes = screenShot.EncodeToJPG ();
		string fileName = Application.persistentDataPath + "/" + m_strScreenShotPath + "/" + fileNumber + fileType; 
		string directoryPath = Path.Combine (Application.persistentDataPath, m_strScreenShotPath); 
		Directory.CreateDirectory (directoryPath);
		File.WriteAllBytes (fileName, bytes);
		return screenShot;
	}
}
