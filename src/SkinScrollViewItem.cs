/*
 * Holds one card's active flag, its logic index and a maximum count. A changed logic index, and
 * every SetMaxItemCount call, sends OnLogicIndexChanged to the card's own components, with no
 * error if none of them handles it.
 */
using UnityEngine;

public class SkinScrollViewItem : MonoBehaviour
{
    bool m_bActive = false; 
    int m_logicIndex;
    private int m_MaxCount = 1000;
    void Awake()
    {
        m_bActive = false;
        // With this starting value, the first SetLogicIndex with any other index sends the change
        // message.
        m_logicIndex = -100;
        m_MaxCount = 1000;
    }

    public bool IsActive()
    {
        return m_bActive;
    }
    public void SetActiveItem(bool b)
    {
        m_bActive = b;
    }

    public int GetLogicIndex()
    {
        return m_logicIndex;
    }

    public void SetLogicIndex(int index)
    {
        int preIndex = m_logicIndex;
        m_logicIndex = index;
        if (index != preIndex)
        {
            gameObject.SendMessage("OnLogicIndexChanged", SendMessageOptions.DontRequireReceiver);
        }
    }
    public void SetMaxItemCount(int val)
    {
        m_MaxCount = val;
        gameObject.SendMessage("OnLogicIndexChanged", SendMessageOptions.DontRequireReceiver);
    }

    public int GetMaxItemCount()
    {
        return m_MaxCount;
    }
}
