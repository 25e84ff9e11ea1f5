/*
 * Runs one battle stage. Awake reads four comma-separated enemy lanes, from a local text file for
 * created stages or from a Resources text asset otherwise. It also resets the static flags, timer
 * and score that Enemy, SumScorePoint and TimeCounter read. Once sStart is set, Update spawns one
 * turn from each lane per second and counts sRestTime down to zero. After a clear or a game over,
 * it waits for Space or Return before leaving the scene. Each lane code maps to a single enemy, a
 * timed batch, or a fixed boss-area spawn. CalledFail, invoked by Enemy at the end line, shows and
 * animates the failure image.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Stage : MonoBehaviour
{
  /// <summary>
  /// Static so that other components can read the battle state without a reference. Awake resets
  /// all five each time a Stage loads.
  /// </summary>
  public static bool sGameOver;                  //ゲームオーバーフラグ
  public static float sRestTime;                   //制限時間
  public static long sScorePoint;                 //スコア加算
  public static bool sClear;                         //クリアフラグ           
  public static bool sStart;


  private SelectStageInfo mStageInfo;
  public GameObject mFailedImage;              //ファイル画像
  private GameObject mFailedObject;            //Instantiateして出すオブジェクト保管
  private GameObject mBackGround;
  public Sprite mBackOfBullet;
  public Sprite mBackOfGatling;
  public GameObject EnemyPrefabA;              // 小雑魚
  public GameObject EnemyPrefabB;              // 弱い拒否
  public GameObject EnemyPrefabC;              //No.3
  public GameObject EnemyPrefabD;              //No.4
  public GameObject EnemyPrefabE;              //No.5
  public GameObject EnemyPrefabF;              //No.6
  public GameObject EnemyPrefabG;              //No.7
  public GameObject EnemyPrefabH;              // 素振り
  public GameObject EnemyPrefabI;              //作り直し
  public GameObject EnemyPrefabJ;              //英語
  public GameObject EnemyPrefabK;              //本読み中
  public GameObject EnemyPrefabL;              //寝る
  public GameObject EnemyPrefabR;              //ボス
  public GameObject EnemyPrefabS;              //雑魚
  public GameObject EnemyPrefabT;              //全体攻撃
  public GameObject EnemyPrefabU;              //点滅

  /// <summary>
  /// One index shared by every lane. It grows by one per spawn tick, and PopFromEnemyLine ignores
  /// turns past a lane's end.
  /// </summary>
  private int mEnemyTurn;
  private float mWaitTime;                     // 敵が出現してから出現が終わるまでの待機時間
  private float mOverTime;
  /// <summary>
  /// A relative path, so it resolves against the process's working directory. Awake appends the
  /// stage name and ".txt".
  /// </summary>
  private const string EnemyLinePath = "./EnemyLineData/Create";  //敵出現情報が載ったテキストファイルのパス
  /// <summary>
  /// Index 0..3 is the lane; the inner array is the turn, one comma-separated code per turn.
  /// Lanes that the file does not fill, or all four when it cannot be read, stay empty.
  /// </summary>
  private string[][] mEnemyLine = { new string[0], new string[0], new string[0], new string[0] }; //敵情報を入れる配列
  /// <summary>
  /// Its length of 4 caps how many lines Awake reads from the file.
  /// </summary>
  private string[] mEnemyLineStream = new string[4];                 //テキストから一ライン読み込んだ保管場所
  /// <summary>
  /// Update spawns a turn each time mWaitTime exceeds this many seconds.
  /// </summary>
  private int interval = 1;                                           //敵の出現待機時間

  private const string cTxtStr = ".txt";
  private const string cELDFolderPath = "Stages/EnemyLineData/";
  private const string cStageStr = "Stage";
  private const string cNumberStr = "Number";
  private const string cSelectStageStr = "SelectStage";
  private const string cCreateStageStr = "CreateStage";
  private const string cStoryBoardStr = "StoryBoard";
  private const string cLastStage = "12-4";


  private IEnumerator mCoroutine;  //for文で敵の出現時間をあけさせるための入れ物

  /// <summary>
  /// Values 0 to 3 match the lane indices in mEnemyLine. Values 4 and 5 are fixed spawn points,
  /// used only by the codes r, s, t and u.
  /// </summary>
  private const int cLine1 = 0;
  private const int cLine2 = 1;
  private const int cLine3 = 2;
  private const int cLine4 = 3;
  private const int cLineB1 = 4;
  private const int cLineB2 = 5;

  private string mELFilePath = string.Empty;

  /// <summary>
  /// ゲームオーバーとなる場合に呼ばれる
  /// </summary>
  /// 

  public void CalledFail()
  {
    //ゲームオーバーよこの木庭る画像をinstantiateして出す
    mFailedObject = Instantiate(mFailedImage, new Vector3(), new Quaternion(), mBackGround.transform);
    StartCoroutine("FailedEffect");
    Image BG = mBackGround.GetComponent<Image>();
    // Each call darkens the background by 0.2 per channel and forces alpha to 1.
    BG.color = new Color(BG.color.r - 0.2f, BG.color.g - 0.2f,　BG.color.b - 0.2f, 1f);
  }

  /// <summary>
  /// Instantiateして出したゲームオーバー画像に効果つける
  /// </summary>
  private IEnumerator FailedEffect()
  {
    AppSound.mInstance.mSM.Stop("BGM");
    AppSound.mInstance.mSM.PlayOneShot(AppSound.mInstance.SE_GameOver);
    var lMinimumLocation = -100;
    var lMaximumLocation = 300;
    var lMinimumSize = 0.2f;
    var lMaximumSize = 1.0f;
    // Each loop steps f by 0.01 per frame, about 100 frames. The first rises from y -100 to 300
    // while scaling from 0.2 to 1.0, and the second eases back to y 0.
    for (var f = 0.0f; f < 1.0f; f += 0.01f)
    {
      mFailedObject.transform.localPosition = new Vector2(0.0f, Mathf.SmoothStep(lMinimumLocation, lMaximumLocation, f));
      mFailedObject.transform.localScale = new Vector3(Mathf.SmoothStep(lMinimumSize, lMaximumSize, f), Mathf.SmoothStep(lMinimumSize, lMaximumSize, f), 1.0f);
      yield return null;
    }
    //所定の位置まで来たらいい感じで戻ってく
    for (var f = 0.0f; f < 1.0f; f += 0.01f)
    {
      mFailedObject.transform.localPosition = new Vector2(0.0f, Mathf.SmoothStep(lMaximumLocation, 0.0f, f));
      yield return null;
    }

  }

  void Awake()
  {
    // Requires scene objects named BackGround and StageInfo, the latter with SelectStageInfo. For
    // a selected stage "3-2", mELFilePath becomes Stages/EnemyLineData/Stage3-2.
    mBackGround = GameObject.Find("BackGround");
    mStageInfo = GameObject.Find("StageInfo").GetComponent<SelectStageInfo>();
    mELFilePath = cELDFolderPath + cStageStr + mStageInfo.mSelectStage;
    //フラグの初期化
    sClear = false;
    sGameOver = false;
    sStart = false;
    sRestTime = 60.0f;
    mEnemyTurn = 0;
    mWaitTime = 0.0f;
    //点数の初期化
    sScorePoint = 0;
    mOverTime = 0.0f;
    Debug.Log(EnemyLinePath + mStageInfo.mSelectStage + cTxtStr);
    //テキストファイルの中にある敵データを二次元配列の中に入れていく
    //ステージはテキストファイルで作成する場合
    if (mStageInfo.mCreate)
    {
      // Created stages blank the number text and relabel the sibling StageText with CreateStage
      // plus the stage name.
      var lStageNumber = GameObject.Find(cStageStr + cNumberStr).gameObject.GetComponent<Text>();
      lStageNumber.text = string.Empty;
      var lStageText = lStageNumber.transform.parent.FindChild(cStageStr + "Text").GetComponent<Text>();
      lStageText.text = cCreateStageStr + mStageInfo.mSelectStage;
      FileStream fs = null;
      StreamReader sr = null;
      try
      {
        // FileMode.Open throws if the file is missing. The catch only logs, and the lanes keep
        // their empty arrays, so no enemies spawn.
        fs = new FileStream(EnemyLinePath + mStageInfo.mSelectStage + cTxtStr, System.IO.FileMode.Open);
        sr = new StreamReader(fs, Encoding.UTF8);
        var i = 0;
        // The bound is tested before ReadLine, so a fifth line is never read. A shorter file stops
        // at the first null and leaves the remaining lanes empty.
        while (i < mEnemyLineStream.Length && (mEnemyLineStream[i] = sr.ReadLine()) != null)
        {
          mEnemyLine[i] = mEnemyLineStream[i].Split(',');
          i++;
        }
      }
      catch (Exception e)
      {
        Debug.Log("ファイルが見つかりません。");
        Debug.Log(e);
      }
      finally
      {
        if (fs != null && sr != null)
        {
          fs.Close();
          sr.Close();
        }
      }
    }
    //ステージをリソースファイルから作成する場合
    else
    {
      // The Resources path carries no extension. The asset must exist and hold at least four
      // lines, because each ReadLine result is split directly.
      var lTextAsset = Resources.Load<TextAsset>(mELFilePath);
      string lText = lTextAsset.text;
      using (StringReader lSR = new StringReader(lText))
      {
        for (var i = 0; i < 4; i++)
        {
          mEnemyLine[i] = lSR.ReadLine().Split(',');
        }
      }
      var lStageNumber = GameObject.Find(cStageStr + cNumberStr).gameObject.GetComponent<Text>();
      lStageNumber.text = mStageInfo.mSelectStage;
    }
  }

  /// <summary>
  /// リトライボタンを押した際に呼ばれる
  /// </summary>
  public void Retry()
  {
    AppSound.mInstance.mSM.Stop("BGM");
    AppSound.mInstance.BGM_Stage.Play();
    SceneManager.LoadScene("BattleStage");
  }

  /// <summary>
  /// ステージ終了後に呼ばれる　/// ステージ選択シーンにおくってくれる
  /// </summary>
  public void MoveSelectStage()
  {
    // Returns to the menu the stage came from: CreateStage for file-built stages, SelectStage
    // otherwise.
    if (mStageInfo.mCreate)
    {
      SceneManager.LoadScene(cCreateStageStr);
    }
    else
    {
      SceneManager.LoadScene(cSelectStageStr);
    }

  }

  void Update()
  {
    if (sStart)
    {
      // Spawning continues after a game over and stops only while sClear is set. With interval 1,
      // a turn spawns on the first frame the wait passes one second, then the wait starts again
      // from zero.
      mWaitTime += Time.deltaTime;
      if (!sClear && mWaitTime > interval)
      {
        mWaitTime = 0.0f;
        for (byte i = 0; i < 4; i++)
        {
          PopFromEnemyLine(mEnemyLine, mEnemyTurn, i);
        }
        // The turn advances even after every lane has run out, so spawning simply ends with the
        // longest lane.
        mEnemyTurn++;
      }

      //経過時間を引いていく
      if (sRestTime > 0.0f)
      {
        // The timer can dip below zero for one frame and is then pinned at 0. It keeps running
        // after a clear or game over.
        sRestTime -= Time.deltaTime;
      }
      else
      {
        sRestTime = 0.0F;
      }
      //ゲームクリア時にスペースキーを押した場合はセレクトシーンに戻る
      if (sClear)
      {
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return))
        {


          // Clearing 12-4 once mAllStageClear is set leads to the StoryBoard scene instead of the
          // menu.
          if (mStageInfo.mAllStageClear && mStageInfo.mSelectStage == cLastStage)
          {
            mStageInfo.mLookEnding = false;
            SceneManager.LoadScene(cStoryBoardStr);
          }
          else
          {
            // mBackFromBattle is set before every return to a menu from this method.
            mStageInfo.mBackFromBattle = true;
            MoveSelectStage();
          }
        }
      }

      //ゲームオーバー時はスペースキーが押されたらセレクトシーンに戻りますし
      //7秒立った時にもオートでセレクトに戻ります
      if (sGameOver)
      {
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return))
        {
          mStageInfo.mBackFromBattle = true;
          MoveSelectStage();
        }
        // Accumulates only after the game is over, so a key press can leave before the timeout.
        mOverTime += Time.deltaTime;
        if (mOverTime > 7.0f)
        {
          mStageInfo.mBackFromBattle = true;
          MoveSelectStage();
        }
      }
    }
  }

  /// <summary>
  /// 敵の出現場所を変更するため・・の引数配列
  /// </summary>
  /// <param name="pLineNumber">出現場所</param>
  /// <param name="pRT">出現位置</param>
  private void SwitchLine(byte pLineNumber, RectTransform pRT)
  {
    // Lanes 0 to 3 spawn at x 710, with y stepping down by 130 from 235. Any other number leaves
    // the position set by GetRectTransformOfEnemy unchanged.
    switch (pLineNumber)
    {
      case cLine1:
        //Line1
        pRT.localPosition = new Vector2(710, 235);
        break;
      case cLine2:
        //Line2 
        pRT.localPosition = new Vector2(710, 105);
        break;
      case cLine3:
        //Line3
        pRT.localPosition = new Vector2(710, -25);
        break;
      case cLine4:
        //Line4
        pRT.localPosition = new Vector2(710, -155);
        break;
      case cLineB1:
        pRT.localPosition = new Vector2(950, 35);
        break;
      case cLineB2:
        pRT.localPosition = new Vector2(1140, 35);
        break;
    }
  }

  /// <summary>
  /// Resets the scale to 1 after parenting, because SetParent keeps the world scale by default and
  /// would otherwise leave a compensated local scale.
  /// </summary>
  private RectTransform GetRectTransformOfEnemy(GameObject pEnemyPrefab)
  {
    //敵を出現させれる位置・・
    var lMakeEnemy = Instantiate(pEnemyPrefab);
    lMakeEnemy.transform.SetParent(this.gameObject.transform);
    var lRT = lMakeEnemy.GetComponent<RectTransform>();
    lRT.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    return lRT;
  }

  private void InstantiateEnemy(GameObject pEnemyPrefab, byte pLineNumber)
  {
    var lRect = GetRectTransformOfEnemy(pEnemyPrefab);
    SwitchLine(pLineNumber, lRect);//敵出現場所を変更　
  }

  /// <summary>
  /// Spawns pEnemyQuantity copies in one lane, spaced 0.5 s apart for 2, 0.3 s for 3 and 0.2 s for
  /// 5. Any other count waits 0 s between copies.
  /// </summary>
  private IEnumerator InstantiateEnemy(GameObject pEnemyPrefab, byte pLineNumber, int pEnemyQuantity)
  {
    float lWaitTime = 0;
    switch (pEnemyQuantity)
    {
      case 2: lWaitTime = 0.5f; break;
      case 3: lWaitTime = 0.3f; break;
      case 5: lWaitTime = 0.2f; break;
    }
    for (var i = 0; i < pEnemyQuantity; i++)
    {

      var lRT = GetRectTransformOfEnemy(pEnemyPrefab);
      SwitchLine(pLineNumber, lRT);//敵出現場所を変更
      yield return new WaitForSeconds(lWaitTime);
    }
  }


  //指定された行、指定された位置で配列を実行するメソッドを呼び出すメソッド
  private void PopFromEnemyLine(string[][] pEnemyLine, int pEnemyTurn, byte pLineNumber)
  {
    // Turns past the end of this lane spawn nothing. Letter case is handled only by the paired
    // cases, and any other code, including a letter with spaces around it, matches nothing.
    if (pEnemyTurn < pEnemyLine[pLineNumber].Length)
    {
      switch (pEnemyLine[pLineNumber][pEnemyTurn])
      {
        case "a":
        case "A":
          InstantiateEnemy(EnemyPrefabA, pLineNumber);
          break;
        case "b":
        case "B":
          InstantiateEnemy(EnemyPrefabB, pLineNumber);
          break;
        case "c":
        case "C":
          InstantiateEnemy(EnemyPrefabC, pLineNumber);
          break;
        case "d":
        case "D":
          InstantiateEnemy(EnemyPrefabD, pLineNumber);
          break;
        case "e":
        case "E":
          InstantiateEnemy(EnemyPrefabE, pLineNumber);
          break;
        case "f":
        case "F":
          InstantiateEnemy(EnemyPrefabF, pLineNumber);
          break;
        case "g":
        case "G":
          InstantiateEnemy(EnemyPrefabG, pLineNumber);
          break;
        case "H":
        case "h":
          InstantiateEnemy(EnemyPrefabH, pLineNumber);
          break;
        case "I":
        case "i":
          InstantiateEnemy(EnemyPrefabI, pLineNumber);
          break;
        case "j":
        case "J":
          InstantiateEnemy(EnemyPrefabJ, pLineNumber);
          break;
        case "k":
        case "K":
          InstantiateEnemy(EnemyPrefabK, pLineNumber);
          break;
        case "l":
        case "L":
          InstantiateEnemy(EnemyPrefabL, pLineNumber);
          break;
        case "m":
        case "M":
          // Codes m to q start timed batches in the current lane. mCoroutine keeps only the latest
          // of them.
          mCoroutine = InstantiateEnemy(EnemyPrefabA, pLineNumber, 2);
          StartCoroutine(mCoroutine);
          break;
        case "n":
        case "N":
          mCoroutine = InstantiateEnemy(EnemyPrefabB, pLineNumber, 2);
          StartCoroutine(mCoroutine);
          break;
        case "o":
        case "O":
          mCoroutine = InstantiateEnemy(EnemyPrefabG, pLineNumber, 3);
          StartCoroutine(mCoroutine);
          break;
        case "p":
        case "P":
          mCoroutine = InstantiateEnemy(EnemyPrefabG, pLineNumber, 5);
          StartCoroutine(mCoroutine);
          break;
        case "q":
        case "Q":
          mCoroutine = InstantiateEnemy(EnemyPrefabH, pLineNumber, 3);
          StartCoroutine(mCoroutine);
          break;
        case "r":
        case "R"://ボス呼び出し
          // Boss-area codes ignore the lane they appear in, so the same code in several lanes
          // spawns several enemies at one fixed point.
          InstantiateEnemy(EnemyPrefabR, cLineB1);
          break;
        case "S":
        case "s"://雑魚1
          InstantiateEnemy(EnemyPrefabS, cLineB1);
          break;
        case "t"://雑魚2
        case "T":
          InstantiateEnemy(EnemyPrefabT, cLineB2);
          break;
        case "u"://待機
        case "U":
          InstantiateEnemy(EnemyPrefabU, cLineB1);
          break;
      }

    }
  }
}
