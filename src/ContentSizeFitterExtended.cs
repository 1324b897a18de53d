using UnityEngine;
using System.Collections.Generic;

[DisallowMultipleComponent]
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class ContentSizeFitterExtended : MonoBehaviour 
{
	#region Properties
	public RectTransform Rt;
	List<RectTransform> Childs;

	public bool AdjustHeight = true;
	public bool AdjustWidth = false;
	
	[HideInInspector]
	public bool CanAdjustWidth = true;
	[HideInInspector]
	public bool CanAdjustHeight = true;

    Vector2 ContentSize;
    Vector2 ContentLeftDown;
    Vector2 ContentTopRight;
    Vector2 ParentSize;
    #endregion
    
    #region Methods
    void Start()
    {
    	Rt = GetComponent<RectTransform>();
    }

    void Update()
    {
    	CanAdjustWidth = true;
    	CanAdjustHeight = true;
    	// ContentLeftDown starts at the parent size and ContentTopRight at zero, so the first
    	// child sets both bounds through the min/max checks below.
    	ParentSize = Rt.GetSizeIgnoringAnchors();
        ContentSize = Vector2.zero;
        ContentLeftDown = ParentSize;
        ContentTopRight = Vector2.zero;

        GetChilds();

		// With no direct children the size is left unchanged.
		if (Childs.Count == 0)
			return;

		foreach(RectTransform child in Childs)
		{
            Vector2 childAnchorsPos = child.GetAnchorsPosition();
            Vector2 childAnchorsSize = child.GetAnchorsSize();

            // A child whose anchors are apart on an adjusted axis stretches with the parent, so
            // that axis is not resized this frame.
            if(!AnchorsAreCompatibleWithFitterWidth(childAnchorsPos, childAnchorsSize))
                CanAdjustWidth = false;

            if(!AnchorsAreCompatibleWithFitterHeight(childAnchorsPos, childAnchorsSize))
                CanAdjustHeight = false;

            AddChildSizeToContentSizeValue(child);
		}

        ApplySize();
    }

    /// <summary>
    /// Gets the childs of the parent.
    /// </summary>
    void GetChilds()
    {
    	Childs = new List<RectTransform>();
        RectTransform[] children = GetComponentsInChildren<RectTransform>();

        foreach(RectTransform childTransform in children)
        {
        	if(childTransform.parent == Rt)
				Childs.Add(childTransform);
		}
    }

    bool AnchorsAreCompatibleWithFitterWidth(Vector2 childAnchorsPos, Vector2 childAnchorsSize)
    {
        //If the content size fitter is supposed to be adjusting width and the anchors diff on the axis is bigger than 0 it cant.
        if( AdjustWidth && !(FloatTools.IsApproximately(childAnchorsSize.x,0)) )
            return false;

        return true;
    }

    bool AnchorsAreCompatibleWithFitterHeight(Vector2 childAnchorsPos, Vector2 childAnchorsSize)
    {
        //If the content size fitter is supposed to be adjusting height and the anchors diff on the axis is bigger than 0 it cant.
        if( AdjustHeight && !(FloatTools.IsApproximately(childAnchorsSize.y,0)) )
            return false;

        return true;
    }

    
	/// <summary>
	/// Check the rect transform and add to the value representing the total size of the container proportional to it.
	/// </summary>
	/// <param name="child">Child to check.</param>
    void AddChildSizeToContentSizeValue(RectTransform child)
    {
		Vector2 pos = child.GetPositionIgnoringAnchorsAndPivot();
		Vector2 size = child.GetSizeIgnoringAnchors();

        Vector2 rightUp = pos + size;
		
		if(pos.x < ContentLeftDown.x)
			ContentLeftDown.x = pos.x;

		if(pos.y < ContentLeftDown.y)
			ContentLeftDown.y = pos.y;

		if(rightUp.x > ContentTopRight.x)
			ContentTopRight.x = rightUp.x;

		if(rightUp.y > ContentTopRight.y)
			ContentTopRight.y = rightUp.y;	

        // Width runs from the parent's left edge to the rightmost child edge; height runs from the
        // parent's top down to the lowest child bottom, e.g. parent height 100 with the lowest
        // child at y -20 gives 120.
        ContentSize = new Vector2(ContentTopRight.x,ParentSize.y- ContentLeftDown.y);
    }

    void ApplySize()
    {
        Vector2 parentSize = ParentSize;

		if(AdjustWidth && CanAdjustWidth)
            Rt.SetWidthIgnoringAnchors(ContentSize.x);

		if(AdjustHeight && CanAdjustHeight)
        {
            float yDiff = ContentSize.y - parentSize.y;
			Rt.SetHeightIgnoringAnchors(ContentSize.y);
            // Moving Y down by the growth keeps the top edge in place, so the container grows
            // downward.
            Rt.SetPositionYIgnoringAnchorsAndPivot(Rt.GetPositionIgnoringAnchorsAndPivot().y - yDiff);
        }

        Vector2 newParentSize = Rt.GetSizeIgnoringAnchors();

        Vector2 diff = newParentSize - parentSize;
        if (VectorTools.IsAproximately(diff, Vector2.zero))
            return;

        // The change becomes a fraction of the new size, e.g. a height going from 100 to 125 gives
        // 0.2.
        diff = new Vector2(diff.x / newParentSize.x, diff.y / newParentSize.y);

        foreach (RectTransform child in Childs)
        {
            Vector2 currentAnchorPos = child.GetAnchorsPosition();

            // X anchors scale from the left edge and Y anchors from the top, so each child keeps
            // its pixel place, e.g. anchor x 0.5 with a diff of 0.2 moves to 0.4, and anchor y 0.5
            // with a diff of 0.2 moves to 0.6.
            child.SetAnchorsPosition(currentAnchorPos + new Vector2(-diff.x * currentAnchorPos.x, diff.y * (1 - currentAnchorPos.y)));
        }
    }
    #endregion
} 
