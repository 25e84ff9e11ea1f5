/*
 * Pages through five sprites on one Image and loads the Title scene when a step would pass either
 * end. Forward from page 4 or back from page 0 leaves the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Information : MonoBehaviour {

    public Image mInfoPanel;
    public Sprite[] mInfoSprites = new Sprite[5];
    private int mInfoPage;

    public void ToNextPage()
    {
        // Forward from the last page (index 4) loads Title; the next if does not run because 4 < 4
        // is false.
        if(mInfoPage == 4)
        { SceneManager.LoadScene("Title"); }
        if(mInfoPage < 4)
        {
            mInfoPanel.sprite = mInfoSprites[mInfoPage + 1];
            mInfoPage++;
        }
    }

    public void ToBackPage()
    {
        if(mInfoPage == 0)
        { SceneManager.LoadScene("Title"); }
        if(mInfoPage > 0)
        {
            mInfoPanel.sprite = mInfoSprites[mInfoPage - 1];
            mInfoPage--;
        }
    }

    // Use this for initialization
    private void Awake () {
        // Any panel set in the Inspector is replaced here, so this script must sit on the Image it
        // pages.
        mInfoPanel = gameObject.GetComponent<Image>();
        mInfoPage = 0;

    }

    void Start () {
	}

    // Update is called once per frame
    void Update () {
	}
}
