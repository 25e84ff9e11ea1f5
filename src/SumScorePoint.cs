/*
 * Copies the shared Stage.sScorePoint into this object's Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SumScorePoint : MonoBehaviour
{

  public Text mScorePoint;

  void Awake()
  {
    mScorePoint = gameObject.GetComponent<Text>();
  }
  void Start()
  {
  }
  void Update()
  {
      mScorePoint.text = Stage.sScorePoint.ToString();
  }
}
