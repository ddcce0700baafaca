/*
 * Central game state, reached through the static instance set in Awake: status, layer count, score
 * and best score, plus the pooled cakes, milestone line, looping backgrounds and score effects. A
 * run begins with CameraMove, whose camera zoom tween calls StartCake to set Playing and place the
 * first cake. CreatCake and Ladder_Player then drive it through AddScore, RecycleCake,
 * LayerTenEffest and AddTenCake, and each scored amount also calls LoopBg. The best score is read
 * from and saved to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public enum Status
    {
        Pause,
        Playing,
        Fail
    }
    public Status status;
    GameObject m_Camera;
    Text scoreText;
    public int layer_Num = 1;         //蛋糕层数
    GameObject myMaxScoreText;
    public List<GameObject> cakeList = new List<GameObject>();   //蛋糕List
    public int my_Score = 0;          //分数
    public int cb_num = 0;            //th层数
    public int max_Score;             //最大分数
    public GameObject line;
    public Text lineText;       //线说字
    Ladder_Player p_player;     //角色脚本
    GameObject lineEffest;      //线的特效
    GameObject maxEffestObj;    //最高分特效
    Text upScoreText;           //上升分值

    GameObject[] bgArray = new GameObject[7];     //背景
    public bool can_rocket = true;          //可以火箭
    public int rockLayerNum;                //生成火箭层数
    Text againScore;     //尝试一下重试分数
    Text againMaxScore;  //尝试一下重试最高分数
    public bool maxEffest;               //最高分特效
    GameObject[] comboArray = new GameObject[10];    //连击数
    GameObject comboEffest;

    void Awake()
    {
        instance = this;
        max_Score=PlayerPrefs.GetInt("ladder_maxScore");
    }
    void Start()
    {
        scoreText = GameObject.Find("Canvas/Main Camera/TextPanel/Score").GetComponent<Text>();
        scoreText.transform.localScale = Vector3.zero;
        p_player = GameObject.Find("Player").GetComponent<Ladder_Player>();
        myMaxScoreText = GameObject.Find("Canvas/Main Camera/UIPanel/myMaxScore");
        myMaxScoreText.GetComponent<Text>().text = max_Score.ToString();
        upScoreText = GameObject.Find("Canvas/Main Camera/UIPanel/upScoreText").GetComponent<Text>();
        comboEffest = GameObject.Find("comboEffest");

        lineEffest = GameObject.Find("ESddl_effect2");
        m_Camera= GameObject.Find("Canvas/Main Camera");
        maxEffestObj = m_Camera.transform.Find("TextPanel/ESddl_effect4").gameObject;

        GameObject comboParent = GameObject.Find("comboArray");
        // Slots 0 to 4 of bgArray get bg1 to bg5, and comboArray takes the first ten children of
        // the comboArray object, which must have at least ten.
        for (int i = 1; i <= 10; i++)
        {
            if (i<6)
            {
                bgArray[i - 1] =GameObject.Find("BackGround/bg" + (i).ToString());
            }
            comboArray[i - 1] = comboParent.transform.GetChild(i-1).gameObject;
        }
    }
    //相机移动
    public void CameraMove()
    {
        layer_Num = 1;
        ChangeZero();
        myMaxScoreText.SetActive(false);
        // Status is left as it is until this one-second zoom to size 8 ends and StartCake sets
        // Playing.
        DOTween.To(() => m_Camera.GetComponent<Camera>().orthographicSize, x => m_Camera.GetComponent<Camera>().orthographicSize = x, 8, 1f).OnComplete(StartCake);

        // The score text and pause button sit at scale zero on the main screen and are grown back
        // here.
        scoreText.transform.DOScale(Vector3.one * 2, 1f);
        GameObject pauseBtn= GameObject.Find("Canvas/Main Camera/UIPanel/PauseButton");

        pauseBtn.transform.DOScale(Vector3.one, 1f);
        // The five backgrounds are put back, stacked about 7.2 apart, to match the step LoopBg uses.
        bgArray[0].transform.localPosition = new Vector3(0, 14.37f, 0);
        bgArray[1].transform.localPosition = new Vector3(0, 21.5f, 0);
        bgArray[2].transform.localPosition = new Vector3(0, 28.7f, 0);
        bgArray[3].transform.localPosition = new Vector3(0, 35.87f, 0);
        bgArray[4].transform.localPosition = new Vector3(0, 43.07f, 0);
        can_rocket = true;
        if (lineText!=null)
        {
            lineText.text = "10";
        }
    }
    void StartCake()
    {
        status = Status.Playing;
        cakeList.Clear();

        GameObject cake = ObjectPool.GetInstance().GetObj("cake1", "Ladder", GameObject.Find("CakeParent").transform);
        RecycleCake(cake);
        // The first cake keeps CreatCake's defaults, direction -1 and speedTime 1, so it starts at
        // x = 8 and slides left to the centre.
        cake.transform.localPosition = new Vector3(8, -3.77f, 0);
        if (cake.GetComponent<CreatCake>() != null)
        {
            Destroy(cake.GetComponent<CreatCake>());
        }
        cake.AddComponent<CreatCake>();
        line = GameObject.Find("Canvas/line");
        lineText = line.transform.GetChild(0).gameObject.GetComponent<Text>();
        line.transform.localPosition = new Vector3(0, 195f, 80);
    }
    public void AddScore(int _num)
    {
        // _num 2 is the per-cake point from tenCake and counts as 1; larger values such as the
        // milestone 10 are added as given; 1 or less is a landing, scored by combo.
        if (_num==2)
        {
            my_Score += 1;
            GetScore(1);
        }
        else if (_num > 1)
        {
            my_Score += _num;
            GetScore(_num);
        }
        else
        {
            if (cb_num>0)
            {
                // The combo bonus is cb_num * 2 capped at 8: cb_num 3 gives 6, cb_num 5 gives 8.
                if (cb_num * 2 >= 8)
                {
                    my_Score += 8;
                    GetScore(8);
                }
                else
                {
                    my_Score += cb_num * 2;
                    GetScore(cb_num * 2);
                }
                SoundManager.GetInstance().PlaySound("Ladder/LA_On");
            }
            else
            {
                my_Score += 1;
                GetScore(1);
            }
        }
        if (max_Score < my_Score)
        {
            max_Score = my_Score;
            // The record effect and sound play only while maxEffest is set, which AgainButton
            // does, and clearing it makes them fire once per retry; the best score itself is saved
            // on every rise.
            if (maxEffest)
            {
                maxEffest = false;
                maxEffestObj.SetActive(false);
                maxEffestObj.SetActive(true);
                SoundManager.GetInstance().PlaySound("Ladder/LA_Record");
            }
            PlayerPrefs.SetInt("ladder_maxScore", max_Score);
        }
        scoreText.text = my_Score.ToString();
    }

    public void GetScore(int _num)
    {
        // The "+n" text appears one unit above the player, moves to three units above over 0.5 s,
        // then fades out in 0.2 s.
        upScoreText.DOColor(new Color(1, 1, 1, 1), 0.1f);
        upScoreText.transform.position = p_player.gameObject.transform.position + Vector3.up;

        upScoreText.transform.DOMove(p_player.gameObject.transform.position + Vector3.up * 3, 0.5f).OnComplete(hideUpScoreText);
        upScoreText.text = ("+" + _num.ToString());
        LoopBg();
    }
    void hideUpScoreText()
    {
        upScoreText.DOColor(new Color(1, 1, 1, 0), 0.2f);
    }

    public void AddTenCake(float yPos)
    {
        StartCoroutine(tenCake(yPos));
    }
    IEnumerator tenCake(float yPos)
    {
        Transform cakeParent = GameObject.Find("CakeParent").transform;
        // Builds ten cakes, one every 0.2 s, at yPos + 0.624 * i for i from 2 to 11, each starting
        // at x = ±5 with speedTime 0 and speed 0.2 so it slides in fast; each adds one point and
        // is checked for a milestone.
        for (int i = 2; i <= 11; i++)
        {
             layer_Num++;
            //蛋糕
            int r = UnityEngine.Random.Range(1, 5);
            GameObject cake = ObjectPool.GetInstance().GetObj("cake" + r, "Ladder",cakeParent);
            RecycleCake(cake);
            if (cake.GetComponent<CreatCake>() != null)
            {
                Destroy(cake.GetComponent<CreatCake>());
            }
            CreatCake cc = cake.AddComponent<CreatCake>();
            cc.RangeDirection();
            cc.targetPos.x = cc.xPos * -cc.direction;
            cc.targetPos.y = yPos + 0.624f * i;
            cc.speed = 0.2f;
            cc.speedTime = 0;
            cake.transform.localPosition = cc.targetPos;
            AddScore(2);
            LayerTenEffest();
            yield return new WaitForSeconds(0.2f);
        }
    }

    //蛋糕回收
    public void RecycleCake(GameObject go)
    {
        cakeList.Add(go);
        // Callers raise layer_Num first, so each newer cake gets a higher sortingOrder and draws
        // on top.
        go.GetComponent<SpriteRenderer>().sortingOrder = layer_Num;
        // Only StartCake clears cakeList, so from the 16th entry on, every new cake triggers one
        // RecycleOldestUntreatedObj call.
        if (cakeList.Count > 15)
        {
            ObjectPool.GetInstance().RecycleOldestUntreatedObj();
        }
    }

    public void ChangeZero()
    {
        scoreText.text = "0";
        my_Score = 0;
    }

    public void LoopBg()
    {
        // When the player nears the fourth background, the lowest one is moved 7.2 above the top
        // one and the array is shifted left, so the moved background becomes index 4 and the next
        // lowest becomes index 0.
        if (p_player.transform.localPosition.y > bgArray[3].transform.position.y - 2)
        {
            bgArray[0].transform.position = bgArray[4].transform.position + Vector3.up * 7.2f;
            bgArray[5] = bgArray[0];
            for (int i = 1; i <= 6; i++)
            {
                bgArray[i-1] = bgArray[i];
            }
        }
    }

    public void LayerTenEffest()
    {
        // Fires at layers 10, 20, 30 and so on; the line moves up 560 local units and its label
        // shows the next milestone, e.g. 20 at layer 10.
        if (layer_Num >= 10 && layer_Num % 10 == 0)
        {
            lineEffest.transform.localPosition = line.transform.localPosition;
            // Switching the effect off and on restarts it.
            lineEffest.SetActive(false);
            lineEffest.SetActive(true);
            line.transform.localPosition += Vector3.up * 560f;
            AddScore(10);
            lineText.text = (layer_Num + 10).ToString();
            SoundManager.GetInstance().PlaySound("Ladder/JU_Vioce_2");
        }
    }
    public void ShowComboEffest(int _num, Vector3 startPos)
    {
        for (int i = 0; i < _num; i++)
        {
            // Only the first six combo markers are used, each 0.83 below the previous one, so
            // combos above six still show six.
            if (i<6)
            {
                comboArray[i].SetActive(false);
                comboArray[i].SetActive(true);
                comboArray[i].transform.localPosition = startPos - Vector3.up * (i * 0.83f);
            }
        }
    }
}
