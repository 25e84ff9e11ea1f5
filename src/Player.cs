/*
 * Runs the player character on the battle screen. Awake reads the choices held by the StageInfo
 * object: it sets up each key gauge with a bullet prefab or removes it, and it picks the
 * background and the bomb gauge position for the chosen mode. Update acts only while the stage has
 * started and is neither cleared nor over. In gatling mode, holding Space fires a stream of
 * bullets. Otherwise, releasing Space sets off a bomb volley once its cool time has run out, and
 * releasing Z, X, C or V fires that key's bullet if its gauge is charged. The arrow keys move the
 * player between four lanes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public GameObject mBulletPrefab;
    public GameObject mThrashPrefab;
    public GameObject mBlowPrefab;
    public GameObject mChargePrefab;
    public GameObject mMagicPrefab;
    public GameObject mBombPrefab;
    public GameObject mGatlingPrefab;
    public GameObject mUI;

    public Sprite mShootThrash; //撃っているときのスプライト
    public Sprite mShootBlow;
    public Sprite mShootCharge;
    public Sprite mShootMagic;
    public Sprite mNormalStateSprite;

    public Image mPlayerImage;

    public const float cWaitShootTime = 1.0f; //ショット後スプライトが戻る時間
    public const float cChangeBombTime = 2f; //爆弾を変える時間

    public BulletGauge mZkeyGauge;
    public BulletGauge mXKeyGauge;
    public BulletGauge mCKeyGauge;
    public BulletGauge mVKeyGauge;
    public BulletGauge mBombGauge;

    public float mThlCoolTime;
    public float mBlwCoolTime;
    public float mChrCoolTime;
    public float mMgcCoolTime;
    public float mBmbCoolTime;
    /// <summary>
    /// Seconds of held Space since the last gatling shot. It is reset to 0 rather than reduced by
    /// cGatlingRate, so leftover time is dropped and at most one bullet leaves per frame.
    /// </summary>
    private float mGatlingWait;
    private const float cGatlingRate = 0.1f;
    /// <summary>
    /// mGatlingVolume and mSumVolumeTime only feed the shots-per-second debug log.
    /// </summary>
    private int mGatlingVolume;
    private float mSumVolumeTime;

    /// <summary>
    /// Delay in seconds between releasing Space and the first wave of bombs.
    /// </summary>
    public float mBombWait = 0.9f;

    private bool mShootBomb;
    /// <summary>
    /// Lane index from 1 (top) to 4 (bottom). Each lane is 130 units below the one above, so lane 4
    /// sits at y 235 - 3 * 130 = -155.
    /// </summary>
    private int PlayerLine; //プレイヤーの現在レーン
    RectTransform PlayerRT;

    private bool mGatlingNow;

    private Bomb mBmb;
    private Image mBmbImage;
    private BulletGauge mBmbGO;
    private GameObject mBackGround;

    private SelectStageInfo mStageInfo;

    public const string cStageInfoStr = "StageInfo";
    public const string cBattleStageStr = "BattleStage";
    public const string cGaugeFolder = "Sprites/Effect/Gauge/";

    public const string cThr = "Thrash";
    public const string cBlw = "Blow";
    public const string cChr = "Charge";
    public const string cMgc = "Magic";
    public const string cGtl = "Gatling";
    public const string cBlt = "Bullet";

    public const string cActive = "Active";
    public const string cCool = "Cool";
    public const string cCircle = "Circle";
    public const string cGauge = "Gauge";
    public const string cZKeyStr = "ZKey";
    public const string cXKeyStr = "XKey";
    public const string cCKeyStr = "CKey";
    public const string cVKeyStr = "VKey";

    void Awake()
    {
        PlayerLine = 1;
        PlayerRT = GetComponent<RectTransform>();
        // Lane 1 is at local y 235, which is the start line that Update's lane moves count from.
        PlayerRT.localPosition = new Vector2(PlayerRT.localPosition.x, 235);
        mBmb = mBombPrefab.GetComponent<Bomb>();
        mStageInfo = GameObject.Find(cStageInfoStr).gameObject.GetComponent<SelectStageInfo>();
        mUI = GameObject.Find("UI");
        // mBmbGO is the BombGauge found under UI. Normal mode swaps its Image between active and
        // cool sprites, while mBombGauge is the inspector reference used for the gatling gauge.
        mBmbGO = mUI.transform.FindChild("BombGauge").gameObject.GetComponent<BulletGauge>();
        mBmbImage = mBmbGO.GetComponent<Image>();
        mPlayerImage = GetComponent<Image>();
        mBackGround = GameObject.Find("BackGround");
        
        Stage TempStage = mBackGround.GetComponent<Stage>();
        Image TempBackIMG = mBackGround.GetComponent<Image>();
        // Positioned through the inspector-assigned mBombGauge, not the looked-up mBmbGO.
        RectTransform TempBombRT = mBombGauge.gameObject.GetComponent<RectTransform>();

        // Each key gauge gets the prefab of its selected bullet. A key set to Gatling has its
        // gauge object destroyed, and SelectGatlingMode assigns Gatling to all four keys.
        InitKeyOfBullet(mStageInfo.mZKey, mZkeyGauge);
        InitKeyOfBullet(mStageInfo.mXKey, mXKeyGauge);
        InitKeyOfBullet(mStageInfo.mCKey, mCKeyGauge);
        InitKeyOfBullet(mStageInfo.mVKey, mVKeyGauge);

               
        if (mStageInfo.mGatlingMode) //ガトリングモード
        {
            // In gatling mode the bomb gauge is reused as the gatling gauge and moved to x 3.
            // Normal mode keeps it at x 505.
            mBombGauge.InitGatlingGauge(cGaugeFolder + cGtl, mGatlingPrefab);
            TempBombRT.localPosition = new Vector2(3,-295);
            TempBackIMG.sprite = TempStage.mBackOfGatling;
        }
        else //通常モード
        {
            TempBombRT.localPosition = new Vector2(505, -295);
            TempBackIMG.sprite = TempStage.mBackOfBullet;
        }

        mShootBomb = false;
        mGatlingNow = false;
        mGatlingWait = 0f;
        mGatlingVolume = 0;
        mSumVolumeTime = 0f;
    }


    /// <summary>
    /// Builds the gauge sprite folder from the attribute, for example Thrash gives
    /// "Sprites/Effect/Gauge/Thrash", and pairs it with that bullet's prefab. A value with no case
    /// leaves the gauge untouched.
    /// </summary>
    void InitKeyOfBullet(
        SelectStage.BulletAttributes pBulletAttribute,
        BulletGauge pBulletGauge)
    {
        switch (pBulletAttribute)
        {
            case SelectStage.BulletAttributes.Thrash:
                pBulletGauge.InitBulletGauge(cGaugeFolder + cThr, mThrashPrefab);
                break;

            case SelectStage.BulletAttributes.Blow:
                pBulletGauge.InitBulletGauge(cGaugeFolder + cBlw, mBlowPrefab);
                break;

            case SelectStage.BulletAttributes.Charge:
                pBulletGauge.InitBulletGauge(cGaugeFolder + cChr, mChargePrefab);
                break;

            case SelectStage.BulletAttributes.Magic:
                pBulletGauge.InitBulletGauge(cGaugeFolder + cMgc, mMagicPrefab);
                break;

            case SelectStage.BulletAttributes.Gatling:
                Destroy(pBulletGauge.gameObject);
                break;
        }
    }


    /*!
     * @brief   UIの弾(プレハブ)をインスタンス化する
     * @param   pBulletPrefab:弾のプレハブ
     * @param   pBornPosition:弾の生成位置
     * @return  void
     */
    void InstantiateBullet(GameObject pBulletPrefab, Vector2 pBornPosition)
    {
        GameObject TempBullet = Instantiate(pBulletPrefab);
        // The bullet is parented first so that the position set below is local to the background.
        // SetParent keeps the world transform by default, which can change the local scale, so the
        // scale is reset to 1.
        TempBullet.transform.SetParent(mBackGround.transform);
        
        RectTransform TempRT = TempBullet.GetComponent<RectTransform>();
        TempRT.localPosition = pBornPosition;
        TempRT.localScale = new Vector3(1, 1, 1);
    }


    /*!
    * @brief   弾のショットサウンドを再生する
    * @param   pBullet:撃った弾
    * @return  void
    */
    void PlayShootSE(GameObject pBullet)
    {
        // Every bullet kind plays the same shoot sound.
        AppSound.mInstance.SE_Shoot.Play();
    }
    

    //弾を撃ったときの状態スプライトに変える
    void ShowShootSprite(GameObject pBullet)
    {
        // Matched by the prefab's tag. Tags other than the four bullet kinds, such as gatling
        // bullets, leave the sprite unchanged.
        switch (pBullet.tag)
        {
            case cThr:
                StartCoroutine(ChangePlayerSprite(mShootThrash, cWaitShootTime));
                break;

            case cBlw:
                StartCoroutine(ChangePlayerSprite(mShootBlow, cWaitShootTime));
                break;

            case cChr:
                StartCoroutine(ChangePlayerSprite(mShootCharge, cWaitShootTime));
                break;

            case cMgc:
                StartCoroutine(ChangePlayerSprite(mShootMagic, cWaitShootTime));
                break;
        }
    }


    /*!
    * @brief    撃った後に変える状態間隔を記述
    * @param    pShootSprite:撃った後に変える状態間隔
    * @param    pWaitTime:撃った後に変える状態間隔の有効時間
    * @return   class IEnumerator:コルーチン
    */
    IEnumerator ChangePlayerSprite(Sprite pShootSprite, float pWaitTime)
    {
        // The shot sprite stays for pWaitTime seconds and then the normal sprite is restored.
        this.mPlayerImage.sprite = pShootSprite;

        yield return new WaitForSeconds(pWaitTime);
        this.mPlayerImage.sprite = mNormalStateSprite;
    }


    /*!
     * @brief 爆弾の発光
     * @return class IEnumerator:コルーチン
     */
    IEnumerator BlowUpBomb()
    {
        // Fires 5 waves 0.3 s apart after mBombWait. With the default 0.9, the waves come at 0.9,
        // 1.2, 1.5, 1.8 and 2.1 s, making 60 bombs in all.
        yield return new WaitForSeconds(mBombWait);

        StartCoroutine(ChangePlayerSprite(mShootCharge, cChangeBombTime));

        for (int i = 0; i < 5; i++)
        {
            // Twelve bombs per wave with j from -6 to 5, so the angle j * 0.15 spans -0.9 to 0.75
            // radians on a 30-unit arc centred 65 right and 8 up from the player. For example, j =
            // 0 lands at (+95, +8), and j = -6 lands near (+83.7, -15.5) with a rotation of -180
            // degrees.
            for (int j = -6; j < 6; j++)
            {
                float angle = 0.15f; //ラジアンで出している

                float r = 30f; //回る半径

                GameObject lBomb = Instantiate(mBombPrefab, this.mBackGround.transform);
                lBomb.GetComponent<RectTransform>().localPosition = new Vector2(
                    this.transform.localPosition.x + 65 + r * Mathf.Cos(j * angle),
                    this.transform.localPosition.y + 8 + r * Mathf.Sin(j * angle));

                lBomb.GetComponent<RectTransform>().rotation = Quaternion.AngleAxis(j * 30, Vector3.forward);
                // Receives the same radian angle that was used to place it on the arc.
                lBomb.GetComponent<Bomb>().mAngle = j * angle;
            }

            yield return new WaitForSeconds(0.3f);
        }
    }


	void Update () {
        // Static flags on Stage gate all input, including lane moves.
        if (!(Stage.sClear) &&
            !(Stage.sGameOver) &&
            Stage.sStart)
        {
            if (mStageInfo.mGatlingMode)
            {
                // GetKey is true on every frame while Space is held, so the stream continues until
                // release.
                if (Input.GetKey(KeyCode.Space))
                {
                    mGatlingWait += Time.deltaTime;
                    mSumVolumeTime += Time.deltaTime;

                    if (mGatlingWait >= cGatlingRate)
                    {
                        // Spawns at the player plus the prefab's own local offset, plus a random
                        // integer jitter of 0 to 9 on each axis, because the int overload excludes
                        // the upper bound.
                        InstantiateBullet(mGatlingPrefab, new Vector2(PlayerRT.localPosition.x + mGatlingPrefab.transform.localPosition.x + Random.Range(0, 10), PlayerRT.localPosition.y + mGatlingPrefab.transform.localPosition.y + Random.Range(0, 10)));
                        PlayShootSE(mGatlingPrefab);

                        mGatlingVolume++;
                        // mSumVolumeTime only grows while Space is held and is not reset on
                        // release, so a logged count can cover more than one burst.
                        if(mSumVolumeTime >= 1f)
                        {
                            Debug.Log("1秒間に発射したガトリング弾:" + mGatlingVolume);
                            mSumVolumeTime = 0f;
                            mGatlingVolume = 0;
                        }

                        mGatlingWait = 0;

                        // Only the first shot of a burst switches the gauge to its cool look and
                        // the sprite to the shooting pose. Releasing Space undoes both once,
                        // through mGatlingNow.
                        if (!mGatlingNow)
                        {
                            mBombGauge.CoolGatling();
                            mGatlingNow = true;
                            this.mPlayerImage.sprite = mShootCharge;
                        }
                    }
                }

                else
                {
                    if (mGatlingNow)
                    {
                        mBombGauge.ActiveBulletGauge();
                        mGatlingNow = false;
                        this.mPlayerImage.sprite = mNormalStateSprite;
                    }
                }
            }

            else
            {
                // The cool time counts down to zero or below, and the bomb is ready at <= 0. It
                // starts from the inspector value.
                if (mBmbCoolTime > 0)
                {
                    mBmbCoolTime -= Time.deltaTime;
                }

                if (mBmbCoolTime <= 0)
                {
                    mBmbImage.sprite = mBmbGO.GetComponent<BulletGauge>().mActiveSprite;

                    // The volley fires on release, not on press, and then the cooldown restarts
                    // from the Bomb component on the prefab.
                    if (Input.GetKeyUp(KeyCode.Space))
                    {
            
                        // Started by method name, so renaming BlowUpBomb breaks this call.
                        StartCoroutine("BlowUpBomb");
                        mBmbImage.sprite = mBmbGO.GetComponent<BulletGauge>().mCoolSprite;
                        mBmbCoolTime = mBmb.MCoolTime;

                        AppSound.mInstance.SE_Bomb1.Play();
                    }
                }

                // Each key follows the same steps: it fires only when its gauge reports charged,
                // spawns at the player plus the prefab's offset with no jitter, sets the gauge to
                // cool, and shows the sprite matching the prefab's tag.
                if (mZkeyGauge.mCharged && 
                    Input.GetKeyUp(KeyCode.Z))
                {
                    //Zキーの弾をインスタンス化
                    InstantiateBullet(mZkeyGauge.mBulletPrefab, new Vector2(PlayerRT.localPosition.x + mZkeyGauge.mBulletPrefab.transform.localPosition.x, PlayerRT.localPosition.y + mZkeyGauge.mBulletPrefab.transform.localPosition.y));
                    mZkeyGauge.CoolSprite();
                    PlayShootSE(mZkeyGauge.mBulletPrefab.gameObject);
                    ShowShootSprite(mZkeyGauge.mBulletPrefab.gameObject);
                }

                if (mXKeyGauge.mCharged &&
                    Input.GetKeyUp(KeyCode.X))
                {
                    //Xキーの弾をインスタンス化
                    InstantiateBullet(mXKeyGauge.mBulletPrefab, new Vector2(PlayerRT.localPosition.x + mXKeyGauge.mBulletPrefab.transform.localPosition.x, PlayerRT.localPosition.y + mXKeyGauge.mBulletPrefab.transform.localPosition.y));
                    mXKeyGauge.CoolSprite();
                    PlayShootSE(mXKeyGauge.mBulletPrefab.gameObject);
                    ShowShootSprite(mXKeyGauge.mBulletPrefab.gameObject);
                }

                if (mCKeyGauge.mCharged &&
                    Input.GetKeyUp(KeyCode.C))
                {
                    //Cキーの弾をインスタンス化
                    InstantiateBullet(mCKeyGauge.mBulletPrefab, new Vector2(PlayerRT.localPosition.x + mCKeyGauge.mBulletPrefab.transform.localPosition.x, PlayerRT.localPosition.y + mCKeyGauge.mBulletPrefab.transform.localPosition.y));
                    mCKeyGauge.CoolSprite();
                    PlayShootSE(mCKeyGauge.mBulletPrefab.gameObject);
                    ShowShootSprite(mCKeyGauge.mBulletPrefab.gameObject);
                }

                if (mVKeyGauge.mCharged &&
                    Input.GetKeyUp(KeyCode.V))
                {
                    //Vキーの弾をインスタンス化
                    InstantiateBullet(mVKeyGauge.mBulletPrefab, new Vector2(PlayerRT.localPosition.x + mVKeyGauge.mBulletPrefab.transform.localPosition.x, PlayerRT.localPosition.y + mVKeyGauge.mBulletPrefab.transform.localPosition.y));
                    mVKeyGauge.CoolSprite();
                    PlayShootSE(mVKeyGauge.mBulletPrefab.gameObject);
                    ShowShootSprite(mVKeyGauge.mBulletPrefab.gameObject);
                }
            }

            if (!mShootBomb)
            {
                // Down moves one lane lower, up to lane 4, and Up moves one higher, up to lane 1.
                // For example, pressing Down twice from lane 1 gives lane 3 at y 235 - 260 = -25.
                if (Input.GetKeyUp(KeyCode.DownArrow))
                {
                    if (PlayerLine < 4)
                    {
                        PlayerLine++;
                        PlayerRT.localPosition = new Vector2(PlayerRT.localPosition.x, PlayerRT.localPosition.y - 130);
                    }
                }

                if (Input.GetKeyUp(KeyCode.UpArrow))
                {
                    if (PlayerLine > 1)
                    {
                        PlayerLine--;
                        PlayerRT.localPosition = new Vector2(PlayerRT.localPosition.x, PlayerRT.localPosition.y + 130);
                    }
                }
            }
        }
	}
}
