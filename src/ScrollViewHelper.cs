/*
 * Steps a horizontal scroll view by a fixed number of items and fades top and bottom border images
 * as the content scrolls vertically. Start caches the item count and registers UpdateBorders for
 * the ScrollRect's value changes. ScrollLeft and ScrollRight move a shared scrollTarget by
 * itemsPerScroll/totalItems, and MoveScroll restarts a coroutine that eases the position toward
 * that target. The coroutine clears its handle when done, so the next step reads the live position
 * again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Скрывает элементы при скролинге в сторону, чтобы было красивее
/// </summary>
public class ScrollViewHelper : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Image topBorder;
    public Image bottomBorder;

    public Vector2 scrollViewStartPos = new Vector2(0, 1);
    public int totalItems;
    public int itemsPerScroll = 3;

    public bool contentIsChild = true;

    private float scrollTarget;
    private Coroutine moveScrollCoroutine;
    private Color transparentColor;

    // Use this for initialization
    void Start()
    {
        transparentColor = Color.white;
        transparentColor.a = 0f;

        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        scrollRect.normalizedPosition = scrollViewStartPos;

        scrollRect.onValueChanged.AddListener(UpdateBorders);

        if (contentIsChild)
        {
            // When content wraps a single child, the items are counted one level down, under
            // content's first child.
            totalItems = scrollRect.content.GetChild(0).childCount;
        }
        else
        {
            totalItems = scrollRect.content.childCount;
        }

        scrollTarget = scrollRect.horizontalNormalizedPosition;
    }

    void UpdateBorders(Vector2 position)
    {
        Vector2 pos = Vector2.Scale(scrollRect.content.sizeDelta, position);
        Vector2 cellSize = scrollRect.content.GetComponentInChildren<GridLayoutGroup>().cellSize;

        if (topBorder)
        {
            // fadeVal is 0 one cell below the full height and 1 at the very top; with height 600
            // and cell 100, pos.y 500 gives 0 and 600 gives 1, so the top border turns from white
            // to transparent over the last cell.
            float fadeVal = (pos.y - scrollRect.content.sizeDelta.y + cellSize.y)/cellSize.y;
            topBorder.color = Color.Lerp(Color.white, transparentColor, fadeVal);
        }

        if (bottomBorder)
        {
            // The bottom border is transparent at position 0 and fully white once scrolled one
            // cell height up, since Lerp clamps the fraction.
            bottomBorder.color = Color.Lerp(transparentColor, Color.white, pos.y/cellSize.y);
        }
    }

    public void ScrollRight()
    {
        // Out of a step the view may have been dragged, so the step starts where it is now.
        if (moveScrollCoroutine == null) scrollTarget = scrollRect.horizontalNormalizedPosition;
        // Each step is a fraction of the normalized range: 12 items at 3 per scroll move the
        // target by 0.25. With totalItems 0 the float division gives infinity, which the clamp
        // turns into 1.
        scrollTarget += (float)itemsPerScroll/totalItems;
        if (scrollTarget > 1) scrollTarget = 1;

        MoveScroll();
    }

    public void ScrollLeft()
    {
        if (moveScrollCoroutine == null) scrollTarget = scrollRect.horizontalNormalizedPosition;
        scrollTarget -= (float)itemsPerScroll/totalItems;
        if (scrollTarget < 0) scrollTarget = 0;

        MoveScroll();
    }

    void MoveScroll()
    {
        if (moveScrollCoroutine != null)
        {
            StopCoroutine(moveScrollCoroutine);
        }
        moveScrollCoroutine = StartCoroutine(MoveScrollCoroutine());
    }

    IEnumerator MoveScrollCoroutine()
    {
        float distance = Mathf.Infinity;
        // Each frame halves the remaining gap, so a 0.25 gap drops below 0.01 after five frames;
        // the loop then stops just short of the target instead of snapping onto it.
        while (scrollRect.horizontalNormalizedPosition != scrollTarget
            && distance > 0.01f)
        {
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, scrollTarget, 0.5f);
            distance = Mathf.Abs(scrollTarget - scrollRect.horizontalNormalizedPosition);

            yield return 0;
        }
        moveScrollCoroutine = null;
    }
}
