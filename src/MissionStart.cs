/*
 * Plays an opening animation on this object's x scale and then lets the stage begin. The coroutine
 * starts from Awake and shrinks x from 20 to 1 over 3 seconds. It holds for 0.45 seconds, then
 * widens x from 1 to 50 over 0.55 seconds. Finally it sets Stage.sStart and destroys the object,
 * leaving y unchanged throughout.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;


public class MissionStart : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		StartCoroutine("StartEffect");
	}

	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}


	// 大きさを開始地点から終点地点に移動し到達するまで処理を繰り返す
	private IEnumerator StartEffect ()
	{
		// 大きさの開始地点と終点地点を設定
		int lMinimumSize = 1;
		int lMaximumSize = 20;

		// 経過時間の指定
		float lDuration = 3f;

		// コルーチンの時間は経過した時間を取得するのには使用できない為特定の値を使用して経過を管理する
		float lTime = 0f;
		float lStartTime = Time.time;
		while (lTime < 1f){
			// Time-based progress: 1.5 seconds in gives 0.5, and Mathf.SmoothStep clamps any
			// overshoot past 1.
			lTime = (Time.time - lStartTime) / lDuration;
			gameObject.transform.localScale = new Vector2(Mathf.SmoothStep(lMaximumSize, lMinimumSize, lTime), gameObject.transform.localScale.y);
			yield return null;
		}

		// コルーチンの時間は経過した時間を取得するのには使用できない為特定の値を使用して経過を管理する
		lTime = 0f;
		lStartTime = Time.time;
		// Here lTime holds raw seconds, not a fraction, so this is a 0.45-second pause.
		while (lTime < 0.45f){
			lTime = Time.time - lStartTime;
			yield return null;
		}
		lTime = 0f;
		lStartTime = Time.time;

		lMaximumSize = 50;
		lDuration = 0.55f;
		while (lTime < 1f){
			lTime = (Time.time - lStartTime) / lDuration;
			gameObject.transform.localScale = new Vector2(Mathf.SmoothStep(lMinimumSize, lMaximumSize, lTime), gameObject.transform.localScale.y);
			yield return null;
		}

		Stage.sStart = true;
		Destroy (gameObject);
	}
}
