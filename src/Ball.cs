/*
 * Moves the player ball each frame with its own vertical physics and decides what a downward
 * landing means. Update does nothing while FreeFallManager reports death or pause. Otherwise Drop
 * applies gravity, and Bounce then tests a box under the ball against the Chocolate and Ground
 * layers. combo_Num is shared state: CreatCircle raises it each time the ball falls past a ring,
 * and every landing here resets it to zero. A combo of three or more also removes the top ring.
 */
using UnityEngine;
 
public class Ball : MonoBehaviour
{
    SphereCollider sphereCollider;
    public float bounceSpeed;
    public float gravity;
    public float maxSpeed = 1;
    float radius;
    float speed;
    public int combo_Num;
    public GameObject crashEffest;
    CreatCircle crate_Cricle;
    Animator anim;
    bool idDrop = false;
    #region Unity周期方法
    void Start()
    {
        sphereCollider = GetComponent<SphereCollider>();
        radius = sphereCollider.radius;
        // Replaces any Inspector value with the scene object named CrashEffect.
        crashEffest = GameObject.Find("CrashEffect");
        anim = GetComponent<Animator>();
    }
    void Drop()
    {
        if (speed == 0.45f)
        {
            anim.SetBool("Jump",true);
        }
        // Speed is a distance per frame, not per second, so after clamping the ball moves at most
        // maxSpeed units a frame, e.g. 1 unit with the default.
        speed -= gravity * Time.deltaTime;
        speed = Mathf.Clamp(speed, -maxSpeed, maxSpeed);
        transform.position += new Vector3(0, speed, 0);
    }
    void Bounce()
    {
        // Rising or level motion skips the test, so the ball only lands while moving down.
        if (speed >= 0)
        {
            return;
        }
        // The probe box is centred one radius below the ball, with half extents of half the
        // radius.
        Vector3 checkPosition = transform.position + new Vector3(0, -radius, 0);
        Vector3 halfDiameter = new Vector3(radius * 0.5f, radius * 0.5f, radius * 0.5f);
        // Chocolate is tested before Ground, so touching both counts as a chocolate hit.
        if (Physics.OverlapBox(checkPosition, halfDiameter, Quaternion.identity, LayerMask.GetMask("Chocolate")).Length > 0)
        {
            // A combo of three or more survives the chocolate, removes the top ring and bounces;
            // anything less ends the round.
            if (combo_Num >= 3)
            {
                SoundManager.GetInstance().PlaySound("FreeFall/FA_On");
                GameObject.Find("CricleParent").GetComponent<CreatCircle>().circleDrop(1);
                combo_Num = 0;
                speed = bounceSpeed;
                crashEffest.transform.localPosition = checkPosition;
                 //特效显示
                crashEffest.SetActive(false);
                // Turning the effect off and back on restarts it even while it is still showing
                // from the last landing.
                crashEffest.SetActive(true);
                return;
            }
            else
            {
                  SoundManager.GetInstance().PlaySound("FreeFall/JU_Die");
                combo_Num = 0;
                FreeFallManager.Instance.isDie = true;
                // isDie takes effect at once and freezes Update; the result panel follows 1.5
                // seconds later.
                Invoke("showDiePanel", 1.5f);
                transform.GetChild(0).gameObject.SetActive(false);
                return;
            }
        }
        if (Physics.OverlapBox(checkPosition, halfDiameter, Quaternion.identity, LayerMask.GetMask("Ground")).Length > 0)
        {
            anim.SetBool("Jump", false);
            SoundManager.GetInstance().PlaySound("FreeFall/FA_On");
            if (combo_Num >= 3)
            {
                GameObject.Find("CricleParent").GetComponent<CreatCircle>().circleDrop(1);
            }
            combo_Num = 0;
            speed = bounceSpeed;
            crashEffest.transform.localPosition = checkPosition;
            //特效显示
            crashEffest.SetActive(false);
            crashEffest.SetActive(true);
        }
    }
    void showDiePanel()
    {
        FreeFallUI.Instance.ShowResultPanel();
    }

    void Update()
    {
        //死亡后 return
        if (FreeFallManager.Instance.isDie || FreeFallManager.Instance.isPause)
        {
            return;
        }

        Drop();
        Bounce();
    }
    #endregion

}
