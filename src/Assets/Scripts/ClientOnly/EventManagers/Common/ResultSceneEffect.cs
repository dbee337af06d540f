/*
 * Drives the effects on a result screen. Init parents the object under a given transform, resets
 * its local position and scale, and hides both stars, every status image and the high-score image;
 * later calls switch pieces on. The star flight is two chained timers, a short pause and then a
 * move phase that eases both stars toward header positions, and Update ticks whichever timer is
 * current. Status and high-score effects only activate their objects.
 */
using UnityEngine;

public class ResultSceneEffect : MonoBehaviour {

    public float flyStar_MoveTime = 1.2f;
    public float flyStar_StartStop = 0.2f;
    public float flyStar_SpeedLerp = 0.5f;
    public float ShowPlayerExpTime = 0.5f;
    public float HeadNumberUpdate_PlayTime = 1.0f;
    public float NumberUpdate_PlayTime = 1f;
    public float HighScore_PlayTime = 1f;
    public float StatusEffect_PlayTime = 1f;
    public GameObject flyStar01;
    public Vector3 flyStar01_EndPosition;
    public GameObject flyStar02;
    public Vector3 flyStar02_EndPosition;
    private Countdown flyStarCD;
    public Animator[] StatusImage;
    public Animator HighScoreImage;

    public void Init(Transform parent) {
        transform.parent = parent;

        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        gameObject.SetActive(true);
        flyStar01.SetActive(false);
        flyStar02.SetActive(false);

        foreach(Animator anim in StatusImage) {
            anim.gameObject.SetActive(false);
        }

        HighScoreImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// flyStarCD is null before any flight starts and after the move phase ends, so nothing is
    /// ticked then.
    /// </summary>
    private void Update() {
        if(flyStarCD!=null)
            flyStarCD.Update();
    }

    public void PlayFlyStarEffect() {
        flyStar01.SetActive(true);
        flyStar02.SetActive(true);

        var baseUI = UIManager.GetHeaderMenuWithoutCreate().GetComponent<RectTransform>();
        var uiCam = GameObject.Find("UICamera").GetComponent<Camera>();
        // End points are read once, when the flight starts, from the header's "Coin" and "EXP"
        // children and converted through the UI camera.
        Vector3 _flyStar01_EndPosition = Helper.UGUIPositionToWorldPosition(uiCam, Helper.FindChild(baseUI, "Coin").transform.position);
        Vector3 _flyStar02_EndPosition = Helper.UGUIPositionToWorldPosition(uiCam, Helper.FindChild(baseUI, "EXP").transform.position);

        // The pause timer's end callback swaps in the move timer, and the move timer's end
        // callback clears the field. Each move tick lerps a star by flyStar_SpeedLerp of its
        // remaining gap; at 0.5, a 100-unit gap becomes 50, then 25.
        flyStarCD = new Countdown(flyStar_StartStop, delegate {
            flyStarCD = new Countdown(flyStar_MoveTime, delegate {
                flyStarCD = null;
            }, delegate {
                flyStar01.transform.position = Vector3.Lerp(flyStar01.transform.position, _flyStar01_EndPosition, flyStar_SpeedLerp);
                flyStar02.transform.position = Vector3.Lerp(flyStar02.transform.position, _flyStar02_EndPosition, flyStar_SpeedLerp);
            });

            flyStarCD.Start(true);
        });

        flyStarCD.Start(true);
    }

    public void PlayStatusEffect(int status, bool useVoice) {
        // An out-of-range status shows no image but still goes through voice selection below.
        if (status >= 0 && status < StatusImage.Length)
        {
            StatusImage[status].gameObject.SetActive(true);


        }

        VOICE_SPOT jpVoice;
        switch ((GAME_STATUS)status)
        {
            case GAME_STATUS.BAD:
                jpVoice = VOICE_SPOT.LOSE;
                break;
            case GAME_STATUS.GOOD:
                jpVoice = VOICE_SPOT.OK;
                break;
            case GAME_STATUS.GREAT:
                jpVoice = VOICE_SPOT.GREAT;
                break;
            case GAME_STATUS.EXCELLENT:
                jpVoice = VOICE_SPOT.EXCELLENT;
                break;
            // Any status outside the four cases, including negatives, maps to EXCELLENT.
            default:
                jpVoice = VOICE_SPOT.EXCELLENT;
                break;
        }

        if (!useVoice)
            return;
    }

    public void PlayHighScore() {
        HighScoreImage.gameObject.SetActive(true);
    }


}
