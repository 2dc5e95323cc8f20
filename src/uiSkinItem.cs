/*
 * Stores the content id assigned through SetItem, next to an Image reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiSkinItem : MonoBehaviour
{
  
    public Image m_Image;
    public int m_id;

    public void SetItem(int id)
    {
        m_id = id;
    }

}
