/*
 * Holds state that outlives scene loads: the selected stage, create mode, the bullet key
 * attributes and the completion flags. Awake keeps this object across loads and checks whether the
 * last stage of level 12 is cleared. Update watches for a change in the active scene name. On
 * entering Title, it keeps only the first object found with each of five tags and destroys the
 * rest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SelectStageInfo : MonoBehaviour {

    public string mSelectStage = string.Empty;
    public bool mBackFromBattle;
    public bool mCreate;
    public bool mGatlingMode;
    public bool mAllStageClear;
    public bool mLookEnding;
    public SelectStage.BulletAttributes mZKey;
    public SelectStage.BulletAttributes mXKey;
    public SelectStage.BulletAttributes mCKey;
    public SelectStage.BulletAttributes mVKey;



    const string cSoundStr = "Sound";
    const string cManagerStr = "CALBETECManager";
    const string cSoundGroupStr = "CALBETECSoundGroup";
    const string cSoundGroupSEStr = "CALBETECSoundGroupSE";
    const string cStageInfoStr = "StageInfo";
    const int cLastLevel = 12;
    /// <summary>
    /// Zero-based, so index 3 is the fourth stage of the last level.
    /// </summary>
    const int cLastStage = 3;
    /// <summary>
    /// Starts as "non", so the first Update records the current scene unless a scene has that exact
    /// name.
    /// </summary>
    string mSceneName = "non";



    
    // Use this for initialization
    private void Awake ()
    {
        DontDestroyOnLoad(gameObject);
        mBackFromBattle = false;
        mCreate = false;
        mAllStageClear = false;
        mLookEnding = true;
        mGatlingMode = false;
        JudgeLookingEnd();
        Debug.Log(Application.persistentDataPath + TextWriter.cHiScorePath + "1" + TextWriter.cTxtStr);
    }

    public void JudgeLookingEnd()
    {
        StageInfoIniter.StageInfo lStageInfo = TextWriter.GetStageInfo(cLastLevel);
        // This can only set the flag, never clear it. The test compares against the literal text
        // that StageInfoIniter writes.
        if (lStageInfo.lClearInfoStr[cLastStage] == "true")
        {
            mAllStageClear = true;

        }
    }

    /// <summary>
    /// Keeps the first element and destroys every later one. Which object survives follows the
    /// order FindGameObjectsWithTag returns.
    /// </summary>
    void DestroySecondGO(GameObject[] pGOs)
    {
        int lPieces = 0;
        foreach (GameObject lDestroyGO in pGOs)
        {
            if (lPieces > 0)
            {
                Destroy(lDestroyGO);
            }
            lPieces++;
        }
    }

    // Update is called once per frame
    void Update () {
        // Comparing names makes the cleanup run once per scene change rather than every frame.
        if (mSceneName != SceneManager.GetActiveScene().name)
        {
            mSceneName = SceneManager.GetActiveScene().name;
            if (mSceneName == "Title")
            {
                GameObject[] lTaggedObjects = GameObject.FindGameObjectsWithTag(cSoundStr);
                DestroySecondGO(lTaggedObjects);
                lTaggedObjects = GameObject.FindGameObjectsWithTag(cManagerStr);
                DestroySecondGO(lTaggedObjects);
                lTaggedObjects = GameObject.FindGameObjectsWithTag(cSoundGroupStr);
                DestroySecondGO(lTaggedObjects);
                lTaggedObjects = GameObject.FindGameObjectsWithTag(cSoundGroupSEStr);
                DestroySecondGO(lTaggedObjects);
                lTaggedObjects = GameObject.FindGameObjectsWithTag(cStageInfoStr);
                DestroySecondGO(lTaggedObjects);
            }
        }

    }
}
