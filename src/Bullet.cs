/*
 * Holds a shot's stats, which Enemy reads and lowers on impact. Each physics step it moves the
 * shot right by mSpeed local units, and destroys it once its world x reaches 2560.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{

  public int mHP;               //弾の耐久力
  public int mAttackPower;    //弾の攻撃力
  public int mSpeed;          //弾の飛ぶスピード
  public int mKnockBackVolume;//弾のノックバック
  public float mCoolTime;       //次の弾発射までの時間

  protected RectTransform mRT;        //弾の位置情報を入れる用

  public int MSpeed
  {
    get
    {
      return mSpeed;
    }

    set
    {
      mSpeed = value;
    }
  }

  public int MHP
  {
    get
    {
      return mHP;
    }

    set
    {
      mHP = value;
    }
  }

  public int MAttackPower
  {
    get
    {
      return mAttackPower;
    }

    set
    {
      mAttackPower = value;
    }
  }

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

  public int MKnockBackVolume
  {
    get
    {
      return mKnockBackVolume;
    }

    set
    {
      mKnockBackVolume = value;
    }
  }

  // Use this for initialization
  protected void Awake()
  {
    // Cached in Awake because FixedUpdate moves the shot through it from the first physics step.
    mRT = GetComponent<RectTransform>();
   }

  void Start()
  {
  }

  protected void FixedUpdate()
  {
    mRT.localPosition = new Vector2(mRT.localPosition.x + mSpeed, mRT.localPosition.y);
    // The bound is tested on world position, while the step above moves in local units.
    if (mRT.position.x >= 2560)
    {
      Destroy(gameObject);
    }
  }
}
