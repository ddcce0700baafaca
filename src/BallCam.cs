/*
 * Drags the camera down after the Player-tagged ball and never moves it up.
 */
using UnityEngine;
 
public class BallCam : MonoBehaviour
{
    Vector3 camPOS;//摄像机坐标
    Transform ball;//球
    float camOffsetY;//偏移
    #region Unity周期方法
    void Start()
    {
        ball = GameObject.FindGameObjectWithTag("Player").transform;
        camOffsetY = -9;
    }
    void Update()
    {
        // pos_Y goes negative once the ball is more than nine units below the camera; e.g. camera
        // at 0 and ball at -10 give -1, so the camera moves by -1.1.
        float pos_Y = ball.transform.position.y - transform.position.y - camOffsetY;

        if (pos_Y < 0)
        {
            transform.position += new Vector3(0, pos_Y - 0.1f, 0);

        }

        camPOS = transform.position;
    }
    #endregion
}
