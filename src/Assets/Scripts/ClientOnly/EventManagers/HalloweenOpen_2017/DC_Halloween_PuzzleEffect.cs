///****************************************************************************
///* 游戏动画特效
///****************************************************************************
using UnityEngine;

public class TextFlicker : MonoBehaviour
{
    private Material mat;
    public Color Color1 = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    public Color Color2 = Color.white;
    public float Time = 0.5f;
    private bool _1to2 = true;
    private Countdown cd;
    private void Start()
    {
        // The Image's material is copied, so tint changes affect only this image and not others
        // that share the material.
        mat = Material.Instantiate(this.GetComponent<UnityEngine.UI.Image>().material);

        this.GetComponent<UnityEngine.UI.Image>().material = mat;

        // When the countdown ends, OnTimeEnd reverses the blend direction.
        cd = new Countdown(Time, OnTimeEnd, OnTimeUpdate);
        cd.Start(false);
    }

    private void Update()
    {
        cd.Update();
    }

    void OnTimeEnd()
    {
        _1to2 = !_1to2;
    }

    void OnTimeUpdate()
    {
        // The same Per value blends Color1 to Color2 in one direction and Color2 to Color1 in the
        // other.
        if (_1to2)
        {
            mat.SetColor("_TintColor", Color.Lerp(Color1, Color2, cd.Per));
        }
        else
        {
            mat.SetColor("_TintColor", Color.Lerp(Color2, Color1, cd.Per));
        }
    }
}
