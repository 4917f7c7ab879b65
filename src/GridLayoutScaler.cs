/*
 * Shrinks a grid layout's cells so a single row of the shop's visible tabs fits inside this
 * RectTransform's width. Awake finds the RectTransform and, if none is assigned, the
 * GridLayoutGroup, then scales once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class GridLayoutScaler : MonoBehaviour
{
    private RectTransform rectTransform;
    public UnityEngine.UI.GridLayoutGroup layoutGroup;
    public ShopController shopCtrl;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();

        if (layoutGroup == null)
        {
            layoutGroup = GetComponent<GridLayoutGroup>();
        }

        if (layoutGroup != null)
        {
            SetGridLayoutGroup();
        }
    }

    private void SetGridLayoutGroup()
    {
        if (shopCtrl == null)
        {
            shopCtrl = ShopController.Instance;
        }

        float width = rectTransform.rect.width;
        float cellSizeX = layoutGroup.cellSize.x;
        float cellSizeY = layoutGroup.cellSize.y;
        float spacingX = layoutGroup.spacing.x;
        float spacingY = layoutGroup.spacing.y;

        // The height-to-width ratio is kept so that scaled cells keep their shape.
        float normalRatio = cellSizeY / cellSizeX;

        float totalWidth = 0;

        if (shopCtrl)
        {
            // The row needs n cells plus n−1 gaps. For example, 5 tabs of width 100 with spacing
            // 10 need 540.
            totalWidth = shopCtrl.tabs.Where(o => o.show).Count() * (cellSizeX + spacingX) - spacingX;

            if (totalWidth > width)
            {
                // Everything is scaled by width/totalWidth. With 450 available, 100 becomes about
                // 83.3 and the spacing becomes about 8.3, so the row spans exactly 450.
                float newWidth = width * cellSizeX / totalWidth;
                float newHeight = newWidth * normalRatio;

                if (spacingX > 0)
                {
                    layoutGroup.spacing = new Vector2(spacingX * (newWidth / cellSizeX), spacingY);
                }

                layoutGroup.cellSize = new Vector2(newWidth, newHeight);
            }
        }
    }
}
