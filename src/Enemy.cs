/*
 * Base enemy that walks left by MSpeed every physics step and reacts to trigger contacts according
 * to the other collider's tag. On a Bullet hit, it picks a multiplier by comparing the bullet's
 * tag with the enemy's own tag. It then lowers both HP values, and either fades out and adds
 * score, or is knocked back to the right. Reaching EndLine sets the shared Stage.sGameOver flag
 * and asks the Stage on BackGround to show the failure screen. Clear and Bomb contacts start the
 * fade-out, the latter through the virtual HitBomb. Walking stops while mDown (dying) or mDamaged
 * (being knocked back) is set, and once the game is over.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{


  protected float nextTime;
  protected Color color;
  protected Image image;
  public int mHP;
  public int mAttackPower;
  public int mScorePoint;
  public int mSpeed;
  protected RectTransform mRT;

  /// <summary>
  /// mDown is set by flash and never cleared, so a dying enemy stops walking for good. mDamaged is
  /// set and cleared by KnockBack.
  /// </summary>
  protected bool mDown;
  protected bool mDamaged;

  public float interval = 0.2f;
  public float mDestroyDelay = 0.5f;
  /// <summary>
  /// Tag names compared with the bullet's tag and with this enemy's tag. Any tag not listed falls
  /// to the normal multiplier.
  /// </summary>
  public const string cBulletStr = "Bullet";
  public const string cBlwStr = "Blow";
  public const string cChrStr = "Charge";
  public const string cMgcStr = "Magic";
  public const string cThrStr = "Thrash";
  public const string cBlwEnemyStr = "BlowEnemy";
  public const string cChrEnemyStr = "ChargeEnemy";
  public const string cMgcEnemyStr = "MagicEnemy";
  public const string cThlEnemyStr = "ThlashEnemy";
  public const string cEnemyStr = "Enemy";
  public const string cEnemyBossStr = "EnemyBoss";
  public const string cBombStr = "Bomb";
  public const string cEndLineStr = "EndLine";
  public const string cClearStr = "Clear";
  protected const float cKnockBackPower = 1.5f;
  /// <summary>
  /// Multiplier when a bullet matches the enemy's type. It doubles the damage the enemy takes and
  /// halves, by integer division, the damage the bullet takes back.
  /// </summary>
  public const int cWeaknessValue = 2;
  public const int cNormalValue = 1;
  public const int cAddPoint = 1100;
  /// <summary>
  /// Both are used by SumPoint, so an enemy killed further right, counted from local x -640, earns
  /// more.
  /// </summary>
  public const int cDefaultLocation = 640;
  public const float cPowerPoint = 0.05f;
  protected IEnumerator mCoroutine;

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

  public int MScorePoint
  {
    get
    {
      return mScorePoint;
    }
    set
    {
      mScorePoint = value;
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

  /// <summary>
  /// Requires an Image and a RectTransform on the same object. Both are cached here for walking and
  /// fading, and EnemyBoss calls this through base.Awake.
  /// </summary>
  protected void Awake()
  {
    mDown = false;
    mDamaged = false;
    nextTime = 0;
    image = gameObject.GetComponent<Image>();
    color = image.color;
    mRT = GetComponent<RectTransform>();
  }

  void Start()
  {
  }
  protected virtual void FixedUpdate()
  {
    if (!Stage.sGameOver && !mDown && !mDamaged)
    {
      // The step is in local units per physics step, not per second.
      mRT.localPosition = new Vector2(mRT.localPosition.x - MSpeed, mRT.localPosition.y);
    }
  }

  //ドラゴンが打ち出したbulletをBulletの種類から判断する
  protected void BulletSwitch(Bullet pBullet)
  {
    // The bullet's own tag selects both the hit sound and the damage rule. Any other tag plays the
    // gatling hit sound and deals normal damage.
    switch (pBullet.tag)
    {
      case cBlwStr:
        AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_Blow);
        SumDamage(pBullet, JudgeEnemyType(cBlwStr));
        break;
      case cChrStr:
        AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_Charge);
        SumDamage(pBullet, JudgeEnemyType(cChrStr));
        break;
      case cMgcStr:
        AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_Magic);
        SumDamage(pBullet, JudgeEnemyType(cMgcStr));
        break;
      case cThrStr:
        AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_Thrash);
        SumDamage(pBullet, JudgeEnemyType(cThrStr));
        break;
      default:
        AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_GatlingHit);
        SumDamage(pBullet, cNormalValue);
        break;
    }
  }


  //ドラゴンが打ち出したbulletの種類と敵クラスの種類を判断して攻撃力倍率を求める
  protected int JudgeEnemyType(string pBulletType)
  {
    //当たった敵の種類を判定
    switch (this.gameObject.tag)
    {
      // Each typed enemy is weak only to the bullet of its own type. For example, a BlowEnemy hit
      // by a Blow bullet gets 2, and by a Magic bullet gets 1.
      case cBlwEnemyStr:
        //敵と弾の相性がよければ戦力２分の１のダメージ
        if (pBulletType == cBlwStr)
          return cWeaknessValue;
        return cNormalValue;
      case cChrEnemyStr:
        if (pBulletType == cChrStr)
          return cWeaknessValue;
        return cNormalValue;
      case cMgcEnemyStr:
        if (pBulletType == cMgcStr)
          return cWeaknessValue;
        return cNormalValue;
      case cThlEnemyStr:
        if (pBulletType == cThrStr)
          return cWeaknessValue;
        return cNormalValue;
      default:
        return cNormalValue;
    }
  }

  //ダメージを計算 /ドラゴンが打ち出した弾と敵クラスを判定し双方のHPを減らす
  protected void SumDamage(Bullet pBullet, int pAttribute)
  {
    // Example: bullet attack 3, enemy attack 5, multiplier 2. The enemy loses 3*2 = 6 HP, and the
    // bullet loses 5/2 = 2 HP after integer division.
    MHP -= pBullet.MAttackPower * pAttribute;
    Debug.Log("pBullet.hp:" + pBullet.MHP + System.Environment.NewLine
    + "EnemyHP" + MHP);
    pBullet.MHP -= MAttackPower / pAttribute;
    Debug.Log("pBullet.HP :" + pBullet.MHP + System.Environment.NewLine
     + "EnemyAttPower:" + mAttackPower);
    Debug.Log("pAttribute:" + pAttribute);
  }

  //スコアを加算
  public void SumPoint()
  {
    // Uses the position at the moment of the kill. Example: mScorePoint 100 at local x 160 adds
    // floor(100 + (640+160)*0.05) = 140.
    Stage.sScorePoint += (long)Mathf.Floor((mScorePoint + ((cDefaultLocation + mRT.localPosition.x)*cPowerPoint)));
  }

  protected void OnTriggerEnter2D(Collider2D collision)
  {
    //当たったオブジェクトによって条件判定
    if (!Stage.sGameOver)
    {
      // Setting sGameOver before calling CalledFail means later enemies skip this whole block, so
      // the failure screen is raised once.
      if (collision.tag == cEndLineStr)
      {//敵がエンドラインに到達した場合　ゲームオーバー
        Stage.sGameOver = true;
        Debug.Log("GameOver");
        // Requires a scene object named BackGround that carries the Stage component.
        var BG = GameObject.Find("BackGround").GetComponent<Stage>();
        BG.CalledFail();
      }
      else if (collision.tag == cClearStr)
      {
        //boss以外の敵がクリアラインに到達したら、点滅させて消える
        StartCoroutine("flash");
      }
      else if (collision.tag == cBombStr)
      {
        HitBomb();
      }
      else
      {
        // Every other contact goes to JudgeBullet, which ignores objects that have no Bullet
        // component.
        JudgeBullet(collision);
      }
    }
  }

  /// <summary>
  /// 継続処理　/
  /// 重なっている最中、敵の動きを少しずつ止める(ノックバックさせる)
  /// </summary>
  /// <param name="collision"></param>
  protected void OnTriggerStay2D(Collider2D collision)
  {
    //すごく当たった？
    var lBullet = collision.GetComponent<Bullet>();
    // A new KnockBack starts on every physics step the bullet stays overlapped, so the pushes run
    // side by side and add up. mCoroutine only holds the latest one.
    if (lBullet != null)
    {
      mCoroutine = KnockBack(mRT, lBullet);
      StartCoroutine(mCoroutine);
    }
  }

  protected virtual void HitBomb()
  {
    AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_GatlingHit);
    StartCoroutine("flash");
  }

  /// <summary>
  /// 衝突判定 / 
  ///</summary> 当たった場合その当たった対象でのダメージ計算を行ったのち、目視ダメージを相手にいれる
  /// <param name="collision"></param>
  protected void JudgeBullet(Collider2D collision)
  {
    //当たってきたオブジェクトのクラスが取得できた場合
    var lTargetBullet = collision.GetComponent<Bullet>();//取得
    if (lTargetBullet != null)
    {
      // BulletSwitch changes both HP values before the checks below read them.
      BulletSwitch(lTargetBullet);//bulletの種類とダメージ計算

      // Score is added once: a second hit on an enemy already dying (mDown) adds nothing.
      if (MHP <= 0 && !mDown)//もし敵のHPが0以下になったら
      {
        StartCoroutine("flash");//点滅しながら消える
        SumPoint();//スコアを加算
      }
      else if (MHP > 0)
      {
        //敵がまだ生存している場合はノックバック
        mCoroutine = KnockBack(mRT, lTargetBullet);
        StartCoroutine(mCoroutine);
        Debug.Log(lTargetBullet.MKnockBackVolume);
      }

      // The bullet is destroyed when its own HP runs out, whether the enemy died or not. A bullet
      // with HP left stays in flight.
      if (lTargetBullet.MHP <= 0)
      {
        Destroy(lTargetBullet.gameObject);
      }
    }
  }


  /// <summary>
  /// 敵がノックバックするためのメソッド
  /// </summary>
  /// <param name="pRT"></param> 敵の位置情報
  /// <param name="pBullet"></param> 弾のスピードを参照する
  /// <returns></returns>
  protected IEnumerator KnockBack(RectTransform pRT, Bullet pBullet)
  {
    mDamaged = true;  //ノックバック中の移動を止めるフラグ
    float lKnockBackJoin = 0;
    // Example: speed 10 and knock-back volume 40 push 15 units a frame for three frames (the total
    // is 0, 15, 30 before each push), 45 units in all. A volume of 0 or less ends at once.
    while (lKnockBackJoin < pBullet.MKnockBackVolume)
    {
      pRT.localPosition = new Vector2(pRT.localPosition.x + (pBullet.mSpeed * cKnockBackPower), pRT.localPosition.y);
      lKnockBackJoin += pBullet.mSpeed * cKnockBackPower;
      yield return null;
    }
    // Cleared when this push ends, even if another KnockBack started later is still running.
    mDamaged = false;
  }

  /// <summary>
  /// 点滅コルーチン /
  /// スプライトの透過度が徐々に変わっていく
  /// </summary>
  /// <returns></returns>
  protected IEnumerator flash()
  {
    mDown = true; //敵が死ぬ演出中は移動しない
    Destroy(this.gameObject.GetComponent<Rigidbody2D>());//当たり判定を失くす
    //スプライトたちにきける透過度に関する条件式
    for (var i = 0; i < 2; i++)
    {
      // Each pass lowers alpha by 0.1 per frame from full opacity. The next pass starts again at
      // 1.0, which produces the blink before the enemy is destroyed.
      for (var j = 1.0f; j > 0.0f; j -= 0.1f)
      {
        nextTime += Time.deltaTime;
        image.color = new Color(image.color.r, image.color.g, image.color.b, j);//透過度を下げる
        yield return 0;
      }
      nextTime = 0;
      yield return 0;
    }

    Destroy(this.gameObject);//点滅が終わったら敵を消すよぉ
  }
}
