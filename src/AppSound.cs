/*
 * Loads the game's background music and sound effects through a CALBETECSoundManager found in the
 * scene, in two groups named "BGM" and "SE". Each loaded AudioSource is kept in a public field, so
 * other objects only look up this object by name and play the field they need. Awake must finish
 * before any caller uses those fields, and mInstance is set only after every load. Update follows
 * the active scene: on each change it stops the BGM group and starts either the looping title
 * track or the battle track.
 */
using UnityEngine;

/// ゲーム全体で音声を制御を管理するクラスです。
///
/// Javaなどのシングルトンも考えましたが、複数シーンを使用して、調査コストが無駄なので
/// わかり易いヒエラルキーにしてあります。
/// この配置であれば、ここに音声のロードを集約して、直接指定でき、
/// 音声を再生したいオブジェクトは、名前だけ参照で、インスタンスを保持していませんので、
/// メンテナンス性が、高いと思います。

public class AppSound : MonoBehaviour {

	/// <summary>
	/// Awake passes the literal strings "BGM" and "SE" to the loads, which match these group names.
	/// </summary>
	public const string cBGM = "BGM";
	public const string cBGMFolder = "Audio/BGM/";
	public const string cSE = "SE";
	public const string cSEFolder = "Audio/SE/";

	public const string cTitleStr = "Title";
	public const string cSelectStageStr = "SelectStage";
	public const string cCreateStageStr = "CreateStage";
	public const string cBattleStageStr = "BattleStage";

	/// <summary>
	/// Stays null until the end of Awake, after all sounds are loaded.
	/// </summary>
	public static AppSound	mInstance 	= null;


	[System.NonSerialized]
	public CALBETECSoundManager mSM;

	[System.NonSerialized]
	public AudioSource		BGM_Title;
	[System.NonSerialized]
	public AudioSource		BGM_Stage;

	[System.NonSerialized]
	public AudioSource		SE_GatlingGun;
	[System.NonSerialized]
	public AudioSource		SE_GatlingHit;
	[System.NonSerialized]
	public AudioSource    	SE_ChargeFinish;

	[System.NonSerialized]
	public AudioSource		SE_Bomb1;
	[System.NonSerialized]
	public AudioSource		SE_Bomb2;

	[System.NonSerialized]
	public AudioSource		SE_Blow;
	[System.NonSerialized]
	public AudioSource		SE_Thrash;
	[System.NonSerialized]
	public AudioSource		SE_Shoot;
	[System.NonSerialized]
	public AudioSource		SE_Charge;
	[System.NonSerialized]
	public AudioSource		SE_Magic;

	[System.NonSerialized]
	public AudioSource		SE_GameOver;

	/// <summary>
	/// Starts with a value unlike the four scene names above, so the first Update counts the
	/// current scene as a change.
	/// </summary>
	private string			mSceneName = "non";

	void Awake(){
		// Find returns null unless an active object named "CALBETECSoundManager" exists, so it must be
		// in the scene.
		GameObject lGameObj = GameObject.Find("CALBETECSoundManager");
		mSM 				= lGameObj.GetComponent<CALBETECSoundManager>();
		mSM.CreateGroup(cBGM);
		// The folder is switched between the two batches of loads, so each batch runs with its own
		// folder assigned.
		mSM.mSoundFolder	= cBGMFolder;

		BGM_Title = mSM.LoadResourceSound("BGM","Title");
		// The title load's "Title" equals cTitleStr, and the battle track is loaded under the
		// battle scene's own name.
		BGM_Stage = mSM.LoadResourceSound("BGM",cBattleStageStr);

		mSM.CreateGroup(cSE);
		mSM.mSoundFolder	= cSEFolder;

		SE_GatlingGun		= mSM.LoadResourceSound("SE","Gatling");
		SE_ChargeFinish 	= mSM.LoadResourceSound("SE","ChargeFinish");

		SE_Bomb1			= mSM.LoadResourceSound("SE","BombGatling");
		SE_Bomb2			= mSM.LoadResourceSound("SE","BombBeam");

		SE_Shoot			= mSM.LoadResourceSound("SE","Shoot");
		SE_Blow				= mSM.LoadResourceSound("SE","BlowHit");
		SE_Charge			= mSM.LoadResourceSound("SE","ChargeHit");
		SE_Thrash			= mSM.LoadResourceSound("SE","ThrashHit");
		SE_Magic			= mSM.LoadResourceSound("SE","MagicHit");

		SE_GameOver			= mSM.LoadResourceSound("SE","GameOver");
		SE_GatlingHit		= mSM.LoadResourceSound("SE","GatlingHit");

		mInstance 			= this;
	}

	void Update(){
		// Comparing with the cached name makes the block run once per scene change rather than
		// every frame.
		if(mSceneName != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name){
			mSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			if(mSceneName == cTitleStr || mSceneName == cSelectStageStr|| mSceneName == cCreateStageStr){
				// A title track that is already playing is left alone: going from Title to
				// SelectStage keeps the music going without a restart.
				if(BGM_Title.isPlaying == false){
					mSM.Stop(cBGM);
					BGM_Title.loop		= true;
					BGM_Title.Play();
				}
			}else if(mSceneName == cBattleStageStr ){
				if(BGM_Stage.isPlaying == false ){
					mSM.Stop(cBGM);
					// Unlike the title track, the battle track plays once and does not loop.
					BGM_Stage.loop		= false;
					BGM_Stage.Play();
				}
			}


		}
	}

}
