/*
 * Logs on each left-click whether the mouse lies inside _rectTransform. The transform's world
 * position is treated as the rectangle's centre and its rect size as the extent. The result
 * matches screen pixels only with a centred pivot and world units equal to pixels.
 */
using UnityEngine;

public class TestPanelHit : MonoBehaviour
{
    public RectTransform _rectTransform;

    void Start()
    {

    }

    public bool CheckMouseHitRectTransform(RectTransform _rect)
    {
        // For example, position (500, 300) with a width of 200 and a height of 100 gives x
        // 400..600 and y 250..350. Points on the edges count as hits.
        float minX = _rect.position.x - Mathf.Abs(_rect.rect.width) / 2;
        float maxX = _rect.position.x + Mathf.Abs(_rect.rect.width) / 2;
        float minY = _rect.position.y - Mathf.Abs(_rect.rect.height) / 2;
        float maxY = _rect.position.y + Mathf.Abs(_rect.rect.height) / 2;

        if (Input.mousePosition.x >= minX && Input.mousePosition.x <= maxX && Input.mousePosition.y >= minY && Input.mousePosition.y <= maxY)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (CheckMouseHitRectTransform(_rectTransform))
            {
                Debug.Log("HIT!!");
            }
            else
            {
                Debug.Log("NOT HIT!!");
            }
        }
    }
}
