/*
 * Extension methods that place a RectTransform by a SpriteAlignment, setting anchorMin, anchorMax
 * and pivot to one normalized point; the second overload then applies an anchored offset.
 */
using UnityEngine;

public static class RectTransformExt {

	public static void SetFromAlignment(this RectTransform rectTransform, SpriteAlignment alignment) {
		// Top-left (0,1) is kept for TopLeft and for any alignment without a case, such as Center
		// or TopCenter; BottomCenter, for example, gives (0.5,0).
		var anchorPoint = new Vector2(0, 1);
		switch(alignment) {
			case SpriteAlignment.TopRight:      anchorPoint.x = 1;                          break;
			case SpriteAlignment.BottomCenter:  anchorPoint.x = 0.5f;   anchorPoint.y = 0;  break;
			case SpriteAlignment.MiddleRight:   anchorPoint.x = 1;      anchorPoint.y = 0.5f;
			break;
			case SpriteAlignment.MiddleLeft:    anchorPoint.x = 0;      anchorPoint.y = 0.5f;
			break;
		}
		rectTransform.anchorMin = anchorPoint;
		rectTransform.anchorMax = anchorPoint;
		rectTransform.pivot = anchorPoint;
	}
 
	public static void SetFromAlignment(this RectTransform rectTransform, SpriteAlignment alignment, Vector2 position) {
		// Alignment comes first because changing anchors and pivot changes what anchoredPosition
		// is measured from.
		rectTransform.SetFromAlignment(alignment);
		rectTransform.anchoredPosition = position;
	}

}
