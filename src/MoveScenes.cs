/*
 * Button handlers that load scenes, open web pages or quit. Most title-screen actions return early
 * while the Title component's dialog object is active, so the open dialog blocks them. Story-mode
 * choices are written into the SelectStageInfo found by name, which stays loaded across scenes.
 * Later scenes read it to choose between stage selection and stage creation, and to decide whether
 * a return from battle reopens the last level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MoveScenes : MonoBehaviour {

    const string cSelectStage = "SelectStage";
    const string cStageStr = "Stage";
    const string cTextStr = "Text";
    const string cInfo = "Info";
    SelectStageInfo mStageInfo;
    Title mTitle;

    private void Awake()
    {
        // Needs a scene object named StageInfo. mTitle is set only when this object has a Title
        // component, and the handlers that read mTitle.mDialog depend on it; MoveTitle,
        // BackToStoryMode and the four fixed link openers don't.
        mStageInfo = GameObject.Find("StageInfo").gameObject.GetComponent<SelectStageInfo>();
        if(gameObject.GetComponent<Title>() != null)
        { mTitle = gameObject.GetComponent<Title>(); }
    }
    // Use this for initialization
    void Start () {
	}

    // Update is called once per frame
    void Update () {
	}
    public void MoveTordaniaHouse()
    {
        Application.OpenURL("http://studio-one.example/");
    }
    public void MovePelroliaHouse()
    {
        Application.OpenURL("https://creator-two.example/");
    }
    public void MoveSuportPage()
    {
        Application.OpenURL("https://support-form.example/");
    }
    public void MoveMusicArrangerHP()
    {
        Application.OpenURL("http://music-arranger.example/");
    }
    public void MoveInfo()
    {
        if(mTitle.mDialog.activeSelf)
        { return; }
        SceneManager.LoadScene("Information");
    }

    public void MoveStoryBoard()
    {
        if(mTitle.mDialog.activeSelf)
        { return; }
        SceneManager.LoadScene("StoryBoard");
    }

    public void MoveStaffRoom()
    {
        if(mTitle.mDialog.activeSelf)
        { return; }
        SceneManager.LoadScene("StaffRoll");
    }

    public void QuitApplication()
    {
        if(mTitle.mDialog.activeSelf)
        { return; }
        Application.Quit();
    }
    public void MoveToLink(string pLinkURL)
    {
        if (mTitle.mDialog.activeSelf)
        { return; }
        Application.OpenURL(pLinkURL);
    }
    public void MoveTitle()
    {
        // Clearing the flag makes the next SelectStage scene start with default bullets instead of
        // reopening the previous level.
        mStageInfo.mBackFromBattle = false;
        SceneManager.LoadScene("Title");
    }
    public void MoveStoryMode(bool pCreate)
    {
        if(mTitle.mDialog.activeSelf)
        { return; }
        // The stored choice lets BackToStoryMode return to the same kind of scene later: pCreate
        // true loads CreateStage, false loads SelectStage.
        mStageInfo.mCreate = pCreate;
        mStageInfo.mBackFromBattle = false;
        if(mStageInfo.mCreate || pCreate)
        {
            SceneManager.LoadScene("CreateStage");
        }
        else if(!mStageInfo.mCreate || !pCreate)
        {
            SceneManager.LoadScene(cSelectStage);
        }
    }

    public void BackToStoryMode()
    {
        if(!mStageInfo.mCreate)
        {
            // Set only on the selection path, so SelectStage.Awake reopens the level in
            // mSelectStage; for example, "3-2" reopens level 3.
            mStageInfo.mBackFromBattle = true;
            SceneManager.LoadScene(cSelectStage);
        }
        else if(mStageInfo.mCreate)
        {
            SceneManager.LoadScene("CreateStage");
        }
    }

    public void MoveMusicMode()
    {
        if(mTitle.mDialog.activeSelf)
        { return; }
        SceneManager.LoadScene("MusicMode");
    }
}
