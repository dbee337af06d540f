/*
 * Toggles the background between a static image and an animator-driven wave drawn by its own
 * camera. PlayWaveAnime shows the wave, and after a 1.5-second tween delay End restores the static
 * image before the optional callback runs. SetBG puts one sprite on all three images.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BackImageController : MonoBehaviour
{
    [SerializeField]
    private Camera backCamera;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Image animeBack1;

    [SerializeField]
    private Image animeBack2;

    [SerializeField]
    private Image staticBack;

    public void Awake()
    {
        End();
    }

    public void PlayWaveAnime(System.Action cb = null)
    {
        animator.SetBool("IsStart", true);
        backCamera.enabled = true;
        staticBack.enabled = false;
        DOVirtual.DelayedCall(1.5f, 
            () =>
            {
                End();
                cb?.Invoke();
            });
    }

    private void End()
    {
        animator.SetBool("IsStart", false);
        backCamera.enabled = false;
        staticBack.enabled = true;
    }

    public void SetBG(Sprite sprite)
    {
        animeBack1.sprite = sprite;
        animeBack2.sprite = sprite;
        staticBack.sprite = sprite;
    }
}
