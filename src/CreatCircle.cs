/*
 * Builds and uses up a vertical column of pooled rings spaced 7.5 units apart, some carrying
 * chocolate pieces. circleArr holds the rings from top to bottom, and currentUpCricle is its first
 * entry. Init fills ten rings. circleDrop flies the top ring apart, recycles it and may append a
 * new ring at the bottom. It is called from Update when the ball falls past the top ring, and from
 * Ball after a strong landing. layer_num counts removed rings and sets how much chocolate appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class CreatCircle : MonoBehaviour
{
    List<GameObject> circleArr = new List<GameObject>();
    GameObject currentDownCircle;
    Transform currentUpCricle;
    Vector3 targetPos = Vector3.zero;
    Transform ball;
    GameObject pink;
    Transform circleParent;
    Transform pCylinder_02;
    int layer_num;
    //下落点
    Transform dropParent;
    Ball b_ball;
    int yRota;
    //巧克力
    int cho_num = 1;
    /// <summary>
    /// One row per ring type 1 to 4, 18 entries each; an entry is a rotation step multiplied by -15
    /// degrees, e.g. 10 gives -150 around Y.
    /// </summary>
    int[,] cArr = new int[,] { { 8, 8, 8, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 23, 23, 23 },
        { 5,5, 6, 7, 8,8, 14, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23,23},
        { 6,6, 7, 8, 9, 10, 11, 11, 18, 18, 19, 20, 21, 22, 23, 23,18,6},
        { 5,5,6,7,8, 12, 13, 14, 15,15, 21, 21, 22,23, 23,6, 13, 22}
                                };

    #region  Unity周期方法
    void Start()
    {
        ball = GameObject.FindGameObjectWithTag("Player").transform;
        b_ball = ball.gameObject.GetComponent<Ball>();
        dropParent = GameObject.Find("DropParent").transform;
        pCylinder_02 = GameObject.Find("pCylinder_02").transform;
        Init();
    }

    void Update()
    {
        //防止失误掉落
        if (currentUpCricle.position.y - 2 > ball.position.y)
        {
            pCylinder_02.transform.position += Vector3.down * 7.5f;
            b_ball.combo_Num++;
            FreeFallManager.Instance.GetScore(1 * b_ball.combo_Num);
            circleDrop(2);
        }
       
    }
    #endregion

    #region 获底部片
    public void circleDrop(int _type)
    {
        // drop() works on currentUpCricle, so it must run before the list is shifted.
        drop();
        // Type 1 (a landing from Ball) flashes the ring blue before recycling; type 2 (falling
        // through) recycles it after the fly-out tween.
        if (_type == 1)
        {
            StartCoroutine(RecycleMaterial(circleArr[0]));
        }
        else
        {
            StartCoroutine(RecycleCircle(circleArr[0]));
        }
        circleArr.Remove(circleArr[0]);
        currentUpCricle = circleArr[0].transform;

        // The first two removals add no ring, so the column settles at eight rings; after that
        // each removal adds one of types 1 to 4.
        layer_num++;
        if (layer_num > 2)
        {
            int num = Random.Range(1, 5);
            Creat_Circle(num);
        }
        // Every 40th removal adds one more chocolate per ring, up to four.
        if (layer_num % 40 == 0 && cho_num < 4)
        {
            cho_num++;
        }
    }
    #endregion
    #region 创建片
    void Creat_Circle(int _type)
    {
        CreateCircle(_type);
    }
    #endregion
    #region 正常片
    void CreateCircle(int _type)
    {
        GameObject circle = ObjectPool.GetInstance().GetObj("circle_" + _type.ToString(), "FreeFall");
        // Each ring sits 7.5 below the previous one, so the tenth ring from Init is at local y
        // -75.
        targetPos += Vector3.down * 7.5f;
        circle.transform.localPosition = targetPos;
        currentDownCircle = circle;
        yRota = Random.Range(0, 360);
        circle.transform.rotation = Quaternion.Euler(0, yRota, 0);
        circle.transform.SetParent(transform);
        // Pooled rings may come back with pieces moved by the drop tween; huanyuan puts them back.
        huanyuan(circle.transform);
        // Init runs with layer_num 0, so its starting rings carry no chocolate.
        if (layer_num > 0)
        {
            // Range(1, 100) yields 1 to 99, so 69 of the 99 values place chocolate.
            int num = Random.Range(1, 100);
            if (num > 30)
            {
                //创建巧克力
                ShowChocolate(circle, _type - 1);
            }

            //小巧克力
            int rand2 = Random.Range(0, 100);
            // Tall chocolate appears only after 40 removals, for rand2 from 71 to 99.
            if (rand2 > 70 && layer_num > 40)
            {
                int rand_m = Random.Range(0, 18);
                rand_m = cArr[_type - 1, rand_m];
                GameObject c2 = ObjectPool.GetInstance().GetObj("chocola_tall", "FreeFall");
                c2.transform.SetParent(circle.transform);
                c2.transform.localPosition = Vector3.zero + Vector3.up * 1.34f;
                c2.transform.localRotation = Quaternion.Euler(0, rand_m * -15, 0);

            }

        }
        circleArr.Add(circle);
    }
    #endregion
    #region 清楚所有对象
    public void Init()
    {
        huishou();
        circleArr.Clear();
        targetPos = Vector3.zero;
        layer_num = 0;
        Creat_Circle(1);
        currentDownCircle.transform.localPosition = targetPos;
        currentUpCricle = currentDownCircle.transform;
        // The top ring gets a fixed -50 degree turn instead of a random one.
        currentUpCricle.rotation = Quaternion.Euler(0, -50, 0);
        for (int i = 1; i < 10; i++)
        {
            int num = Random.Range(1, 4);
            Creat_Circle(num);
        }
    }
    #endregion
    #region 回收片
    IEnumerator RecycleCircle(GameObject obj)
    {
        // Waits just past the fly-out tween before the ring goes back to the pool.
        yield return new WaitForSeconds(destroyTime + 0.04f);
        ObjectPool.GetInstance().RecycleObj(obj);
        // The ring goes back under this object, since drop() moved it under DropParent.
        obj.transform.SetParent(transform);
    }
    IEnumerator RecycleMaterial(GameObject obj)
    {
        //大盘颜色改变
        foreach (Transform child in obj.GetComponentsInChildren<Transform>())
        {
            if (child.gameObject.GetComponent<MeshRenderer>() != null)
            {
                child.gameObject.GetComponent<MeshRenderer>().sharedMaterial = FreeFallManager.Instance.blue;

            }
        }
        yield return new WaitForSeconds(0.53f);
        foreach (Transform child in obj.GetComponentsInChildren<Transform>())
        {
            if (child.gameObject.GetComponent<MeshRenderer>() != null)
            {
                child.gameObject.GetComponent<MeshRenderer>().sharedMaterial = FreeFallManager.Instance.normal;
            }
        }
        ObjectPool.GetInstance().RecycleObj(obj);
        obj.transform.SetParent(transform);
    }
    #endregion
    #region 飞片
    int dropHight = -10;
    float destroyTime = 0.5f;
    void drop()
    {
        // Reparenting to DropParent takes the ring out of the column before its pieces fly off.
        currentUpCricle.SetParent(dropParent);
        // The pieces that move depend on the ring type, read from the name the pool gives each
        // object.
        if (currentUpCricle.name == "circle_1")
        {
            Transform p16 = currentUpCricle.Find("p16");
            p16.DOLocalMove(new Vector3(8.43f, dropHight, -8.43f),destroyTime);
        }
        else if (currentUpCricle.name == "circle_2")
        {
            Transform p7 = currentUpCricle.Find("p7");
            p7.DOLocalMove(new Vector3(-8, dropHight, 0), destroyTime);
            Transform p18 = currentUpCricle.Find("p18");
            p18.DOLocalMove(new Vector3(10, dropHight, -2.7f), destroyTime);
        }

        else if (currentUpCricle.name == "circle_3")
        {
            Transform p8 = currentUpCricle.Find("p8");
            p8.DOLocalMove(new Vector3(-10, dropHight, -2.6f),destroyTime);
            Transform p20 = currentUpCricle.Find("p20");
            p20.DOLocalMove(new Vector3(10,dropHight, 2.7f),destroyTime);
        }
        else if (currentUpCricle.name == "circle_4")
        {
            Transform p6 = currentUpCricle.Find("p6");
            p6.DOLocalMove(new Vector3(-10,dropHight, 2.7f),destroyTime);
            Transform p14 = currentUpCricle.Find("p14");
            p14.DOLocalMove(new Vector3(3,dropHight,-11),destroyTime);
            Transform p22 = currentUpCricle.Find("p22");
            p22.DOLocalMove(new Vector3(10,dropHight, 10),destroyTime);
        }
        // RecycleObj only deactivates and keeps the parent, so childCount and child indexes stay
        // fixed during this loop.
        int count = currentUpCricle.childCount;
        for (int j = 0; j < count; j++)
        {
            if (currentUpCricle.GetChild(j).gameObject.name == "chocolate" || currentUpCricle.GetChild(j).gameObject.name == "chocola_tall")
            {
                ObjectPool.GetInstance().RecycleObj(currentUpCricle.GetChild(j).gameObject);
            }
        }
    }
    #endregion
    #region 还原
    void huanyuan(Transform tran)
    {
        int count = tran.childCount;
        for (int i = 0; i < count; i++)
        {
            // Only children that have children of their own are reset to the ring centre.
            if (tran.GetChild(i).childCount > 0)
            {
                tran.GetChild(i).localPosition = Vector3.zero;
            }
        }
    }
    #endregion
    #region 回收对象池
    void huishou()
    {
        ObjectPool.GetInstance().Init();
    }
    #endregion
    #region 巧克力
    void ShowChocolate(GameObject obj, int _type)
    {
        // Each piece gets its own random step, so two can share a position.
        for (int i = 0; i < cho_num; i++)
        {
            int rand = Random.Range(0, 18);
            CreatChocolate(cArr[_type, rand], obj);
        }
    }

    void CreatChocolate(int rand, GameObject obj)
    {
        GameObject c2 = ObjectPool.GetInstance().GetObj("chocolate", "FreeFall");
        c2.transform.SetParent(obj.transform);
        c2.transform.localPosition = Vector3.zero;
        c2.transform.localRotation = Quaternion.Euler(0, rand * -15, 0);
    }

    #endregion
}
