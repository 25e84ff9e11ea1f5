/*
 * Pages a two-sprite story on this object's Image. Page 1 is reachable only while
 * SelectStageInfo.mAllStageClear is set. Entering with that flag set and mLookEnding false opens
 * directly on page 1 and sets mLookEnding.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoryBoard : MonoBehaviour {

    Image mStoryBoard;
    int mStoryLocation;
    public SelectStageInfo mStageInfo;
    public Sprite[] mStorySprites = new Sprite[2];

    // Use this for initialization
    private void Awake()
    {
        mStoryLocation = 0;
        mStageInfo = GameObject.Find("StageInfo").GetComponent<SelectStageInfo>();
        mStoryBoard = gameObject.GetComponent<Image>();
        if (mStageInfo.mAllStageClear && !mStageInfo.mLookEnding)
        {
            mStoryBoard.sprite = mStorySprites[1];
            mStoryLocation = 1;
            mStageInfo.mLookEnding = true;
        }
    }

    public void ToNextPage()
    {
        // Without the all-clear flag, page 0 is the only page, so going forward returns to Title.
        if (mStageInfo.mAllStageClear && mStoryLocation == 0)
        {
            mStoryLocation++;
            mStoryBoard.sprite = mStorySprites[mStoryLocation];
        }
        else if ((mStoryLocation == 0) && !mStageInfo.mAllStageClear)
        {
            SceneManager.LoadScene("Title");
        }
        else if (mStoryLocation == 1)
        {
            SceneManager.LoadScene("Title");
        }
    }

    public void ToBackPage()
    {
        // Back from page 0 loads Title; back from page 1 returns to page 0.
        if (mStoryLocation == 0)
        {
            SceneManager.LoadScene("Title");
        }
        else if (mStoryLocation == 1)
        {
            mStoryLocation--;
            mStoryBoard.sprite = mStorySprites[mStoryLocation];
        }
    }
}
