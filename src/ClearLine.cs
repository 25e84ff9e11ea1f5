/*
 * Watches the shared stage timer and, once Stage.sRestTime reaches zero, grows this object's
 * BoxCollider2D to 1280x720. If the stage is neither cleared nor lost, it spawns the clear image
 * under the background, sets Stage.sClear and starts ClearEffect. Outside create mode it also
 * saves the result. SaveClearInfo reads the level's save text through TextWriter, keeps the higher
 * of the stored and current score, marks the stage cleared and writes it back.
 */
using UnityEngine;
using System.Collections;

using System;

public class ClearLine : MonoBehaviour {

	public GameObject mClearImage;			//ゲームクリア用画像

	GameObject			mClearObject;		//クリア画像生成時の変数
	GameObject			mBackGround;		//前面表示するためのオブジェクト
	BoxCollider2D		mBoxCol2D;

	SelectStageInfo		mStageInfo;

	public string		mHiScorePath = string.Empty;

	public const string cStageInfo = "StageInfo";
	public const string cTrueStr = "true";
	public const string cHiScorePath = "Assets/Resources/Stages/HiScore/HiScore";
	public const string cTxtStr = ".txt";


	void Awake(){
		mBackGround		= GameObject.Find("BackGround");
		mStageInfo 		= GameObject.Find(cStageInfo).gameObject.GetComponent<SelectStageInfo>();
	}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
		// Once time is up this runs every frame, so the collider is fetched and resized again on
		// each frame.
		if(Stage.sRestTime <= 0f){
			//範囲を特大化してあたり判定を持たせてキャラクターを倒すだけでは即クリアにならない様にする
			mBoxCol2D		= gameObject.GetComponent<BoxCollider2D>();
			mBoxCol2D.offset	= new Vector2(0f,0f);
			mBoxCol2D.size  = new Vector2(1280f,720f);

			if(Stage.sClear == false && Stage.sGameOver == false){

				mClearObject	= Instantiate(mClearImage);
				mClearObject.transform.SetParent(mBackGround.transform);

				// Setting sClear here makes the outer check fail on later frames, so the image,
				// animation and save happen once.
				Stage.sClear = true;
				StartCoroutine("ClearEffect");

				if(mStageInfo.mCreate == false){
					SaveClearInfo();
				}
			}
		}
	}

	void SaveClearInfo(){
		// Expects "level-stage": "3-2" gives level 3 and stage 2, reads
		// "./SaveData/StageInfo3.txt" and uses index 1 in the arrays below. int.Parse throws if
		// either part is not a number.
		string[] lRestStageName = mStageInfo.mSelectStage.Split('-');
		int lSelectLevel = int.Parse (lRestStageName[0]);
		int lSelectStage = int.Parse (lRestStageName[1]);

		string lResourcePath = "./SaveData/StageInfo" + lSelectLevel + cTxtStr;
		string lStageInfoStr = TextWriter.GetStageInfoStr(lResourcePath);


		Debug.Log(lResourcePath+System.Environment.NewLine+lStageInfoStr);


		StageInfoIniter.StageInfo lStageInfo = TextWriter.SetAndGetStageInfo(lStageInfoStr);
		long lHiScore = lStageInfo.lHiScore[lSelectStage-1];
		Debug.Log("lHiScoreInfo:"+lHiScore+"ScorePoint:"+Stage.sScorePoint);
		// Only a higher current score replaces the stored one; otherwise the stored score is
		// written back unchanged.
		if(lHiScore < Stage.sScorePoint){
			lHiScore = Stage.sScorePoint;
		}

		lStageInfo.lHiScore[lSelectStage-1] = lHiScore;
		lStageInfo.lClearInfoStr[lSelectStage-1] = cTrueStr;


		TextWriter.WriteScoreText(lSelectLevel,lStageInfo);


		Debug.Log("lSelectLevel:"+lSelectLevel+"lStageInfo:"+lStageInfo);


		// Clearing stage 4 of level 12 sets the all-clear flag on the shared stage info.
		if(lSelectLevel == 12 && lSelectStage == 4){
			mStageInfo.mAllStageClear = true;
		}
	}




	// 点を開始地点から終点地点に移動し到達するまで処理を繰り返す
	private IEnumerator ClearEffect ()
	{
		// 点の開始地点と終点地点を設定
		int lMinimumLocation = -100;
		int lMaximumLocation = 300;
		float lMinimumSize = 0.2f;
		float lMaximumSize = 1f;

		// コルーチンの時間は経過した時間を取得するのには使用できない為特定の値を使用して経過を管理する
		float lTime = 0f;
		// Steps by 0.01 each frame, so each phase lasts about 100 frames whatever the frame rate.
		while (lTime < 1f){
			mClearObject.transform.localPosition = new Vector2(0f, Mathf.SmoothStep(lMinimumLocation, lMaximumLocation, lTime));
			mClearObject.transform.localScale = new Vector3(Mathf.SmoothStep(lMinimumSize, lMaximumSize, lTime),Mathf.SmoothStep(lMinimumSize, lMaximumSize, lTime),1f);
			yield return null;
			lTime += 0.01f;
		}

		// コルーチンの時間は経過した時間を取得するのには使用できない為特定の値を使用して経過を管理する
		lTime = 0f;
		while (lTime < 1f){
			mClearObject.transform.localPosition = new Vector2(0f, Mathf.SmoothStep(lMaximumLocation,0f, lTime));
			yield return null;
			lTime += 0.01f;
		}

		// Removes only this component; the spawned clear image stays in the scene.
		Destroy (this);
	}

}
