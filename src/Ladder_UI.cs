/*
 * Handles the menu and panel buttons and keeps the static instance that Ladder_Player uses to open
 * the retry panel. Start finds the buttons, panels and texts by path. The buttons then set
 * GameManager.status, restart a run through Ladder_Player.Init, return pooled objects and show or
 * hide panels. Pause, the retry panel and cc first ask SystemCaller for a control string.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ladder_UI : MonoBehaviour
{
    GameObject startBtn;
    GameObject pauseBtn;
    GameObject clothesBtn;
    GameObject againPanel;
    GameObject pausePanel;
    GameObject clothesPanel;
    Ladder_Player p_player;
    
    Text maxScoreText;    //最高值文字
    Text m_maxScoreText;  //玩家最高值文字
    Text scoreText;      //玩家分数文字

    int isLock;         //是否解锁泰迪熊

    public static Ladder_UI instance;

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        startBtn = GameObject.Find("Canvas/Main Camera/UIPanel/StartButton");
        pauseBtn = GameObject.Find("Canvas/Main Camera/UIPanel/PauseButton");
        clothesBtn = GameObject.Find("Canvas/Main Camera/UIPanel/StartButton/ClothesButton");

        GameObject canvas = GameObject.Find("Canvas");
        againPanel = canvas.transform.Find("Main Camera/AgainPanel").gameObject;
        pausePanel = canvas.transform.Find("Main Camera/PausePanel").gameObject;
        clothesPanel = canvas.transform.Find("Main Camera/ClothPanel").gameObject;
        p_player = GameObject.Find("Player").GetComponent<Ladder_Player>();
        maxScoreText = againPanel.transform.Find("MaxScore").gameObject.GetComponent<Text>();
        scoreText = againPanel.transform.Find("MyScore").gameObject.GetComponent<Text>();
        m_maxScoreText = GameObject.Find("Canvas/Main Camera/UIPanel/myMaxScore").GetComponent<Text>();
        isLock= PlayerPrefs.GetInt("Lock");
    }
    //暂停页面
    public void PauseButton()
    {
        // The string must be at least four characters with a digit in the fourth place, or
        // Substring or int.Parse throws; only the digit 1 calls ADThirdShow_Function, here with 2.
        if (!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()))
        {
            if (int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3, 1)) == 1)
            {
                SystemCaller.Instance.ADThirdShow_Function(2);
            }
        }
        // CreatCake and Ladder_Player updates return early unless the status is Playing, so this
        // freezes them.
        GameManager.instance.status = GameManager.Status.Pause;
        pausePanel.SetActive(true);
        SoundManager.GetInstance().PlaySound("Ladder/Button");
    }
    //开始游戏
    public void StartButton()
    {

        // Status is left alone here; CameraMove's tween sets Playing when it ends.
        GameManager.instance.CameraMove();
        startBtn.SetActive(false);
        SoundManager.GetInstance().PlaySound("Ladder/Button");
    }
    //继续游戏
    public void ContinueButton()
    {
        GameManager.instance.status = GameManager.Status.Playing;
        pausePanel.SetActive(false);
        SoundManager.GetInstance().PlaySound("Ladder/Button");
    }
    //重试一下
    public void AgainButton()
    {
        // Setting maxEffest lets the next record play its effect once; Init(true) resets the
        // player and starts the run through CameraMove.
        GameManager.instance.maxEffest = true;
        p_player.Init(true);
        // Pooled objects are returned after Init; the new first cake only appears once
        // CameraMove's tween ends.
        ObjectPool.GetInstance().RecycleUntreatedObj();
        againPanel.SetActive(false);
        pausePanel.SetActive(false);
        SoundManager.GetInstance().PlaySound("Ladder/Button");
    }

    //显示再来一次UI
    public void showAgainPanel()
    {
        if (!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()))
        {
            if (int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3, 1)) == 1)
            {
                SystemCaller.Instance.ADThirdShow_Function(2);
            }
        }
        againPanel.SetActive(true);
        // Shows the best score and this run's score as GameManager holds them when Ladder_Player
        // opens the panel, 2 s after a death.
        maxScoreText.text= GameManager.instance.max_Score.ToString();
        scoreText.text = GameManager.instance.my_Score.ToString();
        SoundManager.GetInstance().PlaySound("Ladder/Button");
    }
    //显示主界面
    public void showMainPanel()
    {
        // Init(false) resets the player and camera without starting a run; status is then set to
        // Pause, so nothing moves until StartButton.
        p_player.Init(false);
        GameManager.instance.status = GameManager.Status.Pause;
        ObjectPool.GetInstance().RecycleUntreatedObj();
        againPanel.SetActive(false);
        pausePanel.SetActive(false);
        startBtn.SetActive(true);
        // Scale zero hides the score text and pause button until CameraMove grows them back.
        GameObject.Find("Canvas/Main Camera/TextPanel/Score").transform.localScale = Vector3.zero;
        pauseBtn.transform.localScale = Vector3.zero;
        // The main screen shows the saved best score.
        m_maxScoreText.text = GameManager.instance.max_Score.ToString();
        m_maxScoreText.gameObject.SetActive(true);
        SoundManager.GetInstance().PlaySound("Ladder/Button");
    }
    //换装
    public void clothesButton()
    {
        clothesPanel.SetActive(true);
    }
    public void CloseClothesButton()
    {
        clothesPanel.SetActive(false);
    }

    public void cc()
    {
        if (!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()))
        {
            if (int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3, 1)) == 1)
            {
                SystemCaller.Instance.ADThirdShow_Function(1);
            }
        }
       // After the same check with argument 1, this reports FinishLevel("2"), resets the pool
       // through Init and loads the scene at build index 1.
       SystemCaller.Instance.FinishLevel("2");
       ObjectPool.GetInstance().Init();
        Application.LoadLevel(1);
    }
}
