using UnityEngine;
using System.Collections;

/// <summary>
/// Boss ignores knock-back for movement; a bomb only halts it for one second instead of flashing it
/// out.
/// </summary>
public class EnemyBoss : Enemy
{
  private bool mHitBomb;
  private int mBombHits;

  new void Awake()
  {
    base.Awake();
    mHitBomb = false;
  }

  protected override void FixedUpdate()
  {
    if (!Stage.sGameOver && !mDown && !mHitBomb)
    {
      mRT.localPosition = new Vector2(mRT.localPosition.x - MSpeed, mRT.localPosition.y);
    }
  }

  protected override void HitBomb()
  {
    mHitBomb = true;
    StartCoroutine("InitHitBomb");
  }

  IEnumerator InitHitBomb()
  {
    // Each bomb hit starts its own timer; only the latest hit's timer resumes movement, a full
    // second after that hit.
    int lHit = ++mBombHits;
    yield return new WaitForSeconds(1.0f);
    if (lHit == mBombHits)
    {
      mHitBomb = false;
    }
  }
}
