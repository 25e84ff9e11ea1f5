/*
 * Each physics step, sets the bomb's velocity to thrust along mAngle, and destroys the bomb once
 * its local x passes 1400.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
  public float mAngle;
  public float thrust;
  private Rigidbody2D mRD;
  public float mCoolTime;

  public float MCoolTime
  {
    get
    {
      return mCoolTime;
    }

    set
    {
      mCoolTime = value;
    }
  }

  void Start()
  {
    mRD = GetComponent<Rigidbody2D>();
  }
  void FixedUpdate()
  {
    // mAngle is in radians, as Mathf.Cos and Mathf.Sin expect.
    mRD.velocity = new Vector2(thrust * Mathf.Cos(mAngle), thrust * Mathf.Sin(mAngle));
    if (transform.localPosition.x > 1400)
    {
      Destroy(gameObject);
    }

  }
}
