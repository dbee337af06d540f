/*
 * Shows a rising, fading red damage number: SetDamage stores the value and duration, AnimeStart
 * must follow to reveal it, and Update lifts it while IsAnime holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDamageText : QuestAnimeBase
{
    public float fadeTime;
    [SerializeField]
    Text text;
    [SerializeField]
    RectTransform trans;
    public float UP_VEC = 100f;

    int damage;
    // Use this for initialization
    public void Awake()
    {
        // Kept hidden until AnimeStart fills in the number.
        text.enabled = false;
    }

    // Update is called once per frame
    public void Update()
    {
        AnimeEndCheck();

        if (IsAnime())
        {
            var pos = trans.localPosition;
            // Frame-rate independent: at 100 units per second, 0.5 seconds lifts it 50 units.
            pos.y += UP_VEC * Time.deltaTime;
            trans.localPosition = pos;
        }
    }

    public void SetDamage(int _damage)
    {
        damage = _damage;
        animeEndTime = fadeTime;
    }

    public override void AnimeStart()
    {
        isCountDown = true;

        text.enabled = true;
        text.color = Color.red;
        text.text = damage.ToString();
        // The fade ignores time scale, but the upward motion uses scaled deltaTime.
        text.CrossFadeAlpha(0, fadeTime, true);
        // With a fadeTime of 1, this passes 1.1.
        AnimationDestory(fadeTime + 0.1f);
    }

}
