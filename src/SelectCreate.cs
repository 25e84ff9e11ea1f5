/*
 * Stores the choices made on the stage select screen in the SelectStageInfo object, which Player
 * reads in the BattleStage scene. Awake hides the bullet panel and restores the default key
 * bullets unless the player has just come back from battle. The other public methods are called
 * from the screen's controls. They load a stage, open the bullet panel, apply the four dropdown
 * choices, or switch every key to gatling mode. A dropdown's object name selects the key, and its
 * index selects the bullet kind.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectCreate : MonoBehaviour {

    private SelectStageInfo mStageInfo;
    private GameObject mSelectBulletPanel;

    private void Awake()
    {
        mStageInfo = GameObject.Find("StageInfo").GetComponent<SelectStageInfo>();
        mSelectBulletPanel = transform.parent.FindChild("SelectBulletPanel").gameObject;
        mSelectBulletPanel.SetActive(false);

        // Returning from battle keeps the previous key choices instead of resetting them.
        if (!mStageInfo.mBackFromBattle)
        {
            SelectNormalBullet();
        }
    }


    /*!
    * @brief   指定されたステージを作成する
    * @param   pStage:指定したステージ
    * @return  void
    */
    public void MoveCreateStage(int pStage)
    { 
        // The stage number is passed on as text, for example 2 becomes "2", before the battle
        // scene loads.
        mStageInfo.mSelectStage = pStage.ToString();
        SceneManager.LoadScene("BattleStage");
    }


    /*!
    * @brief   キーのボタンに付け替えられた弾を標準状態にする
    * @return  void
    */
    public void SelectNormalBullet()
    {
        // Defaults are Z Thrash, X Blow, C Charge and V Magic, with gatling mode off.
        JudgeKeyKind("ZKeyBullet", SelectStage.BulletAttributes.Thrash);
        JudgeKeyKind("XKeyBullet", SelectStage.BulletAttributes.Blow);
        JudgeKeyKind("CKeyBullet", SelectStage.BulletAttributes.Charge);
        JudgeKeyKind("VKeyBullet", SelectStage.BulletAttributes.Magic);

        mStageInfo.mGatlingMode = false;
    }


    /*!
    * @brief   どのキーの弾を付け替えるのか判断する
    * @param   pKeyName:キー
    * @param   pBulletKind:付け替える弾
    * @return  void
    */
    void JudgeKeyKind(string pKeyName, SelectStage.BulletAttributes pBulletKind)
    {
        // Names must match the dropdown object names exactly, because JudgeBulletAttributes passes
        // those names here. An unknown name changes nothing.
        switch (pKeyName)
        {
            case "ZKeyBullet":
                mStageInfo.mZKey = pBulletKind;
                break;
            
            case "XKeyBullet":
                mStageInfo.mXKey = pBulletKind;
                break;

            case "CKeyBullet":
                mStageInfo.mCKey = pBulletKind;
                break;
            
            case "VKeyBullet":
                mStageInfo.mVKey = pBulletKind;
                break;

            default:
                break;
        }
    }


    /*!
    * @brief   キーに割り当てられる弾のパネルを開く
    * @return  void
    */
    public void OpenSelectBulletPanel()
    {
        mSelectBulletPanel.SetActive(true);
    }


    /*!
    * @brief   弾を付け替える
    * @param   pSelectBulletPanel:キーごと持つ弾の種類を判断するパネル
    * @return  void
    */
    public void SelectBulletKind(GameObject pSelectBulletPanel)
    {
        Dropdown[] TempDropDownOfKeys = new Dropdown[4];

        // A missing child name returns null, and the GetComponent call on it then throws.
        TempDropDownOfKeys[0] = pSelectBulletPanel.transform.FindChild("ZKeyBullet").GetComponent<Dropdown>();
        TempDropDownOfKeys[1] = pSelectBulletPanel.transform.FindChild("XKeyBullet").GetComponent<Dropdown>();
        TempDropDownOfKeys[2] = pSelectBulletPanel.transform.FindChild("CKeyBullet").GetComponent<Dropdown>();
        TempDropDownOfKeys[3] = pSelectBulletPanel.transform.FindChild("VKeyBullet").GetComponent<Dropdown>();

        for (int i = 0; i < 4; i++)
        {
            JudgeBulletAttributes(TempDropDownOfKeys[i]);
        }

        // Closes the panel held in mSelectBulletPanel, not the pSelectBulletPanel argument.
        // Choosing bullets this way also leaves gatling mode.
        mSelectBulletPanel.SetActive(false);
        mStageInfo.mGatlingMode = false;
    }


    /*!
    * @brief   弾のモードをガトリングモードに切り替える
    * @return  void
    */
    public void SelectGatlingMode()
    {
        // All four keys become Gatling, and that makes Player destroy each key gauge at battle
        // start.
        mStageInfo.mGatlingMode = true;

        JudgeKeyKind("ZKeyBullet", SelectStage.BulletAttributes.Gatling);
        JudgeKeyKind("XKeyBullet", SelectStage.BulletAttributes.Gatling);
        JudgeKeyKind("CKeyBullet", SelectStage.BulletAttributes.Gatling);
        JudgeKeyKind("VKeyBullet", SelectStage.BulletAttributes.Gatling);
    }


    /*!
    * @brief   選択された弾の属性を判断する
    * @param   pDropDownOfKey:キーが持つ弾の種類を選択するドロップダウンの部品
    * @return  void
    */
    void JudgeBulletAttributes(Dropdown pDropDownOfKey)
    {
        // Indexes 0 to 3 map to Thrash, Blow, Charge and Magic, so the dropdown options must be in
        // that order. Any other value is logged and leaves the key unchanged.
        switch (pDropDownOfKey.value)
        {
            case 0:
                JudgeKeyKind(pDropDownOfKey.name, SelectStage.BulletAttributes.Thrash);
                break;
            
            case 1:
                JudgeKeyKind(pDropDownOfKey.name, SelectStage.BulletAttributes.Blow);
                break;
         
            case 2:
                JudgeKeyKind(pDropDownOfKey.name, SelectStage.BulletAttributes.Charge);
                break;
         
            case 3:
                JudgeKeyKind(pDropDownOfKey.name, SelectStage.BulletAttributes.Magic);
                break;
            
            default:
                Debug.Log("Error of judgeBulletAttributes:" + pDropDownOfKey.name + pDropDownOfKey.value);
                break;
        }
    }
}
