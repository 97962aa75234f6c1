/*
 * Forwards seven EventSystem pointer and drag callbacks to public UnityEvent fields, which are set
 * up in the Inspector. This lets other objects react to these events without their own handler
 * scripts.
 */
using UnityEngine;
using UnityEngine.Events;


public class GUIEvent : UnityEngine.MonoBehaviour,
	UnityEngine.EventSystems.IBeginDragHandler,
	UnityEngine.EventSystems.IDragHandler,
	UnityEngine.EventSystems.IEndDragHandler,
	UnityEngine.EventSystems.IPointerEnterHandler,
	UnityEngine.EventSystems.IPointerExitHandler,
	UnityEngine.EventSystems.IPointerDownHandler,
	UnityEngine.EventSystems.IPointerUpHandler {

	/// <summary>
	/// Each field is invoked by exactly one handler below, matched by name.
	/// </summary>
	public UnityEvent eventBeginDrag;
	public UnityEvent eventDrag;
	public UnityEvent eventEndDrag;
	public UnityEvent eventPointerEnter;
	public UnityEvent eventPointerExit;
	public UnityEvent eventPointerDown;
	public UnityEvent eventPointerUp;

	/// <summary>
	/// The PointerEventData is dropped, so listeners get no position or button details, only the
	/// fact that the event happened.
	/// </summary>
	public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData ped) {
		this.eventBeginDrag.Invoke();
	}
	public void OnDrag(UnityEngine.EventSystems.PointerEventData ped) {
		this.eventDrag.Invoke();
	}
	public void OnEndDrag(UnityEngine.EventSystems.PointerEventData ped) {
		this.eventEndDrag.Invoke();
	}
	public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData ped) {
		this.eventPointerEnter.Invoke();
	}
	public void OnPointerExit(UnityEngine.EventSystems.PointerEventData ped) {
		this.eventPointerExit.Invoke();
	}
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData ped) {
		this.eventPointerDown.Invoke();
	}
	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData ped) {
		this.eventPointerUp.Invoke();
	}
}
