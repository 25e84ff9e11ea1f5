/*
 * Reads and writes the per-level save files StageInfo1.txt to StageInfo12.txt in ./SaveData, a
 * path relative to the working directory. Each file holds four UTF-8 lines of "score,flag", which
 * SetAndGetStageInfo parses into a StageInfo. Reading a missing or empty file first writes a blank
 * record into it, so GetStageInfo has four lines to parse. The HiScore constants locate a second
 * save location under persistentDataPath, which Title reads and deletes.
 */
using UnityEngine;

public static class TextWriter {




    public const string cHiScorePath = "/Stages/HiScore/HiScore";
    public const string cHiScoreFolder = "/Stages/HiScore";
    public const string cStageInfoStr = "/StageInfo";
    public const string cStageInfoFolder = "./SaveData";
    public const string cTxtStr = ".txt";


    //指定されたレベルのステージ情報を取得
    public static StageInfoIniter.StageInfo GetStageInfo(int pLevel)
    {
        //フォルダが存在しない場合作る
        MakeDirectory(cStageInfoFolder);
        string lPath = "./SaveData/StageInfo" + pLevel.ToString() + cTxtStr;
        string lStageInfoStr = GetStageInfoStr(lPath);
        return SetAndGetStageInfo(lStageInfoStr);
    }

    /// <summary>
    /// Expects at least four lines, each with a comma. The second comma-separated field becomes the
    /// flag, so "120,true" gives score 120 and flag "true". Fewer lines or a non-numeric score
    /// throw an exception.
    /// </summary>
    public static StageInfoIniter.StageInfo SetAndGetStageInfo(string pStageInfoStr)
    {
        StageInfoIniter.StageInfo lStageInfo = new StageInfoIniter.StageInfo();

        System.IO.StringReader lSr = new System.IO.StringReader(pStageInfoStr);
        string[][] lStr = new string[4][];
        for (int iStage = 0; iStage < 4; iStage++)
        {
            lStr[iStage] = lSr.ReadLine().Split(',');
            lStageInfo.lHiScore[iStage] = long.Parse(lStr[iStage][0]);
            lStageInfo.lClearInfoStr[iStage] = lStr[iStage][1];
        }
        lSr.Close();
        return lStageInfo;
    }


    //指定されたレベルのハイスコア情報をセーブ
    public static void WriteScoreText(int pSelectLevel, StageInfoIniter.StageInfo pStageInfo)
    {
        string lPath = "./SaveData/StageInfo" + pSelectLevel.ToString() + cTxtStr;
        // Starting from null works because string concatenation treats null as empty.
        string lStr = null;
        for (int iStage = 0; iStage < 4; iStage++)
        {
            lStr += pStageInfo.lHiScore[iStage].ToString() + "," + pStageInfo.lClearInfoStr[iStage] + System.Environment.NewLine;
        }

        SaveStageInfo(lPath, lStr);
    }

    //指定された場所へ文字列をセーブ
    public static void SaveStageInfo(string pPath, string pSaveStr)
    {
        if (!System.IO.File.Exists(pPath))
        {
            System.IO.FileInfo lFileInfo = new System.IO.FileInfo(pPath);
            using (lFileInfo.Create()) { }
        }

        byte[] lSaveStr = System.Text.Encoding.UTF8.GetBytes(pSaveStr);
        System.IO.File.WriteAllBytes(pPath, lSaveStr);
    }

    //フォルダが、存在しなければ作成する
    public static bool MakeDirectory(string pPath)
    {
        if (!System.IO.Directory.Exists(pPath))
        {
            System.IO.Directory.CreateDirectory(pPath);
        }
        // Returns whether the folder exists after the attempt. Every shown caller ignores the
        // result.
        return System.IO.Directory.Exists(pPath);
    }

    //文字列で指定したレベルのステージ情報を指定文字列の形で返す
    public static string GetStageInfoStr(string pPath)
    {
        if (!System.IO.File.Exists(pPath))
        {
            System.IO.FileInfo lFileInfo = new System.IO.FileInfo(pPath);
            using (lFileInfo.Create()) { }
            // A new file gets a blank record at once, so the empty-text branch below only handles
            // files that already existed but were empty.
            InitStageInfoFile(pPath);
        }
        byte[] lReadBytes = System.IO.File.ReadAllBytes(pPath);
        string lStageInfoStr = System.Text.Encoding.UTF8.GetString(lReadBytes);
        if (lStageInfoStr == string.Empty)
        {
            InitStageInfoFile(pPath);
            lStageInfoStr = System.Text.Encoding.UTF8.GetString(System.IO.File.ReadAllBytes(pPath));
        }
        return lStageInfoStr;
    }

    /// <summary>
    /// Overwrites the file with four lines of zero score and no clear.
    /// </summary>
    public static void InitStageInfoFile(string pPath)
    {
        StageInfoIniter lStageInfoIniter = new StageInfoIniter();
        string lStageInfoStr = lStageInfoIniter.InitStageInfo();
        SaveStageInfo(pPath, lStageInfoStr);
    }
}
