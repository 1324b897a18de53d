/*
 * Lays out the direct child RectTransforms each frame, in edit mode too, as rows filled left to
 * right that wrap downwards, or as columns filled top to bottom that wrap rightwards. A first pass
 * walks the children in order, computing target positions while the shared cursor, row and column
 * counters and content extents grow. Those fields are reset at the top of Update, so the position
 * methods depend on that reset and on being called in child order. A second pass centers the
 * targets across the spread axis using the final counts, then moves each child there, eased in
 * play mode. The container can then be resized to the content.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(RectTransform))]
[DisallowMultipleComponent]
[ExecuteInEditMode]
[AddComponentMenu("Layout/Simple Layout Group")]
public class SimpleLayoutGroup : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// 0 spreads in rows and 1 in columns; any other value leaves every target at (0,0).
    /// </summary>
    public int SpreadDirection;

    public bool CenterContent = true;
    
    public bool RelativeItemsDistance = true;
    
    public Vector2 ItemsDistance = Vector2.zero;

    public bool ResizeContainerToFitContent;
    
    public bool RelativePadding = true;
    
    public float Padding;
    
    public bool DontCenterIfOneRowOrColumn = true;
    
    public bool AllowOverflow;
 
    public bool LimitRows;
    
    public bool LimitColumns;
 
    public int MaxRows = 1;
    public int MaxColumns = 1;

    public float AnimationSmoothing;

    RectTransform Rtransform;
    List<RectTransform> Childs = new List<RectTransform>();
    /// <summary>
    /// Snapshot of the previous frame's children, used by GetSmoothing to let newly added children
    /// jump straight into place.
    /// </summary>
    List<RectTransform> ChildsPrevFrame;

    [HideInInspector]
    public bool CanFitToContent;

    Vector2 ContainerSize;

    float ContentWidth;
    float ContentHeight;
    int Columns;
    int Rows;

    Vector2 ItemDistance;

    /// <summary>
    /// Cursor for the next item, measured from the container's left edge and downwards from its top
    /// edge.
    /// </summary>
    float NextItemX;
    float NextItemY;

    Vector2 ItemSize;

    float PaddingAmount;
    #endregion

    #region Methods
    void Update()
    {
        if (Rtransform == null)
            Rtransform = GetComponent<RectTransform>();

        ChildsPrevFrame = new List<RectTransform>(Childs);
        // The filter keeps only direct children; GetComponentsInChildren also returns this
        // RectTransform and deeper descendants.
        Childs = Rtransform.GetComponentsInChildren<RectTransform>().Where((RectTransform tr) => { return tr.parent == Rtransform;}).ToList<RectTransform>();
        ContainerSize = Rtransform.GetSizeIgnoringAnchors();

        CanFitToContent = true;

        Columns = 0;
        Rows = 0;
        ContentWidth = 0;
        ContentHeight = 0;
        NextItemX = 0;
        NextItemY = 0;

        // With no children the content size stays 0, so a resize enabled here shrinks the
        // container to zero height or width.
        if (Childs.Count == 0)
        {
            if (ResizeContainerToFitContent)
                ResizeToContentSize();

            return;
        }
        
        List<Vector2> ItemPositions = new List<Vector2>();

        // Spacing and padding come from the first child's size and apply to every item.
        ItemDistance = GetItemsDistance(Childs[0]);
        PaddingAmount = GetPadding(Childs[0]);
        
        for (int i = 0; i < Childs.Count; i++)
        {
            RectTransform Child = Childs[i];
            Vector2 ChildPos = Vector2.zero;
            // The position methods read ItemSize from this field, so it must be set before each
            // call.
            ItemSize = Child.GetSizeIgnoringAnchors();
            
            if (SpreadDirection == 0)
            {
                ChildPos = GetChildPosDownDirection(Child);
            }

            if (SpreadDirection == 1)
            {
                ChildPos = GetChildPosRightDirection(Child);
            }

            ItemPositions.Add(ChildPos);
        }

        // Alignment runs in a separate pass because centering needs the final Rows, Columns and
        // content size.
        for (int i = 0; i < Childs.Count; i++)
        {
            RectTransform Child = Childs[i];
            Vector2 currentPos = Childs[i].GetPositionIgnoringAnchorsAndPivot();
            ItemSize = Childs[i].GetSizeIgnoringAnchors();

            Vector2 targetPos = ItemPositions[i];
            if (SpreadDirection == 0)
            {
                targetPos.x = AlignChildPosXDownDirection(Child, targetPos);
            }

            if (SpreadDirection == 1)
            {
                targetPos.y = AlignChildPosYRightDirection(Child,targetPos);
            }

            if (!VectorTools.IsAproximately(targetPos, currentPos))
                Child.SetPositionIgnoringAnchorsAndPivot(SmoothVec2(currentPos, targetPos, GetSmoothing(Child)));
        }

        if (ResizeContainerToFitContent)
            ResizeToContentSize();
    }

    /// <summary>
    /// Positions are bottom-left corners measured from the container's bottom. Tracing a 350 by 200
    /// container with 100 by 50 items and no spacing or padding: the first three items go to
    /// (0,150), (100,150) and (200,150). For the fourth, 300 + 100 &gt;= 350, so it wraps to
    /// NextItemY 50 and lands at (0,100), with ContentHeight 100.
    /// </summary>
    Vector2 GetChildPosDownDirection(RectTransform child)
    {
        Vector2 ChildPos = Vector2.zero;

        float paddingToAdd = 0;
        
        // Padding pushes only the first row down, because NextItemY is 0 until the first wrap.
        if (FloatTools.IsApproximately(NextItemY, 0))
            paddingToAdd = PaddingAmount;

        // With overflow, the item is placed before the wrap test, so it may extend past the right
        // edge and the following item starts the new row.
        if (AllowOverflow)
        {
            ChildPos = new Vector2(NextItemX, -NextItemY + ContainerSize.y - ItemSize.y- paddingToAdd);
            NextItemX += ItemSize.x + ItemDistance.x;
        }

        
        if ((!AllowOverflow && NextItemX + ItemSize.x >= ContainerSize.x) || (AllowOverflow && NextItemX >= ContainerSize.x) || (LimitColumns && Columns + 1 > MaxColumns))
        {
            NextItemY = ContentHeight;
            NextItemX = 0;
            Rows++;
            Columns = 0;
        }

        paddingToAdd = 0;

        if (FloatTools.IsApproximately(NextItemY, 0))
            paddingToAdd = PaddingAmount;


        if (!AllowOverflow)
        {
            ChildPos = new Vector2(NextItemX, -NextItemY + ContainerSize.y - ItemSize.y- paddingToAdd);
            NextItemX += ItemSize.x + ItemDistance.x;
        }
        Columns++;

        // ContentHeight is this item's bottom measured from the top plus one ItemDistance.y, so a
        // wrap leaves a vertical gap and the total includes a trailing gap.
        if (ContentHeight < (-ChildPos.y + ContainerSize.y) + ItemDistance.y)
            ContentHeight = (-ChildPos.y + ContainerSize.y)+ ItemDistance.y;

        if (ContentWidth < ItemSize.x + ChildPos.x)
            ContentWidth = ItemSize.x + ChildPos.x;

        //Check for allowed anchors
        if(!FloatTools.IsApproximately(child.anchorMin.y, child.anchorMax.y))
            CanFitToContent = false;
        
        return ChildPos;
    }

    /// <summary>
    /// Mirrors the down direction with the axes swapped. Here ContentWidth includes one trailing
    /// ItemDistance.x, which is the horizontal gap before the next column once NextItemX is set
    /// from it.
    /// </summary>
    Vector2 GetChildPosRightDirection(RectTransform child)
    {
        float paddingToAdd = 0;

        if (FloatTools.IsApproximately(NextItemX, 0))
            paddingToAdd = PaddingAmount;

        Vector2 ChildPos = Vector2.zero;

        if (AllowOverflow)
        {
            ChildPos = new Vector2(NextItemX + paddingToAdd, -NextItemY + ContainerSize.y - ItemSize.y);
            NextItemY += ItemSize.y + ItemDistance.y;
        }


        if ((!AllowOverflow && NextItemY + ItemSize.y >= ContainerSize.y) || (AllowOverflow && NextItemY >= ContainerSize.y) || (LimitRows && Rows + 1 > MaxRows))
        {
            NextItemX = ContentWidth;
            NextItemY = 0;
            Columns++;
            Rows = 0;
        }

        paddingToAdd = 0;

        if (FloatTools.IsApproximately(NextItemX, 0))
            paddingToAdd = PaddingAmount;

        if (!AllowOverflow)
        {
            ChildPos = new Vector2(NextItemX + paddingToAdd, -NextItemY + ContainerSize.y - ItemSize.y);
            NextItemY += ItemSize.y + ItemDistance.y;
        }
        Rows++;

        if (ContentWidth < (ChildPos.x + ItemSize.x)+ItemDistance.x)
            ContentWidth = (ChildPos.x + ItemSize.x)+ItemDistance.x;

        if (ContentHeight < ContainerSize.y- ChildPos.y)
            ContentHeight = ContainerSize.y- ChildPos.y;
        
        if(!Mathf.Approximately(child.anchorMin.x, child.anchorMax.x))
            CanFitToContent = false;

        return ChildPos;
    }

    float AlignChildPosXDownDirection(RectTransform child, Vector2 currentTargetPos)
    {
        if (!CenterContent)
            return currentTargetPos.x;

        // A layout that never wrapped keeps its left-aligned positions.
        if (DontCenterIfOneRowOrColumn && Rows == 0 && IsGrid())
            return currentTargetPos.x;

        float finalXPos = 0;
        
        // In a grid the block moves as a whole; with ContentWidth 300 in a 350 container every
        // item shifts right by 25. With a single forced column, each item is centered on its own,
        // e.g. (350 - 100) / 2 = 125.
        if (IsGrid())
            finalXPos = currentTargetPos.x - (ContentWidth - ContainerSize.x) * 0.5f;
        else
            finalXPos = (ContainerSize.x * 0.5f - ItemSize.x * 0.5f);

        return finalXPos;
    }

    float AlignChildPosYRightDirection(RectTransform child, Vector2 currentTargetPos)
    {
        if (!CenterContent)
            return currentTargetPos.y;

        if (DontCenterIfOneRowOrColumn && Columns == 0 && IsGrid())
            return currentTargetPos.y;

        float finalYPos = 0;
        // ContentHeight is measured from the top, so a shorter content block moves down; content
        // 150 high in a 200 container shifts every item by -25.
        if (IsGrid())
            finalYPos = currentTargetPos.y + (ContentHeight - ContainerSize.y) * 0.5f;
        else
            finalYPos = (ContainerSize.y * 0.5f - ItemSize.y * 0.5f);
        return finalYPos;
    }
    
    /// <summary>
    /// Resizes the container to make it the same size as the content of it.
    /// </summary>
    void ResizeToContentSize()
    {
        if (!CanFitToContent)
            return;

        if (SpreadDirection == 0)
        {
            // Lowering the position by the height gained keeps the top edge in place; growing from
            // 200 to 300 moves y down by 100. The trailing spacing in ContentHeight remains as a
            // gap below the last row.
            float height = ContentHeight - Rtransform.GetSizeIgnoringAnchors().y;
            Rtransform.SetHeightIgnoringAnchors(ContentHeight);
            Rtransform.SetPositionYIgnoringAnchorsAndPivot(Rtransform.GetPositionIgnoringAnchorsAndPivot().y-height);
        }
        
        if (SpreadDirection == 1)
        {
            Rtransform.SetWidthIgnoringAnchors(ContentWidth);
        }
    }

    /// <summary>
    /// Gets the distance between items relative to item size and *itemDistances* or absoulte distance itself.
    /// </summary>
    /// <returns>The item distance.</returns>
    /// <param name="sampleItem">Sample item.</param>
    Vector2 GetItemsDistance(RectTransform sampleItem = null)
    {
        if (sampleItem == null)
        {
            return Vector2.zero;
        }

        if (RelativeItemsDistance)
        {
            Vector2 Size = sampleItem.GetSizeIgnoringAnchors();
            // For example, a 100 by 50 item with ItemsDistance (0.1, 0.2) gives a spacing of (10,
            // 10).
            return new Vector2(Size.x * ItemsDistance.x, Size.y * ItemsDistance.y);
        }

        return ItemsDistance;
    }
    
    /// <summary>
    /// Gets the padding relative or absolute for the first items in the container.
    /// </summary>
    /// <returns>The padding.</returns>
    /// <param name="sampleItem">Sample item.</param>
    float GetPadding(RectTransform sampleItem)
    {
        if (sampleItem == null)
        {
            return 0;
        }

        if(RelativePadding)
        {
            // Relative padding scales with the item's height in both spread directions, so a
            // 50-high item with Padding 0.5 gives 25.
            return sampleItem.GetSizeIgnoringAnchors().y * Padding;
        }

        return Padding;
    }

    /// <summary>
    /// Gets the smoothing multiplier of an element, it returns 1 if the element is new or the animation smoothing is 0.
    /// </summary>
    /// <returns>The smoothing.</returns>
    /// <param name="child">Child.</param>
    float GetSmoothing(RectTransform child)
    {
        if (!Application.isPlaying)
            return 1;

        if (!ChildsPrevFrame.Contains(child)) // If the element its new then dont apply smoothing
            return 1;

        // Used as the fraction of the remaining distance covered per frame; an AnimationSmoothing
        // of 0.75 moves a child a quarter of the way each frame.
        return (1 - AnimationSmoothing);
    }

    /// <summary>
    /// Checks if the container current limitations analyzed with the one of the direction result in having the elements displayed in grid.
    /// </summary>
    /// <returns><c>true</c> if is grid; otherwise, <c>false</c>.</returns>
    bool IsGrid()
    {
        // Only a forced single column in row mode, or a forced single row in column mode, counts
        // as a non-grid.
        if ((SpreadDirection == 0 && (LimitColumns && MaxColumns == 1)))
            return false;

        if ((SpreadDirection == 1 && (LimitRows && MaxRows == 1)))
            return false;

        return true;
    }

    Vector2 SmoothVec2(Vector2 currentPos, Vector2 targetPos, float smoothingAmount = 0.25f)
    {
        // Linear step toward the target; a factor of 1 lands exactly on it.
        return new Vector2(currentPos.x + (targetPos.x - currentPos.x) * smoothingAmount,
                           currentPos.y + (targetPos.y - currentPos.y) * smoothingAmount);
    }
    #endregion
}
