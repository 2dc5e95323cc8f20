/*
 * Records the id passed to SetItem in the public m_groupID field.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiSkinGroup : MonoBehaviour
{
    public int m_groupID;
    public void SetItem(int id)
    {
        m_groupID = id;
    }
}
