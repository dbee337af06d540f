/*
 * Each frame, this tints the material of the first child renderer from grey to white depending on
 * which side of a center point the object sits relative to the camera. It also passes the camera's
 * view matrix and an inverse scale to the shader. Start caches the renderer and scale that Update
 * relies on.
 */
using UnityEngine;

public class HomeCharacterBillBoard : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Transform _center;
    private Renderer _renderer;
    private Vector3 _scale;

    private void Start()
    {
        _renderer = GetComponentInChildren<Renderer>();

        // The inverse world scale is captured once, so later scale changes are not reflected; for
        // example, a lossyScale of (2,2,2) gives (0.5,0.5,0.5).
        _scale = new Vector3(1.0f / transform.lossyScale.x, 1.0f / transform.lossyScale.y, 1.0f / transform.lossyScale.z);
    }

    private void Update()
    {
        // 中央からキャラまの方向と中央からカメラの方向で前面か背面か判定する
        // 正面= 1.0 背面 = 0.0
        Vector3 chara = transform.position;
        Vector3 center = _center.transform.position;
        Vector3 vCam = _camera.transform.position - center;
        Vector3 vChara = chara - center;
        // The dot product of the two unit vectors lies in -1..1 and is remapped to 0..1: same side
        // gives 1, opposite gives 0, and perpendicular gives 0.5.
        float dot = Mathf.Clamp01((Vector3.Dot(vCam.normalized, vChara.normalized) * 0.5f) + 0.5f);

        // 背面のキャラを暗くしてカメラからおいでる様にみせる
        var mat = _renderer.material;

        // For example, a dot of 0.5 gives roughly (191,191,191), half way between the two colours.
        mat.color = Color32.Lerp(new Color32(128, 128, 128, 255), new Color32(255, 255, 255, 255), dot);

        // ビュー行列を渡して正面を向くようにシェーダ側で調整する
        // ビュー行列を使うのでカメラ設定に対応することができる
        mat.SetMatrix("_viewMatrix", _camera.worldToCameraMatrix);

        // スケールを渡してシェーダ側でスケールを相殺する。
        // これによりワールド座標で大きさを一定にしている
        mat.SetVector("_scale", _scale);
    }
}
