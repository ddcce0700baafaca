using UnityEngine;
using System.Collections;
using System;
using System.Net;
using System.IO;

/// <summary>
/// Test helper that downloads a file into StreamingAssets when the component starts.
/// </summary>
public class DownloadTest : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(Download("http://updates.example/pixelart_v2.1.2.apk"));
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <returns></returns>
    IEnumerator Download(string _url)
    {
        string path = Application.streamingAssetsPath + "/" + "zzzzz";
        Uri url = new Uri(_url);
        // The request is synchronous, so the frame is blocked until the response arrives; only the
        // read loop yields.
        WebRequest request = WebRequest.Create(url);
        using WebResponse response = request.GetResponse();
        using Stream stream = response.GetResponseStream();
        string dir = path.Substring(0, path.LastIndexOf("/"));

        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        using(FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            Debug.Log("文件大小  ：  " + ((int)response.ContentLength).ToString());
            int max = (int)response.ContentLength;
            int len = 0;
            // Reads stop at the reported length or when the stream ends. If no length is reported
            // (-1), they run until the stream ends.
            while (max < 0 || len < max)
            {
                // The buffer is about 10 MB and is allocated again on every read.
                byte[] data = new byte[1024 * 10000];
                int readCount = stream.Read(data, 0, data.Length);
                if (readCount <= 0)
                {
                    break;
                }
                file.Write(data, 0, readCount);
                len += readCount;
                Debug.Log((float)len / max * 100 + "%");
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("下载完成");
            file.Close();
            stream.Close();
        }
    }
}
