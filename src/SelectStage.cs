/*
 * Runs the level and stage selection screen. Awake loads background sprites and reads the shared
 * SelectStageInfo. On a fresh visit it sets default bullet keys; after a battle it reopens the
 * last level. It then counts cleared levels from the save files and shows buttons up to one level
 * past that count. SelectLevel fills a four-stage panel from one level's file, and MoveStage
 * stores the chosen "level-stage" string before loading the battle scene. The Init methods rewrite
 * all twelve level files and refresh the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class SelectStage : MonoBehaviour {

    /// <summary>
    /// Index 0 is level 1. A button is shown when its index is at most mLastClearedLevel, so
    /// completing level n opens the button for level n+1.
    /// </summary>
    public GameObject[] mToLevelButton = new GameObject[12];
    Image mSelectStagePanel;
    GameObject mSelectBulletPanel;
    /// <summary>
    /// Indexed 1 to 12 by level, with slot 0 unused. Holds the highest cleared stage, 1 to 4, or 0
    /// for none.
    /// </summary>
    int[] mLastClearedStage = new int[13];
    int mStageLevel;
    /// <summary>
    /// Highest level whose stage 4 is cleared, or 0 when there is none.
    /// </summary>
    int mLastClearedLevel;
    SelectStageInfo mStageInfo;
    /// <summary>
    /// Indexed [level, stage] with both counted from 1, so row 0 and column 0 stay null. Awake
    /// fills it from Resources.
    /// </summary>
    public Sprite[,] mStageBack = new Sprite[13, 5];
    public Dropdown[] mKeyKind = new Dropdown[4];

    const string cSelectStage = "SelectStage";
    public const string cSelectBullet = "SelectBulletPanel";
    const string cStageStr = "Stage";
    public const string cBattleStageStr = "BattleStage";
    const string cTextStr = "Text";
    const string ctxtStr = ".txt";
    const string cHiScoreStr = "HiScore";
    const string cTrue = "true";
    const string cFalse = "false";
    const string cStageBackFolder = "Sprites/Button/Stage/SelectStage/";
    /// <summary>
    /// These four names are also the child names of the bullet panel and the dropdown names that
    /// JudgeKeyKind switches on.
    /// </summary>
    public const string cZKeyBulletStr = "ZKeyBullet";
    public const string cXKeyBulletStr = "XKeyBullet";
    public const string cCKeyBulletStr = "CKeyBullet";
    public const string cVKeyBulletStr = "VKeyBullet";


    // Use this for initialization
    private void Awake () {
        // Both panels are children found by name, and both are hidden until the player makes a
        // choice.
        mSelectStagePanel = transform.Find(cSelectStage).gameObject.GetComponent<Image>();
        mSelectBulletPanel = transform.Find(cSelectBullet).gameObject;
        mSelectStagePanel.gameObject.SetActive(false);
        mStageLevel = 0;
        mLastClearedLevel = 0;
        for (int i_level = 1; i_level <= 12; i_level++)
        {
            mLastClearedStage[i_level] = 0;
            for (int j_stage = 1; j_stage <= 4; j_stage++)
            {
                // The path for level 3, stage 2 ends in b3_2. Resources.Load returns null when the
                // asset is missing.
                mStageBack[i_level, j_stage] = Resources.Load<Sprite>(cStageBackFolder + "b" + i_level.ToString() + "_" + j_stage.ToString()); 
            }
        }
        mSelectBulletPanel.SetActive(false);
        mStageInfo = GameObject.Find("StageInfo").GetComponent<SelectStageInfo>();
        // A fresh visit resets the bullet keys; a return from battle keeps the last choice and
        // reopens its level panel.
        if(!mStageInfo.mBackFromBattle)
        {
            SelectNormalBullet();
        }
        if(mStageInfo.mBackFromBattle)
        {
            // MoveStage writes mSelectStage as "level-stage", so the part before the dash is the
            // level number.
            string[] lSelectLevel = mStageInfo.mSelectStage.Split('-');
            Debug.Log("lSelectLevel:" + lSelectLevel[0] + System.Environment.NewLine + "mSelectStage:" + mStageInfo.mSelectStage);
            SelectLevel(int.Parse(lSelectLevel[0]));
        }

        // Level buttons are set from mLastClearedLevel, which JudgeOpenLevel counts from the files.
        JudgeOpenLevel();
        SetActiveToLevelButton();
    }

    /// <summary>
    /// Shows buttons 0 through mLastClearedLevel and hides the rest. For example, a value of 2
    /// shows levels 1 to 3 and hides 4 to 12. At 12, the length bound stops the first loop at index
    /// 11 and the second loop does not run.
    /// </summary>
    public void SetActiveToLevelButton()
    {
        for (int iLv = 0; iLv <= mLastClearedLevel && iLv < mToLevelButton.Length; iLv++)
        {
            mToLevelButton[iLv].SetActive(true);
            Debug.Log("activeLevel:" + (iLv + 1));
        }

        for (int iLv = mLastClearedLevel + 1; iLv < 12; iLv++)
        {
            if (iLv != 0)
            {
                mToLevelButton[iLv].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Default mapping: Z Thrash, X Blow, C Charge, V Magic. Gatling mode is left off.
    /// </summary>
    public void SelectNormalBullet()
    {
        JudgeKeyKind(cZKeyBulletStr, BulletAttributes.Thrash);
        JudgeKeyKind(cXKeyBulletStr, BulletAttributes.Blow);
        JudgeKeyKind(cCKeyBulletStr, BulletAttributes.Charge);
        JudgeKeyKind(cVKeyBulletStr, BulletAttributes.Magic);
        if (mStageInfo.mGatlingMode)
        {
            mStageInfo.mGatlingMode = false;
        }
    }
    /// <summary>
    /// Gatling mode gives all four keys the same Gatling attribute.
    /// </summary>
    public void SelectGatlingMode()
    {
        mStageInfo.mGatlingMode = true;
        JudgeKeyKind(cZKeyBulletStr, BulletAttributes.Gatling);
        JudgeKeyKind(cXKeyBulletStr, BulletAttributes.Gatling);
        JudgeKeyKind(cCKeyBulletStr, BulletAttributes.Gatling);
        JudgeKeyKind(cVKeyBulletStr, BulletAttributes.Gatling);
    }

    public void OpenSelectBulletPanel()
    {
        mSelectBulletPanel.SetActive(true);
    }

    /// <summary>
    /// Writes one key's attribute into SelectStageInfo. An unknown key name changes nothing.
    /// </summary>
    void JudgeKeyKind(string pKeyName, BulletAttributes pBulletKind)
    {
        switch(pKeyName)
        {
            case cZKeyBulletStr:
                mStageInfo.mZKey = pBulletKind;
                break;
            case cXKeyBulletStr:
                mStageInfo.mXKey = pBulletKind;
                break;
            case cCKeyBulletStr:
                mStageInfo.mCKey = pBulletKind;
                break;
            case cVKeyBulletStr:
                mStageInfo.mVKey = pBulletKind;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Maps a dropdown's option index to the attribute with the same number, so the options must be
    /// ordered Thrash, Blow, Charge, Magic. Index 4 or higher only logs. The dropdown's object name
    /// picks the key.
    /// </summary>
    void JudgeBulletAttributes(Dropdown pDropDownOfKey){
        switch(pDropDownOfKey.value){
            case (int)BulletAttributes.Thrash:
                JudgeKeyKind(pDropDownOfKey.name, BulletAttributes.Thrash);
                break;
            case (int)BulletAttributes.Blow:
                JudgeKeyKind(pDropDownOfKey.name, BulletAttributes.Blow);
                break;
            case (int)BulletAttributes.Charge:
                JudgeKeyKind(pDropDownOfKey.name, BulletAttributes.Charge);
                break;
            case (int)BulletAttributes.Magic:
                JudgeKeyKind(pDropDownOfKey.name, BulletAttributes.Magic);
                break;
            default:
                Debug.Log("Error of judgeBulletAttributes:" + pDropDownOfKey.name + pDropDownOfKey.value);
                break;
        }
    }
    /// <summary>
    /// Reads the four dropdowns under the given panel and stores each choice. It then hides the
    /// bullet panel and turns gatling mode off, because per-key choices replace it.
    /// </summary>
    public void SelectBulletKind(GameObject pSelectBulletPanel)
    {
        Dropdown[] lSelectBulletDropdowns = new Dropdown[4];
        lSelectBulletDropdowns[0] = pSelectBulletPanel.transform.Find(cZKeyBulletStr).GetComponent<Dropdown>();
        lSelectBulletDropdowns[1] = pSelectBulletPanel.transform.Find(cXKeyBulletStr).GetComponent<Dropdown>();
        lSelectBulletDropdowns[2] = pSelectBulletPanel.transform.Find(cCKeyBulletStr).GetComponent<Dropdown>();
        lSelectBulletDropdowns[3] = pSelectBulletPanel.transform.Find(cVKeyBulletStr).GetComponent<Dropdown>();
        for (int k = 0; k < 4; k++)
        {
            JudgeBulletAttributes(lSelectBulletDropdowns[k]);
        }

        mSelectBulletPanel.SetActive(false);
        if (mStageInfo.mGatlingMode)
        {
            mStageInfo.mGatlingMode = false;
        }
    }

    public void DisableLevelPanel()
    {
        mSelectStagePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes every level file with all four stages cleared and zero scores. Each record string is
    /// parsed into a StageInfo and then formatted again by WriteScoreText. All twelve buttons open
    /// from the set count, without rereading the files.
    /// </summary>
    public void InitStageClear()
    {
        StageInfoIniter.StageInfo[] lStageInfo = new StageInfoIniter.StageInfo[12];

        for (int i_level = 0; i_level < 12; i_level++)
        {
            TextWriter.MakeDirectory(Application.persistentDataPath + TextWriter.cHiScoreFolder);
            StageInfoIniter lStageInfoIniter = new StageInfoIniter();
            string lStageInfoStr = lStageInfoIniter.InitStageClear();
            lStageInfo[i_level] = TextWriter.SetAndGetStageInfo(lStageInfoStr);
            // i_level runs 0 to 11 here, so level i_level + 1 is written, as the readers use 1 to 12.
            TextWriter.WriteScoreText(i_level + 1, lStageInfo[i_level]);
        }
        mLastClearedLevel = 12;
        SetActiveToLevelButton();
    }

    /// <summary>
    /// An empty string counts as a missing record and is replaced by a fresh record with all scores
    /// zero and no stage cleared.
    /// </summary>
    public string CheckStageInfoNothing(string pCheckString)
    {
        if(pCheckString == string.Empty)
        {
            StageInfoIniter lStageInfoIniter = new StageInfoIniter();
            return lStageInfoIniter.InitStageInfo();
        }
        return pCheckString;
    }


    /// <summary>
    /// Sets the high scores in all twelve level files to zero and keeps each stage's cleared flag.
    /// Each file is read, checked for emptiness, parsed, reformatted and saved back to the same
    /// path. Slot 0 of the array is unused.
    /// </summary>
    public void InitHiScoreInfo()
    {
        StageInfoIniter.StageInfo[] lStageInfo = new StageInfoIniter.StageInfo[13];
        TextWriter.MakeDirectory(Application.persistentDataPath + TextWriter.cHiScoreFolder);
        for (int i_level = 1; i_level <= 12; i_level++)
        {
            string lPath = "./SaveData/StageInfo" + i_level.ToString() + ctxtStr;
            string lStageInfoStr = TextWriter.GetStageInfoStr(lPath);
            Debug.Log("Get StageInfoStr :" + lStageInfoStr);
            lStageInfoStr = CheckStageInfoNothing(lStageInfoStr);
            Debug.Log("After Check String:" + lStageInfoStr);
            lStageInfo[i_level] = TextWriter.SetAndGetStageInfo(lStageInfoStr);
            StageInfoIniter lStageInfoIniter = new StageInfoIniter();
            lStageInfoStr = lStageInfoIniter.InitHiScoreInfo(lStageInfo[i_level]);
            Debug.Log("Before Saved lStageInfoStr:" + lStageInfoStr + System.Environment.NewLine + "lLevel:" + i_level);
            TextWriter.SaveStageInfo(lPath, lStageInfoStr);
        }

    }


    /// <summary>
    /// Resets every level to zero scores with no stage cleared and clears the all-clear flag. The
    /// recount then leaves only the level 1 button shown.
    /// </summary>
    public void InitStageInfo()
    {
        StageInfoIniter.StageInfo[] lStageInfo = new StageInfoIniter.StageInfo[13];
        TextWriter.MakeDirectory("./SaveData/StageInfo");
        for (int i_level = 1; i_level <= 12; i_level++)
        {
            StageInfoIniter lStageInfoIniter = new StageInfoIniter();
            string lStageInfoStr = lStageInfoIniter.InitStageInfo();
            lStageInfo[i_level] = TextWriter.SetAndGetStageInfo(lStageInfoStr);
            TextWriter.WriteScoreText(i_level, lStageInfo[i_level]);
        }

        mStageInfo.mAllStageClear = false;

        JudgeOpenLevel();
        SetActiveToLevelButton();
    }

    /// <summary>
    /// Records the highest cleared stage for each level, counted afresh from the files. The loop
    /// scans upward, so the last "true" found wins; a level whose stage 4 is cleared raises
    /// mLastClearedLevel, as in SelectLevel.
    /// </summary>
    public void JudgeOpenLevel()
    {
        mLastClearedLevel = 0;

        for (int iLevel = 1; iLevel <= 12; iLevel++)
        {
            // GetStageInfo first writes a blank record into a missing or empty file, so an absent
            // file reads as no stages cleared.
            StageInfoIniter.StageInfo lStageInfo = TextWriter.GetStageInfo(iLevel);
            mLastClearedStage[iLevel] = 0;
            for (int iStage = 0; iStage < 4; iStage++)
            {
                if (lStageInfo.lClearInfoStr[iStage] == cTrue)
                {
                    mLastClearedStage[iLevel] = iStage + 1;
                    Debug.Log("mLastClearedStage:" + mLastClearedStage[iLevel]);
                    if (mLastClearedStage[iLevel] == 4)
                    {
                        // Each later complete level overwrites the earlier one. With levels 1 and
                        // 3 complete, the result is 3 whatever level 2 holds.
                        mLastClearedLevel = iLevel;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the stage panel for one level. Children Stage1 to Stage4 each get a label, a high
    /// score and a background sprite. Stages are shown up to one past the highest cleared stage.
    /// </summary>
    public void SelectLevel(int pStageLevel)
    {
        mStageLevel = pStageLevel;
        mSelectStagePanel.gameObject.SetActive(true);
        GameObject[] lStageObject = new GameObject[4];
        Text[] lStageInfoText = new Text[4];
        Text[] lStageNum = new Text[4];
        StageInfoIniter.StageInfo lStageInfo = TextWriter.GetStageInfo(pStageLevel);

        for (int iStage = 0; iStage < 4; iStage++)
        {
            lStageObject[iStage] = mSelectStagePanel.transform.Find(cStageStr + (iStage + 1).ToString()).gameObject;
            lStageInfoText[iStage] = lStageObject[iStage].transform.Find(cTextStr).GetComponent<Text>();
            lStageNum[iStage] = lStageObject[iStage].transform.Find(cHiScoreStr).GetComponent<Text>();
            // The label reads, for example, Stage3-2.
            lStageInfoText[iStage].text = cStageStr + pStageLevel.ToString() + "-" + (iStage + 1).ToString();
            lStageNum[iStage].text = lStageInfo.lHiScore[iStage].ToString();
            lStageObject[iStage].GetComponent<Image>().sprite = mStageBack[pStageLevel, iStage + 1];

            if (lStageInfo.lClearInfoStr[iStage] == cTrue)
            {
                mLastClearedStage[pStageLevel] = iStage + 1;
                if (mLastClearedStage[pStageLevel] == 4)
                {
                    mLastClearedLevel = pStageLevel;
                }
            }
        }

        // If the last cleared stage is 2, stages 1 to 3 are shown and stage 4 is hidden. With none
        // cleared, only stage 1 is shown. With all four cleared, the bound stops at index 3.
        for (int iStage = 0; iStage <= mLastClearedStage[pStageLevel] && iStage < 4; iStage++)
        {
            lStageObject[iStage].SetActive(true);
        }
        for (int iStage = mLastClearedStage[pStageLevel] + 1; iStage < 4; iStage++)
        {
            lStageObject[iStage].SetActive(false);
        }
    }

    public void MoveStage(int pStage)
    {
        // Level 3 with pStage 2 stores "3-2", the string Awake splits when returning from battle.
        mStageInfo.mSelectStage = mStageLevel.ToString() + "-" + pStage.ToString();
        SceneManager.LoadScene(cBattleStageStr);
    }


    /// <summary>
    /// The values double as dropdown option indices in JudgeBulletAttributes. Gatling has no
    /// dropdown case and is set only by SelectGatlingMode.
    /// </summary>
    public enum BulletAttributes
    {
        Thrash = 0,
        Blow = 1,
        Charge = 2,
        Magic = 3,
        Gatling = 4
    };
}
