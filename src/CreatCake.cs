/*
 * Drives one stack layer: while the game is playing, the cake slides horizontally to x = 0. When
 * it touches something, it spawns the next cake above, hands the slide to a fresh CreatCake there
 * and removes itself. Layers that reach the centre untouched raise GameManager.cb_num, which
 * AddScore reads as a combo, and after enough new layers a rocket pickup may be spawned.
 */
using DG.Tweening;
using UnityEngine;

public class CreatCake : MonoBehaviour
{
    public bool can_move = true;   //可以左右移动
    public Vector2 targetPos;
    public int direction = -1;
    public float speed = 0.04f;
    public float xPos = 5f;
    public float speedTime = 1f;
    private int layer;
    void Update()
    {
        if (GameManager.instance.status != GameManager.Status.Playing) return;

        if (can_move)
        {
            // Movement is per frame, not per second: while speedTime lasts (1 s by default) it
            // moves 0.05 per frame, then speed per frame.
            if (speedTime>0)
            {
                speedTime -= Time.deltaTime;
                this.transform.Translate(Vector3.right * 0.05f * direction);
            }
            else
            {
                this.transform.Translate(Vector3.right * speed * direction);
            }
            // direction is the sign of travel, so x*direction >= 0 once the cake reaches or passes
            // 0 from either side; e.g. direction -1 starting at x = 7 stops when x <= 0.
            if (this.transform.localPosition.x*direction>=0)
            {
                this.transform.localPosition = new Vector3(0, this.transform.localPosition.y , 0);
                can_move = false;
                GameManager.instance.cb_num++;
            }
        }
    }
    /// <summary>
    /// Any collision stops the slide and spawns the next layer, and because AddCake disables this
    /// component before destroying it, it only ever runs once per layer, even for two hits in one step.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        can_move = false;
        if (!enabled) return;
        AddCake();
    }
    //生成下一块蛋糕
    public void AddCake()
    {
        if (GameManager.instance.status != GameManager.Status.Playing) return;

        GameManager.instance.layer_Num++;

        //蛋糕
        int i = Random.Range(1,5);
        GameObject cake = ObjectPool.GetInstance().GetObj("cake"+i, "Ladder", transform.parent);
        GameManager.instance.RecycleCake(cake);

        //随机方向
        RangeDirection();

        //随机X
        float xPos = Random.Range(6.5f, 7.5f);
        // The local xPos shadows the field: the new cake starts 6.5 to 7.5 out on the side
        // opposite its travel, 0.624 above this layer.
        targetPos.x = xPos*-direction;
        targetPos.y = transform.localPosition.y + 0.624f;
        cake.transform.localPosition = targetPos;

        if (cake.GetComponent<CreatCake>() != null)
        {
            Destroy(cake.GetComponent<CreatCake>());
        }
        CreatCake m_cp = cake.AddComponent<CreatCake>();
        m_cp.direction = direction;
        m_cp.layer = layer + 1;
        m_cp.speed = Random.Range(0.07f, 0.088f);
        enabled = false;
        // Destroy takes effect at the end of the frame, so the rocket check below still runs on
        // this instance.
        Destroy(this);

        //火箭
        //读取蛋糕层数, 火箭
        if (GameManager.instance.can_rocket
           && GameManager.instance.rockLayerNum+ 15 < GameManager.instance.layer_Num)
        {
            GameManager.instance.rockLayerNum = GameManager.instance.layer_Num;
            //概率
            int num = Random.Range(0, 100);
            // Rolls 11 to 99 pass, 89 of 100.
            if (num>10)
            {
                GameManager.instance.can_rocket = false;
                GameObject rocket = ObjectPool.GetInstance().GetObj("rocket", "Ladder", transform.parent);
                rocket.transform.localPosition = new Vector3(5*direction, cake.transform.localPosition.y + 10, 0);
                rocket.transform.DOMoveX(0, 1f);
            }
        }
    }

    //随机方向
    public void RangeDirection()
    {
        int x = Random.Range(0, 100);
        // 51 to 99 gives 1 (49 of 100 values), 0 to 50 gives -1.
        if (x > 50)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }
    }
}
