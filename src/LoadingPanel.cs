/*
 * Boot screen. Its coroutine loads saved player data and refills both prop counts to 5 once a day
 * has passed, then loads JSON. It then initialises and hides each panel before hiding itself and
 * showing MainPanel.
 */
using UnityEngine;
using System.Collections;

public class LoadingPanel : UIBase {

    public float pTime = 1.5f;

    private void Start()
    {

        Application.targetFrameRate = 120;
        StartCoroutine(ILoading());
        // LanguageSwitch returning 0 hides the child Image.
        if (SystemCaller.Instance.LanguageSwitch() == 0)
        {
            transform.Find("Image").gameObject.SetActive(false);
        }
    }

    IEnumerator ILoading()
    {
        PlayerData.Instance.Load();
        // 86400 is the number of seconds in a day; at that gap or more both counts become 5 and a
        // new stamp is saved.
        int time = (int)(PlayerData.GetTimeStamp(true) - PlayerData.Instance.pTimestamp);
        if (time >= (24 * 60 * 60))
        {
            PlayerData.Instance.pRangeBombFinishCount = 5;
            PlayerData.Instance.pRangeChangeFinishCount = 5;
            PlayerData.Instance.SaveTimestamp();
        }

        JsonLoad.Instance.LoadJson();
        
        // Yields one frame before panels are set up.
        yield return 0;

        MainPanel mainPanel = (MainPanel)UIManage.Instance.GetPanel("MainPanel");
        mainPanel.Init();
        mainPanel.Hide();

        // Language 1 holds the loading screen pTime seconds longer.
        if (SystemCaller.Instance.LanguageSwitch() == 1)
        {
            yield return new WaitForSeconds(pTime);
        }
        ColorPanel colorPanel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
        // Each panel is initialised before its Hide, since ColorPanel.Hide uses objects its Init
        // finds.
        colorPanel.Init();
        colorPanel.Hide();
        SelectPanel selectPanel = (SelectPanel)UIManage.Instance.GetPanel("SelectPanel");
        selectPanel.Init();
        selectPanel.Hide();

        StrainerPanel strainerPanel = (StrainerPanel)UIManage.Instance.GetPanel("StrainerPanel");
        strainerPanel.Init();
        strainerPanel.Hide();

        SharePanel sharePanel = (SharePanel)UIManage.Instance.GetPanel("SharePanel");
        sharePanel.Init();
        sharePanel.Hide();

        BigTexturePanel bigTexPanel = (BigTexturePanel)UIManage.Instance.GetPanel("BigTexturePanel");
        bigTexPanel.Init();
        bigTexPanel.Hide();

        PayPanel payPanel = (PayPanel)UIManage.Instance.GetPanel("PayPanel");
        payPanel.Init();
        payPanel.Hide();

        Hide();
        mainPanel.Show();
       
    }

    // Update is called once per frame
    void Update()
    {

    }
    
}
