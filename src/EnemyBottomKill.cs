using UnityEngine;

/// <summary>
/// The hazard below the cat. It keeps to the bottom of the camera's view, rising with it and never
/// falling back below the lowest the view has been; while needMoveUp is set it rises steadily above
/// that by itself, and a revive (which clears needMoveUp) puts it back at the view's bottom.
/// </summary>
public class EnemyBottomKill : MonoBehaviour
{
    public bool needMoveUp;
    public float riseSpeed = 2f;
    private float viewBottom = float.MinValue;
    private float risen;

    private void Update()
    {
        viewBottom = Mathf.Max(viewBottom, Camera.main.ViewportToWorldPoint(Vector3.zero).y);
        risen = needMoveUp ? risen + riseSpeed * Time.deltaTime : 0f;
        Vector3 pos = transform.position;
        pos.y = viewBottom + risen;
        transform.position = pos;
    }
}
