/*
 * Holds the FreeFall round state and score. Ball, InputLogic and FreeFallUI read the isDie and
 * isPause flags kept here. Init restarts a round by restoring the player and camera and rebuilding
 * the ring column. GetScore adds points and shows them in a floating label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class FreeFallManager : MonoBehaviour
{
    public bool isDie;//死亡的布尔值
    public bool isPause;//暂停的布尔值
    public static FreeFallManager Instance;
    GameObject player;
    GameObject m_camera;
    GameObject circleParet;
    Text upScoreText;
    Text scoreText;
    public int m_score;
    public int max_score;
    public Material normal;
    public Material blue;
    Transform scorePanel;

    #region Unity周期方法
    void Awake()
    {
        // Set in Awake so other components can use Instance from their Start.
        Instance = this;
    }

    void Start()
    {
        player = GameObject.Find("Player");
        m_camera = GameObject.Find("Main Camera");

        scoreText = GameObject.Find("UICanvas/ScorePanel/scoreText").GetComponent<Text>();
        // PlayerPrefs.GetInt returns 0 when no best score is saved yet.
        max_score = PlayerPrefs.GetInt("Fall_Max_score");
        scorePanel = GameObject.Find("UICanvas/ScorePanel").transform;
    }

    public void Init()
    {
        scoreText.text = "0";

        // Re-shows the child that Ball hides on death.
        player.transform.GetChild(0).gameObject.SetActive(true);
        player.transform.localPosition = new Vector3(0, -5, 4);
        m_camera.transform.localPosition = new Vector3(0, 2.222f, 21);
        circleParet = GameObject.Find("CricleParent");
        circleParet.GetComponent<CreatCircle>().Init();
        // m_score is not reset here; FreeFallUI.ClickRePlayButton sets it to zero after calling
        // Init.
        isDie = false;
    }
    #endregion
    #region 分数增加
    public void GetScore(int _num)
    {
        upScoreText = CreatText().GetComponent<Text>();
        // The label starts transparent, fades to black while rising 100 units over 0.5 seconds,
        // and is recycled after 0.6 seconds.
        upScoreText.color = new Color(0, 0, 0, 0);
        // Integer Range excludes the maximum: x runs from -100 to 99 and y from 150 to 299.
        int x = Random.Range(-100, 100);
        int y = Random.Range(150, 300);
        upScoreText.transform.localPosition = Vector3.up * y + Vector3.right * x;
        upScoreText.transform.DOLocalMove(upScoreText.transform.localPosition + Vector3.up * 100, 0.5f);
        StartCoroutine(hideText(upScoreText.gameObject));
        upScoreText.text = "+" + _num.ToString();
        m_score = m_score + _num;
        scoreText.text = m_score.ToString();
        upScoreText.DOColor(Color.black, 0.5f);
        // The best score is saved as soon as it is passed, e.g. a score of 10 with a best of 9 and
        // +2 stores 12.
        if (m_score > max_score)
        {
            max_score = m_score;
            PlayerPrefs.SetInt("Fall_Max_score", max_score);
        }
    }

    IEnumerator hideText(GameObject obj)
    {

        yield return new WaitForSeconds(0.6f);
        ObjectPool.GetInstance().RecycleObj(obj);

    }
    GameObject CreatText()
    {
        GameObject score = ObjectPool.GetInstance().GetObj("upScoreText", "FreeFall");
        score.transform.SetParent(scorePanel);
        score.transform.localScale = Vector3.one;
        return score;
    }
    #endregion
}
