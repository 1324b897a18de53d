/*
 * Highlights the current page of a HorizontalScrollSnap by making the matching CanvasGroup fully
 * opaque and dimming every other one to 0.3 alpha.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class Paginator : MonoBehaviour
{
    [SerializeField] HorizontalScrollSnap _scrollSnap;
    public List<CanvasGroup> imageList = new List<CanvasGroup>();

    void Start()
    {
        SetPage(0);
    }

    public void OnPageChange()
    {
        SetPage(_scrollSnap._currentPage);
    }

    public void SetPage(int _page)
    {
        int page = _page;
        // A page index outside the list leaves every entry dimmed.
        for (int i = 0; i < imageList.Count; i++)
        {
            if (page == i)
            {
                imageList[i].alpha = 1f;
            }
            else imageList[i].alpha = 0.3f;
        }
    }
}
