using UnityEngine;

/// <summary>
/// Keeps the swiped level panel between leftBorderX and the x it starts at.
/// </summary>
public class SwipePanelLevel : MonoBehaviour
{
    public float leftBorderX;

    private float rightBorderX;

    private void Start()
    {
        rightBorderX = transform.position.x;
    }

    private void LateUpdate()
    {
        Vector3 position = transform.position;
        float x = Mathf.Clamp(position.x, Mathf.Min(leftBorderX, rightBorderX), rightBorderX);
        if (x != position.x)
        {
            transform.position = new Vector3(x, position.y, position.z);
        }
    }
}
