/*
 * Turns pointer events on the scrub area into UnityEvents. Hover enter and exit raise plain
 * events, and pointer down, drag and up report the slider's normalizedValue from 0 to 1.
 * FloatEvent is a concrete subclass so that the float events serialize and can be wired in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VideoPlayerControls
{
	[System.Serializable]
	public class FloatEvent : UnityEvent<float>
	{
	}

	public class VideoScrubController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		[SerializeField]
		private Slider _slider;

		public UnityEvent OnHighlightEnter;

		public UnityEvent OnHighlightExit;

		public FloatEvent OnStartSeek;

		public FloatEvent OnEndSeek;

		public FloatEvent OnSeek;

		private void OnDestroy()
		{
			// Each event's listeners are cleared and its field is nulled; the null checks in the
			// handlers then skip invocation.
			OnHighlightEnter.RemoveAllListeners();
			OnHighlightEnter = null;

			OnHighlightExit.RemoveAllListeners();
			OnHighlightExit = null;

			OnStartSeek.RemoveAllListeners();
			OnStartSeek = null;

			OnEndSeek.RemoveAllListeners();
			OnEndSeek = null;

			OnSeek.RemoveAllListeners();
			OnSeek = null;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (this.OnHighlightEnter != null)
			{
				this.OnHighlightEnter.Invoke();
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (this.OnHighlightExit != null)
			{
				this.OnHighlightExit.Invoke();
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (this.OnStartSeek != null)
			{
				this.OnStartSeek.Invoke(this._slider.normalizedValue);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (this.OnEndSeek != null)
			{
				this.OnEndSeek.Invoke(this._slider.normalizedValue);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (this.OnSeek != null)
			{
				this.OnSeek.Invoke(this._slider.normalizedValue);
			}
		}
	}
}
