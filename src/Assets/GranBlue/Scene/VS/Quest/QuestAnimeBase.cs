/*
 * A per-frame polled base for quest animations. An optional start delay counts down, runs action,
 * then starts a second countdown whose end sets isAnimeEnd.
 */
using UnityEngine;

public abstract class QuestAnimeBase : MonoBehaviour
{
    public bool              isAutoTimer  = false;
    public bool              isCountDown  = false;
    public float             autoStartSec = 1f;
    public float             animeEndTime = 0f;
    public bool              isAnimeEnd  { get; protected set; }
    public System.Action     action       = ()=>{ return; };

    public virtual void AnimeStart() {}

    /// <summary>
    /// Call once per frame. For example, autoStartSec 1 and animeEndTime 2 run action after about
    /// one second and report the end roughly two seconds after that.
    /// </summary>
    public void AnimeEndCheck()
    {
        if (isAutoTimer) {
            autoStartSec -= Time.deltaTime;
            if(autoStartSec <= 0f)
            {
                isAutoTimer = false;
                isCountDown = true;

                action();
            }
        }

        if (!isCountDown) { return; }

        animeEndTime -= Time.deltaTime;

        if (animeEndTime <= 0f) {
            animeEndTime = 0f;
            isAnimeEnd   = true;
            isCountDown  = false;

        }
    }

    public void AnimationDestory(float dTime = 0f)
    {
        Destroy(this.gameObject,dTime);
    }

    public bool IsAnime()
    {
        return !isAnimeEnd && isCountDown;
    }
}
