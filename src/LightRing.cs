/*
 * Brightens a translucent white Image to alpha 0.7 while a 2D collider enters its trigger, and
 * sets it back to 0.4 when one leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightRing : MonoBehaviour
{
    Color through = new Color(1, 1, 1, 0.7f);
    Color imgNull = new Color(1, 1, 1, 0.4f);
    Image img;
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        img.color = through;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        img.color = imgNull;
    }
}
