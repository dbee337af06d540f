/*
 * Forwards pointer down, up, click and drag events to public delegates, so other code can react
 * without writing its own handler component. A delegate left null means that event is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// ポインタイベントをデリゲートに渡す
/// </summary>
public class PointerEventBridge : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IDragHandler
{
	public delegate void OnPointerEvent(PointerEventData eventData);

	public OnPointerEvent onPointerDown;
	public OnPointerEvent onPointerUp;
	public OnPointerEvent onPointerClick;
	public OnPointerEvent onDrag;

	public void OnPointerDown(PointerEventData eventData) { if (onPointerDown != null) onPointerDown(eventData); }
	public void OnPointerUp(PointerEventData eventData) { if (onPointerUp != null) onPointerUp(eventData); }
	public void OnPointerClick(PointerEventData eventData) { if (onPointerClick != null) onPointerClick(eventData); }
	public void OnDrag(PointerEventData eventData) { if (onDrag != null) onDrag(eventData); }
}
