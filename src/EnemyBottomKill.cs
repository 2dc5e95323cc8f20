using UnityEngine;

/// <summary>
/// The hazard below the cat. It keeps to the bottom of the camera's view, rising with it and never
/// falling back; while needMoveUp is set it rises steadily by itself.
/// </summary>
public class EnemyBottomKill : MonoBehaviour
{
    public bool needMoveUp;
    public float riseSpeed = 2f;

    private void Update()
    {
        Vector3 pos = transform.position;
        if (needMoveUp)
        {
            pos.y += riseSpeed * Time.deltaTime;
        }
        float viewBottom = Camera.main.ViewportToWorldPoint(Vector3.zero).y;
        if (pos.y < viewBottom)
        {
            pos.y = viewBottom;
        }
        transform.position = pos;
    }
}
