/*
 * Moves and pinch-scales a UI rect in anchor coordinates by listening to events on
 * TouchAndClick.Instance. Start caches the RectTransform, records the starting anchor size and
 * subscribes the handlers. A drag start stores the offset between the rect and the pointer, and
 * each drag reapplies that offset, limited to the movement bounds. A pinch scales the anchors but
 * undoes any step that leaves the MinScale to MaxScale range. Update separately turns press and
 * release edges into OnInteractionStart and OnInteractionEnd, and Dispose unsubscribes on destroy
 * or OnSceneEnd.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(RectTransform))]
[DisallowMultipleComponent]
public class DragableUI : MonoBehaviour 
{
    #region Properties
    Vector2 DragStartingPos;
    Vector2 StartingSize;
    bool TouchingInLastFrame;
    RectTransform Tr;
    bool Interacting;
    
    [Header("Scale limits")]
    public float MinScale = 0.5f;
    public float MaxScale = 2;

    [Header("Movement limits")]
    public Vector2 TopRightLimit = new Vector2(1,1);
    public Vector2 DownLeftLimit = new Vector2(0,0);

    public float ClickRadious = 1f;

    public Action OnInteractionStart;
    public Action OnInteractionEnd;
    #endregion
    
    #region Methods
    void Start()
    {
    	Tr = GetComponent<RectTransform>();

        SaveStartingValues();

        // Removing before adding leaves exactly one subscription per handler if this code runs
        // again.
        TouchAndClick.Instance.OnPinchMoves -= OnPinch;
        TouchAndClick.Instance.OnPinchMoves += OnPinch;

        TouchAndClick.Instance.OnDragStart -= OnDragStart;
        TouchAndClick.Instance.OnDragStart += OnDragStart;

        TouchAndClick.Instance.OnDrag -= OnDrag;
        TouchAndClick.Instance.OnDrag += OnDrag;
    }

    void SaveStartingValues()
    {
    	// The MinScale and MaxScale checks in OnPinch are measured against this size.
    	StartingSize = Tr.GetAnchorsSize();
    }

    void OnDragStart(Vector2 pos)
    {
        if(!enabled)
            return;

        if(!ClickIsInsideRadius(pos))
            return;

    	// Stores the rect position minus the pointer position, so OnDrag can add it back and keep
    	// the grab point under the finger instead of snapping the rect to it.
    	DragStartingPos = Tr.GetAnchorsPosition() - AnchorExtensions.ScreenSpaceToAnchorCoordinates(Tr,pos);
    }

    void OnDrag(Vector2 pos)
    {
        if(!enabled)
            return;

        if(!ClickIsInsideRadius(pos))
            return;

        // Movement with more than one touch is left to the pinch handler.
        if(Input.touches.Length > 1)
            return;

        Vector2 calculatedPos = DragStartingPos + AnchorExtensions.ScreenSpaceToAnchorCoordinates(Tr, pos);

        Vector2 targetClampedPosInsideOfTheContainer = AnchorExtensions.GetInsideOfCanvasCoordinateFromAnchorCoordinate(Tr, calculatedPos);
        // Each axis goes through FloatTools.Normalize with the matching DownLeftLimit and
        // TopRightLimit values, in container coordinates, and is then converted back to anchor
        // coordinates.
        targetClampedPosInsideOfTheContainer = new Vector2(FloatTools.Normalize(targetClampedPosInsideOfTheContainer.x, DownLeftLimit.x, TopRightLimit.x),
                                                           FloatTools.Normalize(targetClampedPosInsideOfTheContainer.y, DownLeftLimit.y, TopRightLimit.y));
        calculatedPos = AnchorExtensions.GetAnchorCoordinateFromInsideOfCanvasCoordinate(Tr, targetClampedPosInsideOfTheContainer);
        
        Tr.SetAnchorsPosition(calculatedPos);
    }

    void OnPinch(float resizedMultiplier, float degreesRotated, Vector2 centerPoint)
    {
        if(!enabled)
            return;

    	Vector2 originalAnchorSize = Tr.GetAnchorsSize();
        Vector2 targetAnchorSize = new Vector2(originalAnchorSize.x * resizedMultiplier, originalAnchorSize.y * resizedMultiplier);
		
		Tr.SetAnchorsSize(targetAnchorSize, true);

        // Scale is judged on width alone against the size saved at Start. For example, a start
        // width of 0.2, a current width of 0.3 and a multiplier of 1.5 give 0.45, a ratio of 2.25;
        // that is above a MaxScale of 2, so the 0.3 size is restored.
        float finalMultiplier = Tr.GetAnchorsSize().x / StartingSize.x;
        if(finalMultiplier < MinScale || finalMultiplier > MaxScale)
            Tr.SetAnchorsSize(originalAnchorSize,true);
    }

    /// <summary>
    /// Checks if the click (or touch) position is inside the radious for this component.
    /// </summary>
    /// <returns><c>true</c> if click is inside radious; otherwise, <c>false</c>.</returns>
    /// <param name="clickPixel">Click pixel.</param>
    bool ClickIsInsideRadius(Vector2 clickPixel)
    {
        return (Vector2.Distance(Tr.GetAnchorsPosition(true), AnchorExtensions.ScreenSpaceToAnchorCoordinates(Tr, clickPixel)) <= ClickRadious);
    }

    void Update()
    {
        // Two or more touches count as not touching unless the left mouse button is held.
        bool touchinNow = Input.GetMouseButton(0) || Input.touches.Length == 1;

        // Acts only on frames where the state flips, and a release ends the interaction only if
        // the press began inside the radius.
        if(TouchingInLastFrame != touchinNow)
        {
            if (touchinNow && ClickIsInsideRadius(GetTouchOrClickPosition()))
            {
                Interacting = true;
                if (OnInteractionStart != null)
                    OnInteractionStart();
            }

            if (!touchinNow && Interacting)
            {
                Interacting = false;
                if (OnInteractionEnd != null)
                    OnInteractionEnd();
            }
        }

        TouchingInLastFrame = touchinNow;
    }

    Vector2 GetTouchOrClickPosition()
    {
        Vector2 calculatedPos = new Vector2();

        // The first touch takes precedence over the mouse position.
        if (Input.touches.Length > 0)
        {
            calculatedPos.x = Input.touches[0].position.x;
            calculatedPos.y = Input.touches[0].position.y;
        }
        else
        {
            calculatedPos.x = Input.mousePosition.x;
            calculatedPos.y = Input.mousePosition.y;
        }

        return calculatedPos;
    }

    public void OnSceneEnd()
    {
        Dispose();
    }

    /// <summary>
    /// Dispose may run twice, once here and once from OnSceneEnd; removing a handler that is
    /// already gone from a C# delegate does nothing.
    /// </summary>
    public void OnDestroy()
    {
        Dispose();
    }

    private void Dispose()
    {
        // Only this component's handlers leave the shared events; other panels keep theirs.
        TouchAndClick.Instance.OnPinchMoves -= OnPinch;
        TouchAndClick.Instance.OnDragStart -= OnDragStart;
        TouchAndClick.Instance.OnDrag -= OnDrag;
    }
    #endregion
} 
