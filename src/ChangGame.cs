/*
 * Menu button handlers: each GameSceneN reports level N to SystemCaller.StartLevel and loads build
 * scene N + 1, so level 1 opens scene 2, while ClickConButton returns to scene 1.
 */
using UnityEngine;
using UnityEngine.UI;  
using DG.Tweening;
public class ChangGame : MonoBehaviour {
	
	public GameObject bgClick;
    public void GameScene1()
    {
        SystemCaller.Instance.StartLevel("1");
        Application.LoadLevel(2);
    }
    public void GameScene2()
    {
        SystemCaller.Instance.StartLevel("2");
        Application.LoadLevel(3);
    }
    public void GameScene3()
    {
        SystemCaller.Instance.StartLevel("3");
        Application.LoadLevel(4);
    }
    public void GameScene4()
    {
        SystemCaller.Instance.StartLevel("4");
        Application.LoadLevel(5);
    }
    public void ClickConButton()
    {
        Application.LoadLevel(1);
    }

}
