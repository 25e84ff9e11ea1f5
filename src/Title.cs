/*
 * Sets up the title screen's hide panel and dialog, and moves save data between two locations.
 * Awake hides both, then opens them when level 1's file exists under persistentDataPath but not in
 * ./SaveData. MoveScenes ignores most title buttons while the dialog is shown.
 * InheritFromOldVersion rewrites all twelve level files into ./SaveData and deletes the sources.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Title : MonoBehaviour {

    public GameObject mPanel;
    public GameObject mDialog;

    // Use this for initialization
    void Start () {
	}

    // Update is called once per frame
    void Update () {
	}

    private void Awake()
    {
        Debug.Log(Application.persistentDataPath + TextWriter.cHiScorePath);

        // Both objects are children found by name, so these lookups replace any values set in the
        // Inspector.
        mPanel = gameObject.GetComponent<RectTransform>().Find("HidePanel").gameObject;
        mDialog = gameObject.GetComponent<RectTransform>().Find("Dialogue").gameObject;
        mPanel.SetActive(false);
        mDialog.SetActive(false);
        if (System.IO.File.Exists(Application.persistentDataPath + TextWriter.cHiScorePath + "1" + TextWriter.cTxtStr) &&
            !System.IO.File.Exists("./SaveData/StageInfo1" + TextWriter.cTxtStr))
        {
            mPanel.SetActive(true);
            mDialog.SetActive(true);
        }
    }

    public void OpenInheritDialog()
    {
        mPanel.SetActive(true);
        mDialog.SetActive(true);
    }

    /// <summary>
    /// Each file is parsed and rewritten through WriteScoreText instead of being copied byte for
    /// byte. A missing source file is first filled with a blank record by GetStageInfoStr, then
    /// carried over and deleted.
    /// </summary>
    public void InheritFromOldVersion()
    {
        for (int iStage = 1; iStage <= 12; iStage++)
        {
            string lPath = Application.persistentDataPath + TextWriter.cHiScorePath + iStage.ToString() + TextWriter.cTxtStr;
            string lStageInfoStr = TextWriter.GetStageInfoStr(lPath);
            StageInfoIniter.StageInfo lStageInfo = TextWriter.SetAndGetStageInfo(lStageInfoStr);
            TextWriter.WriteScoreText(iStage, lStageInfo);
            System.IO.File.Delete(lPath);
        }
        mPanel.SetActive(false);
        mDialog.SetActive(false);
    }

    public void HideDialog()
    {
        mPanel.SetActive(false);
        mDialog.SetActive(false);
    }
}
