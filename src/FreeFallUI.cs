/*
 * Handles the FreeFall menu, pause and result buttons and sets FreeFallManager's isDie and isPause
 * flags. Ball calls ShowResultPanel after a death. ShowResultPanel, MainPanel and ClickPauseButton
 * first read a control string from SystemCaller and, when its character at index 3 is 1, call
 * ADThirdShow_Function. Replay restarts the round through FreeFallManager.Init and then replaces
 * the CricleParent object with a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class FreeFallUI : MonoBehaviour
{
    //初始面板节点
    GameObject mainPanel;
    //结果面板节点
    GameObject resultPanel;
    GameObject pausePanel;
    Text scoreText;
    Text maxScoreText;
    GameObject remind;
    #region Unity周期方法

    public static FreeFallUI Instance;
    void Awake()
    {
        Instance = this ;
    }
    void Start()
    {
        Transform canvas = GameObject.Find("UICanvas").transform;
        // Score texts are found under UICanvas, while the panels are looked up under this object's
        // own transform.
        scoreText = canvas.Find("ResultPanel/Score").gameObject.GetComponent<Text>();
        maxScoreText = canvas.Find("ResultPanel/MaxScore").gameObject.GetComponent<Text>();
        
        mainPanel = transform.Find("MainPanel").gameObject;
        resultPanel = transform.Find("ResultPanel").gameObject;
        pausePanel = transform.Find("PausePanel").gameObject;
        remind = GameObject.Find("UICanvas/remind");
    }
    #endregion
    #region 按钮方法
    public void ClickStartButton()
    {
        mainPanel.SetActive(false);
        // Makes the drag hint fully opaque; InputLogic fades it out once the player drags.
        remind.GetComponent<Image>().color = new Color(1,1,1,1);
        //声音
        SoundManager.GetInstance().PlaySound("FreeFall/Button");
    }
    public void ClickRePlayButton()
    {
        remind.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        resultPanel.SetActive(false);
        FreeFallManager.Instance.isDie = false;
        // Init restores the player, camera and ring column and clears isDie; the score is cleared
        // after it.
        FreeFallManager.Instance.Init();
        FreeFallManager.Instance.m_score = 0;
        if (GameObject.Find("CricleParent") != null)
        {
            // Destroy takes effect at the end of the frame. The replacement gets the same name,
            // and its new CreatCircle rebuilds the column in its own Start, with InputLogic added
            // for drag rotation.
            Object.Destroy(GameObject.Find("CricleParent"));
            GameObject parent = new GameObject();
            parent.name = "CricleParent";
            if (parent.GetComponent<CreatCircle>() == null)
            {
                parent.AddComponent<InputLogic>();
                parent.AddComponent<CreatCircle>();
            }
        }
        SoundManager.GetInstance().PlaySound("FreeFall/Button");
    }

    
    //结果面板
    public void ShowResultPanel()
    {
        // A null or empty control string skips the ad call.
        if (!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()) &&
                int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3, 1)) == 1)
        {
            SystemCaller.Instance.ADThirdShow_Function(2);
        }

        resultPanel.SetActive(true);
        scoreText.text = FreeFallManager.Instance.m_score.ToString();
        maxScoreText.text = FreeFallManager.Instance.max_score.ToString();
    }
    //主面板
    public void MainPanel()
    {
        if (!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()) &&
                int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3, 1)) == 1)
        {
            SystemCaller.Instance.ADThirdShow_Function(1);
        }

        // Reports level 4 as finished, the same level that ChangGame.GameScene4 starts.
        SystemCaller.Instance.FinishLevel("4");

        // Pooled objects belong to this scene and are destroyed by the load, so the idle lists are
        // cleared first.
        ObjectPool.GetInstance().Init();
        Application.LoadLevel(1);
    }
    public void ClickPauseButton()
    {
        if (!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()) &&
                int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3, 1)) == 1)
        {
            SystemCaller.Instance.ADThirdShow_Function(2);
        }

        pausePanel.SetActive(true);
        // Ball.Update returns early while isPause is set.
        FreeFallManager.Instance.isPause = true;
    }
    public void ClickContinueButton()
    {
        pausePanel.SetActive(false);
        FreeFallManager.Instance.isPause = false;
    }
    public void ClickAgainButton()
    {
        FreeFallManager.Instance.isPause = false;
        pausePanel.SetActive(false);
        // Clears the pause first, then runs the same restart as the result panel's replay button.
        ClickRePlayButton();
    }
    public void ClickMainButton()
    {
        MainPanel();
    }
    #endregion
}
