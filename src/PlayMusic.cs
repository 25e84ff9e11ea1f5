/*
 * Starts or stops background music through the AppSound object found by name. 1 plays the title
 * track, 2 plays the stage track, and any other number does nothing.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour {

	AppSound	mAP;

	void Awake(){
		mAP			= GameObject.Find("AppSound").GetComponent<AppSound>();
	}

	/// @param pBGMNumber BGMNumberを入れてください
	public void PlayBGM(int pBGMNumber){
		// @note 各switch文の頭に、重複再生防止で、停止処理追加しました。
		switch(pBGMNumber){
		case 1:
			mAP.mSM.Stop(AppSound.cBGM);
			mAP.BGM_Title.Play();
			break;
		case 2:
			mAP.mSM.Stop(AppSound.cBGM);
			mAP.BGM_Stage.Play();
			break;
		}

	}

	public void StopBGM(){
		mAP.mSM.Stop(AppSound.cBGM);
	}

}
