using UnityEngine;

/// <summary>
/// The icon GameControll.OpenCanMove flies from a pickup to its counter: a coin to the gold
/// counter (the global one when isOverPane), a can to the can grid. It deactivates itself on
/// arrival, so it can be reused.
/// </summary>
public class CatCanMove : MonoBehaviour
{
    public bool isGold;
    public bool isOverPane;
    public float flightTime = 0.5f;
    private float flown;
    private Vector3 from;

    private void OnEnable()
    {
        flown = 0;
    }

    private void Update()
    {
        if (flown == 0)
        {
            from = transform.position;
        }
        GameView view = GameControll.Instance.view;
        Transform target = !isGold ? view.catCanGrid : (isOverPane ? view.mainGoldCoinTxt.transform : view.gameGoldTran);
        flown += Time.deltaTime;
        transform.position = Vector3.Lerp(from, target.position, flown / flightTime);
        if (flown >= flightTime)
        {
            gameObject.SetActive(false);
        }
    }
}
