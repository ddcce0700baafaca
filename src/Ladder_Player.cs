/*
 * Controls the player: a tap that is not over UI launches a physics jump, and each collision
 * decides what happened. A Ground hit counts as a landing only after the jump has risen more than
 * one unit; otherwise a cake has struck the player and the game fails. Landings stop the body,
 * score through GameManager, raise the camera and snap onto the cake, while a rocket pickup lifts
 * player and camera and has GameManager build ten cakes. Start also creates the GameManager object
 * the scene relies on.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class Ladder_Player : MonoBehaviour
{
    Transform m_Camera;
    Animator anim;
    public Sprite p_Jump;
    public Sprite p_idle;
    public RuntimeAnimatorController controoler;
    float nowCakeYPos;
    float startJumpYPos;
    Rigidbody2D rigid2D;
    GameObject rocketEffest;   //火箭特效
    int jump_Force = 800;      //跳跃值
    bool can_Jump = true;      //可以跳
    bool can_move=true;       //可以移动
    int cakeHeight = 55;      //蛋糕叠加高度

    List<Tweener> tweenerArray = new List<Tweener>();
    bool m_die = true;       //结算结果
    bool b_rocket;           //使用火箭
    int combo_Num;          //踩方块抖动的数量
    Vector3 gPos;
    //开始执行
    void Start()
    {
        // AddComponent runs GameManager's Awake at once, so GameManager.instance is set before
        // this object's first Update.
        GameObject gameManager = new GameObject("GameManger");
        gameManager.AddComponent<GameManager>();
        m_Camera = GameObject.Find("Canvas/Main Camera").transform;
        anim = GetComponent<Animator>();
        rigid2D = GetComponent<Rigidbody2D>();
        rocketEffest = gameObject.transform.GetChild(1).gameObject;
    }
    void Update()
    {
        if (GameManager.instance.status != GameManager.Status.Playing) return;

        PlayerJumpClick();
    }
    public void Init(bool _start)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        rigid2D.velocity = Vector3.zero;
        transform.localPosition = new Vector3(0, -5f, 80f);

        m_Camera.gameObject.GetComponent<Camera>().orthographicSize = 6f;
        m_Camera.transform.localPosition = new Vector3(0, -156f, 0);
        // _start true (a retry) goes straight into a new run through CameraMove; false only resets
        // for the main screen.
        if (_start)
        {
            GameManager.instance.CameraMove();
        }
        anim.SetBool("Jump", false);
        this.GetComponent<SpriteRenderer>().sprite = p_idle;
        anim.enabled = true;
        can_Jump = true;
        combo_Num = 0;
    }
    //跳跃执行
    void PlayerJumpClick()
    {
        if (can_Jump && Input.GetMouseButtonDown(0))
        {
            // With no touch (a mouse click, as in the Editor) the mouse's pointer id -1 is checked.
            if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {
                anim.SetBool("Jump", true);
                SoundManager.GetInstance().PlaySound("Ladder/JU_Voice_3");

                rigid2D.gravityScale = 5f;
                can_Jump = false;
                startJumpYPos = transform.localPosition.y;
                // Gravity scale 5 and an upward force of 800 make the jump; can_Jump stays false
                // until a Table or Ground collision restores it.
                rigid2D.AddForce(Vector2.up * jump_Force);
            }
        }
        if (!can_Jump && m_die)
        {
            // Once the player is more than one unit above the take-off height, m_die is cleared so
            // the next Ground hit counts as a landing.
            if (startJumpYPos + 1 < transform.localPosition.y)
            {
                m_die = false;
            }
        }
    }


    //死亡判定
    bool DieDirection(Collision2D other)
    {
        // m_die still true means no jump has risen past one unit, so this Ground contact is a hit:
        // with a CreatCake it is a death, without one it is ignored. The line is sent off-screen
        // before that check.
        if (m_die)
        {
            GameManager.instance.line.transform.position = Vector3.up * -999f;
            if (other.gameObject.GetComponent<CreatCake>()==null)
            {
                return false;
            }
            SoundManager.GetInstance().PlaySound("Ladder/JU_Die");
            rigid2D.gravityScale = 5f;
            anim.enabled = true;
            GameManager.instance.status = GameManager.Status.Fail;
            // The player is knocked the way the cake travels, e.g. direction 1 pushes right and up
            // with 400 each.
            if (other.gameObject.GetComponent<CreatCake>().direction > 0)
            {
                anim.SetBool("Right", true);
            rigid2D.AddForce(Vector2.right * 400 + Vector2.up * 400);
            }
            else
            {
                anim.SetBool("Left", true);
                rigid2D.AddForce(-Vector2.right * 400 + Vector2.up * 400);
            }
            Invoke("showAgainPanel", 2f);
        return true;
        }
        // A landing re-arms m_die for the next jump.
        m_die = true;
        return false;
    }
    void showAgainPanel()
    {
        Ladder_UI.instance.showAgainPanel();
        transform.GetChild(0).gameObject.SetActive(false);
        anim.SetBool("Right",false);
        anim.SetBool("Left", false);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        //死亡
        if (other.gameObject.tag == "Table")
        {
            anim.SetBool("Jump", false);
            anim.enabled = true;
            m_die = true;
            can_Jump = true;
        }

        //底面
        if (other.gameObject.tag == "Ground")
        {
            //跳跃动画
            anim.SetBool("Jump", false);
            //死亡
            if (DieDirection(other))
            {
                GameManager.instance.cb_num = 0;
                return;
            }
            SoundManager.GetInstance().PlaySound("Ladder/LA_On");
            rigid2D.velocity = Vector3.zero;
            // Gravity zero holds the player where it landed until the next jump sets it back to 5.
            rigid2D.gravityScale = 0;
            //火箭
            if (b_rocket)
            {
                GameManager.instance.cb_num = 0;
                b_rocket = false;
            }
            else
            {
                CreatCake m_creat = other.gameObject.GetComponent<CreatCake>();
                if (m_creat==null)
                {
                    return;
                }
                // Landing on a cake that is still sliding breaks the combo; landing on one that
                // has stopped grows it and shows that many markers.
                if (m_creat.can_move)
                {
                    GameManager.instance.cb_num = 0;
                    combo_Num = 0;
                }
                if (!m_creat.can_move)
                {
                    combo_Num++;
                    GameManager.instance.ShowComboEffest(combo_Num,other.transform.position);
                }
                GameManager.instance.AddScore(1);
            }
            anim.enabled = true;
            can_Jump = true;

            // can_move is false during the rocket's camera flight, so that tween is not disturbed.
            if (can_move)
            {
                m_Camera.DOLocalMoveY(m_Camera.localPosition.y + cakeHeight, 0.5f);
            }

            GameManager.instance.LayerTenEffest();
            nowCakeYPos = other.transform.localPosition.y;
            //必须要重新赋值 不然会Y轴会越来越小
            gPos.x = transform.position.x;
            gPos.y = other.transform.localPosition.y + 0.3f;
            gPos.z = 80;
            transform.position = gPos;
        }

        //火箭
        if (other.gameObject.tag == "Rocket")
        {
            SoundManager.GetInstance().PlaySound("Ladder/LA_Fly");
            anim.SetBool("Jump", false);
            rocketEffest.SetActive(false);
            rocketEffest.SetActive(true);
            b_rocket = true;
            ObjectPool.GetInstance().RecycleObj(other.gameObject);
            // The pickup is recycled even when the game is no longer playing.
            if (GameManager.instance.status != GameManager.Status.Playing) return;
            rigid2D.gravityScale = 0;
            // Gravity is off while the player tweens toward y + 15 over 2.5 s, then giveForce
            // restores it. The camera rises 55 * 14 = 770 over the same time, then CmaeraDown
            // lowers it 137.5 in 1 s and CanMove lets landings move it again.
            transform.DOMoveY(transform.localPosition.y + 15, 2.5f).OnComplete(giveForce);
            m_Camera.DOLocalMoveY(m_Camera.localPosition.y + cakeHeight * 14, 2.5f).OnComplete(CmaeraDown);
            can_move = false;
            GameManager.instance.AddTenCake(nowCakeYPos);
            SoundManager.GetInstance().PlaySound("Ladder/JU_Vioce_2");
            SoundManager.GetInstance().PlaySound("Ladder/LA_Fly");
        }
    }
    void giveForce()
    {
        rigid2D.gravityScale = 5f;
    }
    void CmaeraDown()
    {
        m_Camera.DOLocalMoveY(m_Camera.localPosition.y - cakeHeight * 2.5f, 1f).OnComplete(CanMove);
    }
    void CanMove()
    {
        can_move = true;
    }
}
