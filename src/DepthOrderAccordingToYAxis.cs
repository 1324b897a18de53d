using UnityEngine;
using System.Collections.Generic; 

/// <summary>
/// This is for implementing the concept of "Things behind in Y axis, are behind in sortingOrder and vice versa"
/// You should move this component wherever its needed, if you want to separate things inside an scroll, you need to create a new game object inside the scroll
/// and move this into it (dont forget to move childs also).
/// </summary>
[ExecuteInEditMode]
public class DepthOrderAccordingToYAxis : MonoBehaviour 
{
    #region Properties
    public bool ApplyInEditorMode = true;
    public bool ApplyInPlayMode = true;
    
    [Tooltip("With this Depth Units gets Reserved between objects to implement a layering system elsewhere. For example if you set here 5 and you have 2 items, one will have depth 0 and the other depth 5 and nothing will have a depth between 1 and 4 because is reserved.")]
    public int ReservedDepthUnitsBetweenObjects;
    
    public delegate void DepthDelegate();
    public DepthDelegate OnDepthChanged;
    #endregion
    
    #region Methods
    void OnRenderObject()
    {
		    #if UNITY_EDITOR
		    if(!Application.isPlaying)
		    {
		    	if(ApplyInEditorMode)
		    		ApplyDepthToItems();
		    }
		    else
		    #endif
		    if(ApplyInPlayMode)
		    	ApplyDepthToItems();
    }

    /// <summary>
    /// Sets the depth according to the Y axis, apply it to the childs.
    /// </summary>
    public void ApplyDepthToItems()
    {
    	SpriteRenderer[] childRects = gameObject.GetComponentsInChildren<SpriteRenderer>();
    	List<SpriteRenderer> childrs = new List<SpriteRenderer>(childRects);
    	
    	childrs.Sort (delegate(SpriteRenderer x, SpriteRenderer y) {
    		// This is done because in this way the element with biggest value y will have a lower depth
    		// with this the item more down in the screen its over the items up in the screen
    		if(x.transform.position.y > y.transform.position.y)
    			return -1;
    		else if(x.transform.position.y < y.transform.position.y)
    			return 1;
    		else
    			return 0;
    	});
    	
    	int currentSortingOrder = 0;
    	
    	for(int i = 0; i < childrs.Count; i++)
    	{
    		if(i>0)
    		{
    			if(!FloatTools.IsApproximately(childrs[i].transform.position.y,childrs[i-1].transform.position.y))
    				currentSortingOrder += 1;
    		}
    		
    		childrs[i].sortingOrder = currentSortingOrder * (ReservedDepthUnitsBetweenObjects+1);
    	}
    	
    	if(OnDepthChanged != null)
    		OnDepthChanged();
    }
    #endregion
}
