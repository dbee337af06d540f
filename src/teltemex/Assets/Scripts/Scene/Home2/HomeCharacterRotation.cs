/*
 * Places the party's characters evenly around a ring, loads each one's standing sprite onto its
 * renderer, and turns the ring one slot at a time when the swipe area is dragged sideways. Setup
 * starts the placement coroutine, which also connects the swipe area's pointer callbacks, so drags
 * do nothing before it has run. The three pointer handlers share one stored PointerEventData, so
 * only the first pointer pressed drives rotation. _isRotate blocks new steps while a DOTween
 * rotation plays. Each frame, Update shifts each item's first child sideways when the party has
 * two or four characters.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using DG.Tweening;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HomeCharacterRotation : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;
    [SerializeField]
    private Transform _transCharacters;
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private PointerEventBridge _swipeArea;

    [SerializeField]
    private float _radius = 0.55f;
    [SerializeField]
    private float _backOffsetPosX = 0.15f;

    /// <summary>
    /// Pointer that pressed first; drags and releases from other pointer ids are ignored until this
    /// one is released.
    /// </summary>
    private PointerEventData _pointerEventData;
    /// <summary>
    /// Target Y angle in whole degrees, stepped per swipe and wrapped into 0-359 after each tween.
    /// </summary>
    private int _rotateY;
    private bool _isRotate;
    private int _characterCount;

    public Coroutine Setup()
    {
        return StartCoroutine(OpSetupCharacters());
    }

    private IEnumerator OpSetupCharacters()
    {
        ApiData.UserInfo user = UserDataManager.instance.Proxy.UserInfoData;
        ApiData.UserCharacterSet userCharacter = UserDataManager.instance.Proxy.UserPartyChara;

        // 未所持キャラ(id 0)指定は省いて、パーティーの人数を確認する
        _characterCount = userCharacter.chara_id.Count(x => x > 0);

        // 元となるプレハブは非表示に戻しておく
        if(_itemPrefab.gameObject.scene.name !=  null)
        {
            // Runs only when the template is an object in a scene: it is moved under this object
            // and hidden so it does not appear as an extra ring item.
            _itemPrefab.transform.SetParent(transform, false);
            _itemPrefab.gameObject.SetActive(false);
        }

        // 均等割りの角度
        float rad = 360.0f / _characterCount;

        for(int i = 0; i < _characterCount; ++i)
        {
            var item = GameObject.Instantiate(_itemPrefab, _transCharacters);
            item.gameObject.SetActive(true);
            // With 4 characters the step is 90, so item 0 sits at (0,0,-0.55) and item 1, rotated
            // 90 degrees, sits at (-0.55,0,0).
            item.transform.localPosition = Quaternion.Euler(0.0f, rad * i, 0.0f) * (Vector3.back * _radius);

            var renderer = item.GetComponentInChildren<Renderer>();

            // Taking the i-th non-zero id keeps items in party order, skipping empty slots.
            int charaId = userCharacter.chara_id.Where(x => x > 0).ElementAt(i);
            // The sprite may arrive later, so the closure captures this iteration's renderer and
            // item.
            ResourceManager.instance.SetupCharacterStandById(charaId, (Sprite sprite) => {

                renderer.material.SetTexture("_MainTex", sprite.texture);
                item.gameObject.SetActive(true);
            });            
        }

        // タッチ
        _swipeArea.onPointerDown = OnPointerDownCharacters;
        _swipeArea.onPointerUp = OnPointerUpCharacters;
        _swipeArea.onDrag = OnDragCharacters;

        // 回転角度初期化
        _rotateY = 0;
        _isRotate = false;
        // All work is synchronous; the IEnumerator only lets Setup return a Coroutine that callers
        // can yield on.
        yield break;
    }

    private void OnPointerDownCharacters(PointerEventData eventData)
    {
        if(_pointerEventData == null)
        {
            _pointerEventData = eventData;
        }
    }

    private void OnPointerUpCharacters(PointerEventData eventData)
    {
        if (_pointerEventData == null) return;
        if (_pointerEventData.pointerId != eventData.pointerId) return;

        _pointerEventData = null;
    }

    private void OnDragCharacters(PointerEventData eventData)
    {
        if(_pointerEventData == null) return;
        if (_pointerEventData.pointerId != eventData.pointerId) return;
        
        // キャラクターが一体なら回転させる必要なし
        if(_characterCount == 1)
        {
            return;
        }

        // 回転中は受け付けない
        if(_isRotate)
        {
            return;
        }

        var uiCam = _swipeArea.GetComponentInParent<Camera>();
        Vector2 startLocalPos;
        // pressPosition is where the pointer went down, so delta covers the whole gesture rather
        // than one frame.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_swipeArea.transform as RectTransform, eventData.pressPosition, uiCam, out startLocalPos);
        Vector2 currentLocalPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_swipeArea.transform as RectTransform, eventData.position, uiCam, out currentLocalPos);

        // プレス位置から現在の位置で回転方向を決める
        // 正面が+z 視点から正面を-zと仮定した2DのX軸(右方向)
        Vector2 delta = currentLocalPos - startLocalPos;

        // 左右方向に移動しているか-と+で回転方向決定
        // 4方向-45度をしきい値とする
        float rotSign = Vector2.Dot(delta.normalized, Vector2.left);
        // rotSign is the cosine between the swipe and left. A drag of (-40,10) gives about 0.97,
        // which passes the 0.707 limit. Swipes more than 45 degrees off horizontal are ignored.
        if(Mathf.Abs(rotSign) < Mathf.Cos((Mathf.PI * 0.25f)))
        {
            return;
        }

        // 一定以上移動していたら
        if(delta.sqrMagnitude > 30.0f * 30.0f)
        {
            // 回転開始
            _isRotate = true;

            // 人数で回転量を決定
            var rotYOf = (360 / _characterCount) * (int)Mathf.Sign(rotSign);

            Debug.Log("Rotate:" + rotYOf);

            // With 3 characters a left swipe adds 120 and a right swipe subtracts 120.
            _rotateY = (_rotateY + rotYOf);

            // The press point stays fixed, so a drag still held past the threshold starts another
            // step once this one completes.
            _transCharacters.DOLocalRotate(new Vector3(0.0f, _rotateY, 0.0f), 1.0f).OnComplete(() => {

                Debug.Log("RotateComplete");

                // 回転終了
                _isRotate = false;

                // 次の回転判定しやすくするために0-360に切り詰める
                _rotateY = (_rotateY + 360) % 360;
                // Wrapping turns, for example, -120 into 240, and the rotation is snapped to that
                // same angle.
                _transCharacters.localRotation = Quaternion.Euler(new Vector3(0.0f, _rotateY, 0.0f));
            });
        }
    }

    private void Update()
    {
        // 3 or 5体編成は想定外
        // 1体はパース
        if(_transCharacters.childCount == 2 || _transCharacters.childCount == 4)
        {
            for (int i = 0; i < _transCharacters.childCount; ++i)
            {
                var trans = _transCharacters.GetChild(i);

                var pivot = trans.GetChild(0);

                // pivot を中央から後方にずらしてカメラ方向へ回転させることで疑似的に傾かせる(ビルボードするので中央に影が寄らない)
                // 回転軸でもあるので中央の座標をpivotの座標、ズレを元に疑似的に回転させる
                var vector = trans.position - _transCharacters.position;
                // Example: with _radius 0.55 and an item 0.275 forward, this gives 0.5, so the
                // offset is 0.075 along the camera's right. Items at z of 0 or less get no shift.
                float distZeroToOne = Mathf.Clamp(vector.z, 0.0f, _radius) / _radius;
                var backOffset = _camera.transform.right * (distZeroToOne * _backOffsetPosX);
                pivot.position = trans.position + backOffset;
            }
        }
    }
}
