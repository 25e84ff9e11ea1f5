/*
 * Each frame, shows Stage.sRestTime rounded to whole seconds in this object's Text, and freezes
 * the display once the game is over.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCounter: MonoBehaviour
{

  private Text mCounter;
  public const string cTimeStr = "TIME:";
  void  Awake()
  {
    mCounter = gameObject.GetComponent<Text>();
  }
  void Start()
  {
  }

  void Update()
  {
      if (!Stage.sGameOver)
      {
          mCounter.text = Mathf.Round(Stage.sRestTime).ToString();
      }
    
  }
}
