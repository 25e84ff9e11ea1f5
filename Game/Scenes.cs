/*
 * Builds every scene of the game in code and registers one builder per scene name with Engine, so
 * that a LoadScene rebuilds the scene from scratch on each visit. The helpers create objects with
 * a tag and a position relative to their parent, attach placeholder sprites, and wire each
 * button's onClick to a method of a script built in the same scene. Builders set script fields
 * right after AddComponent. This works because Engine holds back Awake until the builder returns,
 * so Awake and Start already see those values. Prefabs are built the same way and then taken out
 * of the world with Engine.MakePrefab.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does what the editor's scenes and prefabs do for this game: builds each scene in code, with only
/// the objects that the scripts find, get or bind, and the buttons. Pictures are blank placeholder
/// sprites named after what they show.
/// </summary>
public static class Scenes
{
    const string cUntagged = "Untagged";
    const string cTitleURL = "https://game-page.example/";

    /// <summary>
    /// These names must match the strings passed to SceneManager.LoadScene. Engine.LoadScene
    /// refuses a name that is not registered and prints a message.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Title", BuildTitle);
        Engine.RegisterScene("Information", BuildInformation);
        Engine.RegisterScene("StoryBoard", BuildStoryBoard);
        Engine.RegisterScene("StaffRoll", BuildStaffRoll);
        Engine.RegisterScene("MusicMode", BuildMusicMode);
        Engine.RegisterScene("SelectStage", BuildSelectStage);
        Engine.RegisterScene("CreateStage", BuildCreateStage);
        Engine.RegisterScene("BattleStage", BuildBattleStage);
    }

    /// <summary>
    /// The parent is set before localPosition, so pX and pY are offsets from the parent. With no
    /// parent the object is a root, and Engine.Build destroys roots on the next scene load unless
    /// they are kept.
    /// </summary>
    static GameObject Make(string pName, GameObject pParent, float pX, float pY, string pTag = cUntagged)
    {
        GameObject lObject = new GameObject(pName);
        lObject.tag = pTag;
        if (pParent != null)
        {
            lObject.transform.SetParent(pParent.transform);
        }
        lObject.transform.localPosition = new Vector2(pX, pY);
        return lObject;
    }

    /// <summary>
    /// Each call makes a new Sprite, so two calls with the same name give two different objects
    /// that share only the name.
    /// </summary>
    static Sprite Art(string pName)
    {
        return new Sprite { name = pName };
    }

    static Image MakeImage(string pName, GameObject pParent, float pX, float pY, string pSprite)
    {
        Image lImage = Make(pName, pParent, pX, pY).AddComponent<Image>();
        // A null name leaves the Image without a sprite, which Program's show prints as "Image
        // none".
        lImage.sprite = pSprite == null ? null : Art(pSprite);
        return lImage;
    }

    static Text MakeText(string pName, GameObject pParent, float pX, float pY)
    {
        return Make(pName, pParent, pX, pY).AddComponent<Text>();
    }

    static GameObject MakeButton(string pName, GameObject pParent, float pX, float pY, UnityAction pCall)
    {
        GameObject lObject = Make(pName, pParent, pX, pY);
        lObject.AddComponent<Button>().onClick.AddListener(pCall);
        return lObject;
    }

    static void BuildTitle()
    {
        // Of all the builders, only Title creates StageInfo, the sound manager and AppSound, each
        // as a root.
        Make("StageInfo", null, 0, 0, "StageInfo").AddComponent<SelectStageInfo>();
        GameObject lManager = Make("CALBETECSoundManager", null, 0, 0, "CALBETECManager");
        lManager.AddComponent<CALBETECSoundManager>();
        lManager.AddComponent<CALBETECDontDestroyOnLoad>();
        GameObject lSound = Make("AppSound", null, 0, 0, "Sound");
        lSound.AddComponent<AppSound>();
        lSound.AddComponent<CALBETECDontDestroyOnLoad>();

        // The Title image is a root at the screen centre (640, 360). Its buttons are children, so
        // their coordinates are offsets from that centre; StoryMode, for example, sits at (640,
        // 400) in world terms.
        GameObject lTitleObject = MakeImage("Title", null, 640, 360, "TitleBack").gameObject;
        Title lTitle = lTitleObject.AddComponent<Title>();
        MoveScenes lMove = lTitleObject.AddComponent<MoveScenes>();
        // Story mode and create mode both go through MoveStoryMode and differ only in the flag
        // passed.
        MakeButton("StoryMode", lTitleObject, 0, 40, () => lMove.MoveStoryMode(false));
        MakeButton("CreateMode", lTitleObject, 0, -20, () => lMove.MoveStoryMode(true));
        MakeButton("Information", lTitleObject, 0, -80, lMove.MoveInfo);
        MakeButton("StoryBoard", lTitleObject, 0, -140, lMove.MoveStoryBoard);
        MakeButton("StaffRoll", lTitleObject, 0, -200, lMove.MoveStaffRoom);
        MakeButton("MusicMode", lTitleObject, 0, -260, lMove.MoveMusicMode);
        // Inherit, and the dialog's Yes and No, call Title methods; every other Title button goes
        // through MoveScenes.
        MakeButton("Inherit", lTitleObject, 500, -260, lTitle.OpenInheritDialog);
        MakeButton("Link", lTitleObject, 500, -320, () => lMove.MoveToLink(cTitleURL));
        MakeButton("Quit", lTitleObject, -500, -320, lMove.QuitApplication);
        MakeImage("HidePanel", lTitleObject, 0, 0, "HidePanel");
        GameObject lDialog = MakeImage("Dialogue", lTitleObject, 0, 0, "Dialogue").gameObject;
        MakeButton("Yes", lDialog, -100, -80, lTitle.InheritFromOldVersion);
        MakeButton("No", lDialog, 100, -80, lTitle.HideDialog);
    }

    static void BuildInformation()
    {
        Image lPanel = MakeImage("Information", null, 640, 360, "Info1");
        Information lInformation = lPanel.gameObject.AddComponent<Information>();
        // The array length comes from the Information component, so the array must already exist
        // when AddComponent returns. Each slot gets its own sprite named Info1, Info2 and so on; a
        // length of 3 gives Info1 to Info3. The panel's own starting sprite is a separate Info1
        // object, not slot 0.
        for (int i = 0; i < lInformation.mInfoSprites.Length; i++)
        {
            lInformation.mInfoSprites[i] = Art("Info" + (i + 1));
        }
        MakeButton("Next", lPanel.gameObject, 560, -320, lInformation.ToNextPage);
        MakeButton("Back", lPanel.gameObject, -560, -320, lInformation.ToBackPage);
    }

    static void BuildStoryBoard()
    {
        Image lPanel = MakeImage("StoryBoard", null, 640, 360, "Story");
        StoryBoard lStoryBoard = lPanel.gameObject.AddComponent<StoryBoard>();
        // Slot 0 is the panel's own sprite object. Information, by contrast, gives its first page
        // a fresh sprite.
        lStoryBoard.mStorySprites[0] = lPanel.sprite;
        lStoryBoard.mStorySprites[1] = Art("Ending");
        MakeButton("Next", lPanel.gameObject, 560, -320, lStoryBoard.ToNextPage);
        MakeButton("Back", lPanel.gameObject, -560, -320, lStoryBoard.ToBackPage);
    }

    static void BuildStaffRoll()
    {
        GameObject lRoll = MakeImage("StaffRoll", null, 640, 360, "StaffRoll").gameObject;
        MoveScenes lMove = lRoll.AddComponent<MoveScenes>();
        MakeButton("TordaniaHouse", lRoll, 0, 100, lMove.MoveTordaniaHouse);
        MakeButton("PelroliaHouse", lRoll, 0, 40, lMove.MovePelroliaHouse);
        MakeButton("SuportPage", lRoll, 0, -20, lMove.MoveSuportPage);
        MakeButton("MusicArrangerHP", lRoll, 0, -80, lMove.MoveMusicArrangerHP);
        MakeButton("Title", lRoll, -560, -320, lMove.MoveTitle);
    }

    static void BuildMusicMode()
    {
        GameObject lRoom = MakeImage("MusicMode", null, 640, 360, "MusicRoom").gameObject;
        PlayMusic lPlayMusic = lRoom.AddComponent<PlayMusic>();
        MoveScenes lMove = lRoom.AddComponent<MoveScenes>();
        MakeButton("TitleBGM", lRoom, 0, 60, () => lPlayMusic.PlayBGM(1));
        MakeButton("StageBGM", lRoom, 0, 0, () => lPlayMusic.PlayBGM(2));
        MakeButton("Stop", lRoom, 0, -60, lPlayMusic.StopBGM);
        MakeButton("Title", lRoom, -560, -320, lMove.MoveTitle);
    }

    /// <summary>
    /// The shots panel of the stage select and create screens: four dropdowns (options Thrash,
    /// Blow, Charge, Magic) and Decide.
    /// </summary>
    static void MakeSelectBulletPanel(GameObject pParent, System.Action<GameObject> pDecide)
    {
        // The panel is named with SelectStage's constant and the dropdowns with the four key
        // constants, so these names and the scripts' lookups come from the same strings.
        GameObject lPanel = MakeImage(SelectStage.cSelectBullet, pParent, 0, 0, "SelectBulletPanel").gameObject;
        string[] lKeys = { SelectStage.cZKeyBulletStr, SelectStage.cXKeyBulletStr, SelectStage.cCKeyBulletStr, SelectStage.cVKeyBulletStr };
        for (int i = 0; i < lKeys.Length; i++)
        {
            // Dropdowns are 160 apart starting at -240: Z at -240, X at -80, C at 80 and V at 240.
            Make(lKeys[i], lPanel, -240 + 160 * i, 60).AddComponent<Dropdown>();
        }
        // Decide hands the panel object itself to the callback that the caller supplied.
        MakeButton("Decide", lPanel, 0, -120, () => pDecide(lPanel));
    }

    static void BuildSelectStage()
    {
        GameObject lCanvas = MakeImage("Canvas", null, 640, 360, "SelectStageBack").gameObject;
        SelectStage lSelect = lCanvas.AddComponent<SelectStage>();
        MoveScenes lMove = lCanvas.AddComponent<MoveScenes>();
        // The length of mToLevelButton sets how many level buttons are made, 100 apart from x =
        // -550. The array must already exist when AddComponent returns.
        for (int i = 0; i < lSelect.mToLevelButton.Length; i++)
        {
            // Copying to lLevel gives each lambda its own value; capturing i would make every
            // button see the loop's final value. Levels are numbered from 1, while the array index
            // starts at 0.
            int lLevel = i + 1;
            lSelect.mToLevelButton[i] = MakeButton("Level" + lLevel, lCanvas, -550 + 100 * i, 200, () => lSelect.SelectLevel(lLevel));
        }
        MakeButton("NormalBullet", lCanvas, -400, -250, lSelect.SelectNormalBullet);
        MakeButton("GatlingMode", lCanvas, -200, -250, lSelect.SelectGatlingMode);
        MakeButton("SelectBullet", lCanvas, 0, -250, lSelect.OpenSelectBulletPanel);
        MakeButton("AllClear", lCanvas, 200, -320, lSelect.InitStageClear);
        MakeButton("ResetHiScore", lCanvas, 350, -320, lSelect.InitHiScoreInfo);
        MakeButton("ResetAll", lCanvas, 500, -320, lSelect.InitStageInfo);
        MakeButton("Title", lCanvas, -560, -320, lMove.MoveTitle);

        GameObject lPanel = MakeImage("SelectStage", lCanvas, 0, 0, "SelectStagePanel").gameObject;
        for (int i = 1; i <= 4; i++)
        {
            int lStage = i;
            // Stage buttons sit at x -270, -90, 90 and 270 for stages 1 to 4. lStage is copied for
            // the same reason as lLevel.
            GameObject lButton = MakeButton("Stage" + lStage, lPanel, -450 + 180 * i, 0, () => lSelect.MoveStage(lStage));
            // Each stage button also carries an Image and two Text children, named Text and
            // HiScore, placed 40 above and 40 below it.
            lButton.AddComponent<Image>();
            MakeText("Text", lButton, 0, 40);
            MakeText("HiScore", lButton, 0, -40);
        }
        MakeButton("Close", lPanel, 400, 250, lSelect.DisableLevelPanel);
        // The shots panel is built last of Canvas's children and starts active, like everything
        // these helpers make.
        MakeSelectBulletPanel(lCanvas, lSelect.SelectBulletKind);
    }

    static void BuildCreateStage()
    {
        GameObject lCanvas = MakeImage("Canvas", null, 640, 360, "CreateStageBack").gameObject;
        MoveScenes lMove = lCanvas.AddComponent<MoveScenes>();
        // SelectCreate sits on its own child object, whereas SelectStage sits on the Canvas
        // itself.
        SelectCreate lCreate = Make("SelectCreate", lCanvas, 0, 0).AddComponent<SelectCreate>();
        for (int i = 1; i <= 4; i++)
        {
            int lStage = i;
            // Create buttons use the same x spacing as the stage buttons, but at y 100 directly on
            // the Canvas.
            MakeButton("Create" + lStage, lCanvas, -450 + 180 * i, 100, () => lCreate.MoveCreateStage(lStage));
        }
        MakeButton("NormalBullet", lCanvas, -400, -250, lCreate.SelectNormalBullet);
        MakeButton("GatlingMode", lCanvas, -200, -250, lCreate.SelectGatlingMode);
        MakeButton("SelectBullet", lCanvas, 0, -250, lCreate.OpenSelectBulletPanel);
        MakeButton("Title", lCanvas, -560, -320, lMove.MoveTitle);
        MakeSelectBulletPanel(lCanvas, lCreate.SelectBulletKind);
    }

    /// <summary>
    /// An enemy prefab: pSpeed units a physics step, a box of pWidth x pHeight.
    /// </summary>
    static GameObject MakeEnemy<T>(string pName, string pTag, int pHP, int pAttackPower, int pScorePoint, int pSpeed, float pWidth, float pHeight) where T : Enemy, new()
    {
        // The sprite is "Enemy" plus the letter, for example EnemyA. The tag passed in then
        // replaces the Untagged tag that MakeImage set.
        GameObject lObject = MakeImage(pName, null, 0, 0, "Enemy" + pName).gameObject;
        lObject.tag = pTag;
        T lEnemy = lObject.AddComponent<T>();
        lEnemy.mHP = pHP;
        lEnemy.mAttackPower = pAttackPower;
        lEnemy.mScorePoint = pScorePoint;
        lEnemy.mSpeed = pSpeed;
        // The Rigidbody2D lets Engine move the enemy by its velocity. It also lets its box trigger
        // against boxes that have no body, such as shots, EndLine and ClearLine.
        lObject.AddComponent<Rigidbody2D>();
        lObject.AddComponent<BoxCollider2D>().size = new Vector2(pWidth, pHeight);
        // Once a prefab, this object itself never receives Awake or any frame message, because
        // Engine skips objects outside its world list.
        Engine.MakePrefab(lObject);
        return lObject;
    }

    /// <summary>
    /// A shot prefab, tagged with its kind; it starts 80 units right of the dragon.
    /// </summary>
    static GameObject MakeShot(string pKind, string pTag, int pHP, int pAttackPower, int pSpeed, int pKnockBack, float pCoolTime)
    {
        GameObject lObject = MakeImage(pKind, null, 80, 0, "Shot" + pKind).gameObject;
        lObject.tag = pTag;
        Bullet lBullet = lObject.AddComponent<Bullet>();
        lBullet.mHP = pHP;
        lBullet.mAttackPower = pAttackPower;
        lBullet.mSpeed = pSpeed;
        lBullet.mKnockBackVolume = pKnockBack;
        lBullet.mCoolTime = pCoolTime;
        lObject.AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
        Engine.MakePrefab(lObject);
        return lObject;
    }

    static GameObject MakeBanner(string pName)
    {
        GameObject lObject = MakeImage(pName, null, 0, 0, pName).gameObject;
        Engine.MakePrefab(lObject);
        return lObject;
    }

    static BulletGauge MakeKeyGauge(string pName, GameObject pUI, float pX)
    {
        GameObject lObject = Make(pName, pUI, pX, -295);
        MakeImage(BulletGauge.cCircle, lObject, 0, 0, null);
        MakeImage(BulletGauge.cGauge, lObject, 0, 0, null);
        return lObject.AddComponent<BulletGauge>();
    }

    static void BuildBattleStage()
    {
        GameObject lBack = MakeImage("BackGround", null, 640, 360, null).gameObject;
        Stage lStage = lBack.AddComponent<Stage>();
        MoveScenes lMove = lBack.AddComponent<MoveScenes>();
        lStage.mBackOfBullet = Art("BackOfBullet");
        lStage.mBackOfGatling = Art("BackOfGatling");
        lStage.mFailedImage = MakeBanner("Failed");
        // After the tag come HP, attack power, score, speed, and box width and height. For
        // example, F has 50 HP, deals 10, scores 300, and has a 90 x 100 box.
        lStage.EnemyPrefabA = MakeEnemy<Enemy>("A", cUntagged, 10, 5, 100, 2, 80, 100);
        lStage.EnemyPrefabB = MakeEnemy<Enemy>("B", Enemy.cThlEnemyStr, 20, 5, 150, 2, 80, 100);
        lStage.EnemyPrefabC = MakeEnemy<Enemy>("C", Enemy.cBlwEnemyStr, 30, 10, 200, 2, 80, 100);
        lStage.EnemyPrefabD = MakeEnemy<Enemy>("D", Enemy.cChrEnemyStr, 30, 10, 200, 2, 80, 100);
        lStage.EnemyPrefabE = MakeEnemy<Enemy>("E", Enemy.cMgcEnemyStr, 30, 10, 200, 2, 80, 100);
        lStage.EnemyPrefabF = MakeEnemy<Enemy>("F", Enemy.cThlEnemyStr, 50, 10, 300, 1, 90, 100);
        lStage.EnemyPrefabG = MakeEnemy<Enemy>("G", cUntagged, 15, 5, 120, 3, 70, 90);
        lStage.EnemyPrefabH = MakeEnemy<Enemy>("H", Enemy.cBlwEnemyStr, 40, 10, 250, 2, 80, 100);
        lStage.EnemyPrefabI = MakeEnemy<Enemy>("I", Enemy.cChrEnemyStr, 60, 15, 400, 1, 90, 100);
        lStage.EnemyPrefabJ = MakeEnemy<Enemy>("J", Enemy.cMgcEnemyStr, 60, 15, 400, 1, 90, 100);
        lStage.EnemyPrefabK = MakeEnemy<Enemy>("K", Enemy.cBlwEnemyStr, 80, 20, 500, 1, 100, 110);
        lStage.EnemyPrefabL = MakeEnemy<Enemy>("L", Enemy.cThlEnemyStr, 80, 20, 500, 1, 100, 110);
        // R alone is built as EnemyBoss; the fields set are still the Enemy ones.
        lStage.EnemyPrefabR = MakeEnemy<EnemyBoss>("R", cUntagged, 300, 50, 5000, 1, 200, 300);
        lStage.EnemyPrefabS = MakeEnemy<Enemy>("S", cUntagged, 20, 5, 150, 2, 80, 100);
        lStage.EnemyPrefabT = MakeEnemy<Enemy>("T", Enemy.cChrEnemyStr, 40, 10, 250, 2, 80, 100);
        lStage.EnemyPrefabU = MakeEnemy<Enemy>("U", Enemy.cMgcEnemyStr, 40, 10, 250, 2, 80, 100);

        Player lPlayer = MakeImage("Player", lBack, -520, 235, "Dragon").gameObject.AddComponent<Player>();
        lPlayer.mNormalStateSprite = Art("Dragon");
        lPlayer.mShootThrash = Art("DragonThrash");
        lPlayer.mShootBlow = Art("DragonBlow");
        lPlayer.mShootCharge = Art("DragonCharge");
        lPlayer.mShootMagic = Art("DragonMagic");
        // After the tag come HP, attack power, speed, knock-back and cool time in seconds. Every
        // shot gets the same 40 x 40 box.
        lPlayer.mThrashPrefab = MakeShot(Player.cThr, Player.cThr, 5, 10, 10, 30, 1f);
        lPlayer.mBlowPrefab = MakeShot(Player.cBlw, Player.cBlw, 5, 8, 8, 60, 1f);
        lPlayer.mChargePrefab = MakeShot(Player.cChr, Player.cChr, 10, 20, 12, 20, 2f);
        lPlayer.mMagicPrefab = MakeShot(Player.cMgc, Player.cMgc, 8, 15, 10, 30, 1.5f);
        // The gatling shot is named with cGtl but tagged with cBlt, while each of the other four
        // uses one constant for both.
        lPlayer.mGatlingPrefab = MakeShot(Player.cGtl, Player.cBlt, 1, 3, 15, 5, 0.1f);
        // The bomb is built by hand, since it carries Bomb rather than Bullet or Enemy. Unlike the
        // shots it has a Rigidbody2D, so Engine moves it by velocity.
        GameObject lBomb = Make("Bomb", null, 0, 0, Enemy.cBombStr);
        Bomb lBombScript = lBomb.AddComponent<Bomb>();
        lBombScript.thrust = 600;
        lBombScript.mCoolTime = 10;
        lBomb.AddComponent<Rigidbody2D>();
        lBomb.AddComponent<BoxCollider2D>().size = new Vector2(30, 30);
        Engine.MakePrefab(lBomb);
        lPlayer.mBombPrefab = lBomb;

        // EndLine is a 20 x 720 box at x -650 from BackGround's centre, covering the screen's full
        // height.
        Make("EndLine", lBack, -650, 0, Enemy.cEndLineStr).AddComponent<BoxCollider2D>().size = new Vector2(20, 720);
        GameObject lClearLine = Make("ClearLine", lBack, 0, 0, Enemy.cClearStr);
        lClearLine.AddComponent<BoxCollider2D>();
        // The Clear banner is a prefab handed to ClearLine, just as Failed is handed to Stage.
        lClearLine.AddComponent<ClearLine>().mClearImage = MakeBanner("Clear");

        GameObject lStageName = Make("StageName", lBack, -500, 330);
        MakeText("StageNumber", lStageName, 0, 0);
        // StageNumber and StageText occupy the same spot under StageName.
        MakeText("StageText", lStageName, 0, 0);
        GameObject lUI = Make("UI", lBack, 0, 0);
        // The key gauges sit 150 apart along y -295, from Z at -300 to V at 150. Each holds a
        // circle image and a gauge image named by BulletGauge's constants, with no sprite.
        lPlayer.mZkeyGauge = MakeKeyGauge(BulletGauge.cZKeyStr, lUI, -300);
        lPlayer.mXKeyGauge = MakeKeyGauge(BulletGauge.cXKeyStr, lUI, -150);
        lPlayer.mCKeyGauge = MakeKeyGauge(BulletGauge.cCKeyStr, lUI, 0);
        lPlayer.mVKeyGauge = MakeKeyGauge(BulletGauge.cVKeyStr, lUI, 150);
        // The bomb gauge reuses BulletGauge, but with active and cool sprites on its own Image
        // instead of child images.
        BulletGauge lBombGauge = MakeImage("BombGauge", lUI, 505, -295, "BombActive").gameObject.AddComponent<BulletGauge>();
        lBombGauge.mActiveSprite = Art("BombActive");
        lBombGauge.mCoolSprite = Art("BombCool");
        lPlayer.mBombGauge = lBombGauge;
        MakeImage("MissionStart", lBack, 0, 0, "MissionStart").gameObject.AddComponent<MissionStart>();
        MakeText("Score", lBack, 500, 330).gameObject.AddComponent<SumScorePoint>();
        MakeText("Time", lBack, 0, 330).gameObject.AddComponent<TimeCounter>();
        MakeButton("Retry", lBack, 400, -330, lStage.Retry);
        MakeButton("Back", lBack, 550, -330, lMove.BackToStoryMode);
    }
}
