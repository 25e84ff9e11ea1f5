/*
 * Builds the four-line text record that one level's save file holds, one "score,flag" line per
 * stage. The three builders differ in what they reset: both fields to zero and "false"; scores
 * only, keeping the flags passed in; or both fields to zero and "true". StageInfo is the parsed
 * form TextWriter builds from such text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageInfoIniter{

    public StageInfoIniter()
    {

    }

    //All of Scores Initer
    public string InitStageInfo()
    {
        StageInfo lStageInfo = new StageInfo();
        string lStr=string.Empty;

        for (int i = 0; i < 4; i++)
        {
            lStageInfo.lHiScore[i] = 0;
            lStageInfo.lClearInfoStr[i] = "false";
            // Each line looks like 0,false followed by the platform newline. Four such lines form
            // a record that SetAndGetStageInfo can read back.
            lStr += lStageInfo.lHiScore[i].ToString() + "," + lStageInfo.lClearInfoStr[i] + System.Environment.NewLine;
        }
        Debug.Log(lStr);
        return lStr;
    }

    //Hi-Score only initer
    public string InitHiScoreInfo(StageInfo pStageInfo)
    {
        string lStr = string.Empty;

        for (int iStage = 0; iStage < 4; iStage++)
        {
            // This zeroes the scores in the passed object too, so the caller's StageInfo changes
            // along with the returned text.
            pStageInfo.lHiScore[iStage] = 0;
            lStr += pStageInfo.lHiScore[iStage].ToString() + "," + pStageInfo.lClearInfoStr[iStage] + System.Environment.NewLine;
        }
        Debug.Log(lStr);
        return lStr;

    }



    //Tester of clear stage all level
    public string InitStageClear()
    {
        StageInfo lStageInfo = new StageInfo();
        string lStr = string.Empty;

        for (int iStage = 0; iStage < 4; iStage++)
        {
            lStageInfo.lHiScore[iStage] = 0;
            lStageInfo.lClearInfoStr[iStage] = "true";
            lStr += lStageInfo.lHiScore[iStage].ToString() + "," + lStageInfo.lClearInfoStr[iStage] + System.Environment.NewLine;
        }
        Debug.Log(lStr);
        return lStr;
    }

    public class StageInfo
    {
        /// <summary>
        /// Both arrays hold one entry per stage, with index 0 for stage 1.
        /// </summary>
        public string[] lClearInfoStr = new string[4];
        public long[] lHiScore = new long[4];
    }
}
