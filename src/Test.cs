/*
 * Holds inspector-assigned references to three UI Image components, one frame texture and a list
 * of number textures.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
    public Image imageNum;
    public Image imageFrame;
    public Image image;
    public Texture2D frameTex;
    public List<Texture2D> lstNumTex;

    private float m_fNumTexWidth;
    

    void Start()
    {
    }

    void Update()
    {

    }
}
