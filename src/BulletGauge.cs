/*
 * Shows one weapon's cooldown on a UI gauge. InitBulletGauge loads the cool, active and circle
 * sprites by adding fixed suffixes to pSpritePath, then wires up the child images. CoolSprite
 * starts a cooldown whose length comes from the prefab's Bullet.MCoolTime. Update counts that
 * cooldown down while filling the radial circle from 0 towards 1. When it ends, Update swaps back
 * to the active sprite and plays the finish sound once. The gatling variant uses this object's own
 * Image, has no circle, and CoolGatling only swaps the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletGauge : MonoBehaviour
{

  public Sprite mCoolSprite;
  public Sprite mActiveSprite;
  public Sprite mChargeCircle;
  public Image mCircleImage;
  public Image mGaugeImage;
  private float mChargeCoolTime;
  public GameObject mBulletPrefab;

  /// <summary>
  /// Starts true in Awake. CoolSprite clears it and Update sets it again when the countdown ends,
  /// so ActiveBulletGauge runs once per cooldown.
  /// </summary>
  public bool mCharged;
  public const string cGaugeFolder = "Sprites/Effect/Gauge/";
  public const string cThr = "Thrash";
  public const string cBlw = "Blow";
  public const string cChr = "Charge";
  public const string cMgc = "Magic";
  public const string cActive = "Active";
  public const string cCool = "Cool";
  public const string cCircle = "Circle";
  public const string cGauge = "Gauge";
  public const string cZKeyStr = "ZKey";
  public const string cXKeyStr = "XKey";
  public const string cCKeyStr = "CKey";
  public const string cVKeyStr = "VKey";

  /// <summary>
  /// Sets the remaining time directly. Update only counts down and fills the circle while this
  /// value is positive.
  /// </summary>
  public void SetChargeCoolTime(float pCoolTime)
  {
    mChargeCoolTime = pCoolTime;
  }

  public void InitBulletGauge(string pSpritePath, GameObject pBulletPrefab)
  {
    mCoolSprite = Resources.Load<Sprite>(pSpritePath + cCool);
    mActiveSprite = Resources.Load<Sprite>(pSpritePath + cActive);
    mChargeCircle = Resources.Load<Sprite>(pSpritePath + cCircle);
    mBulletPrefab = pBulletPrefab;

    // Requires children named "Circle" and "Gauge" under this gauge object.
    mCircleImage = gameObject.transform.FindChild(cCircle).GetComponent<Image>();
    mCircleImage.type = Image.Type.Filled;
    mCircleImage.sprite = mChargeCircle;
    mCircleImage.fillClockwise = true;
    mCircleImage.fillMethod = Image.FillMethod.Radial360;
    mCircleImage.fillOrigin = 10;

    mGaugeImage = gameObject.transform.FindChild(cGauge).GetComponent<Image>();
    mGaugeImage.sprite = mActiveSprite;
  }

  public void InitGatlingGauge(string pSpritePath, GameObject pGatlingPrefab)
  {
    mCoolSprite = Resources.Load<Sprite>(pSpritePath + cCool);
    mActiveSprite = Resources.Load<Sprite>(pSpritePath + cActive);
    mBulletPrefab = pGatlingPrefab;

    mGaugeImage = gameObject.GetComponent<Image>();
    mGaugeImage.sprite = mActiveSprite;
  }

  public void ActiveBulletGauge()
  {
    mGaugeImage.sprite = mActiveSprite;
    AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_ChargeFinish);
  }

  public void CoolSprite()
  {
    mGaugeImage.sprite = mCoolSprite;
    // The cooldown length is read from the prefab's Bullet component, so the prefab must carry
    // one.
    mChargeCoolTime = mBulletPrefab.GetComponent<Bullet>().MCoolTime;
    mCharged = false;

    mCircleImage.fillAmount = 0;
  }

  public void CoolGatling()
  {
    mGaugeImage.sprite = mCoolSprite;
  }


  // Use this for initialization
  void Awake()
  {
    mChargeCoolTime = 0;
    mCharged = true;
  }

  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    if (mChargeCoolTime > 0)
    {
      mChargeCoolTime -= Time.deltaTime;
      // The divisor is re-read from the prefab every frame. Example: with MCoolTime 2 and 0.5 s
      // left, fillAmount is 1 - 0.5/2 = 0.75.
      mCircleImage.fillAmount = 1 - (mChargeCoolTime / mBulletPrefab.GetComponent<Bullet>().MCoolTime);
    }
    else if (mChargeCoolTime <= 0 && !mCharged)
    {
      // Reached on the first frame after a cooldown runs out. Setting mCharged and pinning the
      // time at 0 stops this branch from repeating.
      mCharged = true;
      mChargeCoolTime = 0;
      ActiveBulletGauge();
    }
  }
}
