/*
 * Shows a character cut-in image. LoadSprite fetches a character stand sprite and places the image
 * from the sprite's pivot. AnimeStart scales the image in, then after imageOffSec hides it and
 * sets isAnimeEnd. StandOff and StandAttack are separate calls that scale the image out or punch
 * it upward.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class AttackCutin : QuestAnimeBase
{
    [SerializeField]
    private UnityEngine.UI.Image image;
    [SerializeField]
    private RectTransform trans;
    [SerializeField]
    private Animation anime;

    private Vector2 openScalePosition;
    private Vector2 closeScalePosition;

    public float imageOffSec = 1;

    public void Awake()
    {
        image.enabled = false;
        // The reported animation end time equals the delay before Off hides the image.
        animeEndTime = imageOffSec;
    }

    public void Update()
    {

    }

    public override void AnimeStart()
    {
        StandOn();
        StartCoroutine(Off());
    }

    static private Vector2 openPivot = new Vector2(0.5f, 1f);
    static private Vector2 closePivot = new Vector2(0.5f, 0f);

    public void StandOn()
    {
        image.enabled = true;

        // The image starts narrow and tall at (0.1, 1.5) with its pivot at the top, then tweens to
        // full size: X over 0.2 s and Y over 0.1 s.
        float startScale = 0.1f;
        float scale = 1f;
        float startScaleY = 1.5f;
        float endScale = 1f;

        trans.pivot = openPivot;
        trans.localPosition = openScalePosition;
        trans.localScale = new Vector3(startScale, startScaleY, 1f);
        trans.DOScaleX(scale, 0.2f);
        trans.DOScaleY(endScale, 0.1f);
    }

    public void StandOff()
    {
        // The image shrinks from the bottom pivot: width to 0 over 0.2 s and height to half over
        // 0.1 s, and it is hidden when the width tween completes.
        float startScale = 1;
        float scale = 0;
        float startScaleY = 1;
        float endScale = 0.5f;

        trans.pivot = closePivot;
        trans.localPosition = closeScalePosition;
        trans.localScale = new Vector3(startScale, startScaleY, 1f);
        trans.DOScaleX(scale, 0.2f).OnComplete(() =>
        {
            image.enabled = false;
        });
        trans.DOScaleY(endScale, 0.1f);
    }

    public void StandAttack()
    {
        // Punches the image 50 units up for 0.2 s with two vibrations and elasticity 1, relative
        // to where it is.
        trans.DOPunchPosition(new Vector3(0.0f, 50.0f, 0.0f), 0.2f, 2, 1.0f, false).SetRelative();
    }

    IEnumerator Off()
    {
        RectTransform transform = this.gameObject.GetComponent<RectTransform>();


        yield return new WaitForSeconds(imageOffSec);
        image.enabled = false;
        isAnimeEnd = true;
        yield break;
    }

    public void LoadSprite(int chara_id)
    {
        StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterStandById(chara_id, (Sprite sp) =>
        {
            SetSprite(sp);
        });
    }

    private void SetSprite(Sprite sprite)
    {
        image.sprite = sprite;
        Vector2 _Pivot = sprite.pivot;
        // Turns the pixel pivot into a 0–1 fraction. With a pivot at 0.25 and a rect 400 high,
        // posY is 300 and the closed position is 300 − 400 = −100.
        _Pivot.x /= sprite.texture.width;
        _Pivot.y /= sprite.texture.height;
        trans.pivot = openPivot;
        float posY = 1f - _Pivot.y;
        posY *= trans.rect.height;
        openScalePosition = new Vector2(trans.localPosition.x, posY);
        closeScalePosition = openScalePosition;
        closeScalePosition.y -= trans.rect.height;
        trans.localPosition = openScalePosition;
    }
}
