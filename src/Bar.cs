using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level bar of total steps: the fill image shows Fill out of MaxValue steps.
/// </summary>
public class Bar : MonoBehaviour
{
    public int total;
    public Image fillImage;

    private int fill;

    public int Fill
    {
        get
        {
            return fill;
        }
        set
        {
            fill = value;
            Refresh();
        }
    }

    public int MaxValue
    {
        get
        {
            return total;
        }
        set
        {
            total = value;
            Refresh();
        }
    }

    public void Initialize()
    {
        fill = 0;
        Refresh();
    }

    private void Refresh()
    {
        if (fillImage != null)
        {
            fillImage.fillAmount = total > 0 ? Mathf.Clamp01((float)fill / total) : 0f;
        }
    }
}
