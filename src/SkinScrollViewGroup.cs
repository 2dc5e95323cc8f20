/*
 * Runs a ring of four card views that slide one slot at a time through a longer list of item ids.
 * Awake records each view's starting position, scale and alpha as fixed slots. m_UIStart says
 * which view sits in slot 0, and m_SceneStart says which data index is current. MoveOneTick or
 * MoveByIndex shifts both indexes, and _OnFillUI then sets the active flags, logic indexes and
 * messages and starts the slide clock. LateUpdate drives _OnItemsMove, which eases each view from
 * its old slot to its new one, then snaps it and refreshes two views' content ids. A drag handler
 * turns a long enough drag into MoveOneTick.
 */
using UnityEngine;
using UnityEngine.UI;



public class SkinScrollViewGroup : MonoBehaviour
{

    /// <summary>
    /// /CD下拉列表类型
    /// </summary>
    public enum enumCDScrollType
    {
        enumCDScrollType_Horizontal,//水平
        enumCDScrollType_Vertical,//垂直
    }

    /// <summary>
    /// //CD滑动卡牌位置及缩放
    /// </summary>
    [System.Serializable]
    class stTransOrg
    {
        /// <summary>
        /// Rest pose of one slot, copied in Awake from the view that starts there; views move
        /// between these poses, and only Awake fills the array.
        /// </summary>
        public Vector3 _position;
        public Vector3 _scale;
        public float _alpha;
    }
    [SerializeField]
    enumCDScrollType m_ScrollType = enumCDScrollType.enumCDScrollType_Horizontal;

    [SerializeField]
    SkinScrollViewItem[] m_listView; // 事件触发子项

    /// <summary>
    /// Slide duration in seconds: _OnItemsMove divides elapsed time by it, so 0.25 finishes a slide
    /// in a quarter second.
    /// </summary>
    [SerializeField]
    private float m_fMoveSpeed = 0.25f;//卡牌滑动速度
    [SerializeField]
    GameObject m_ActiveReceiver;//事件接受对象

    private const int MAX_COUNT = 5;
    int m_totalItemCnt = 0;//总数

    [SerializeField]
    stTransOrg[] m_listTransOrg;

    /// <summary>
    /// Rotation of views over slots: slot i shows m_listView[(m_UIStart + i) % length], so with
    /// four views and m_UIStart 3, slot 0 shows view 3 and slot 1 shows view 0.
    /// </summary>
    [SerializeField]
    int m_UIStart = 0;//UI起始位置

    /// <summary>
    /// Current data index, returned by GetActiveLogicIndex and sent with OnCDScrollSetActive;
    /// MoveOneTick wraps it modulo the larger of the item count and the view count.
    /// </summary>
    [SerializeField]
    int m_SceneStart = 0; //动态数据起始位置
    /// <summary>
    /// (views - 1) / 2, which is 1 for four views; the view in slot m_HalfOffset is the active one.
    /// </summary>
    [SerializeField]
    int m_HalfOffset = 0;
    [SerializeField]
    bool m_bClkingInside = false;//点击处于区域

   
    /// <summary>
    /// Largest-magnitude pointer displacement from m_ClkPos seen on each axis during the current
    /// drag, sign kept.
    /// </summary>
    [SerializeField]
    Vector2 m_MaxOffset; //点击滑动的最大距离
    [SerializeField]
    Vector2 m_ClkPos; // 上次点击位置

    [SerializeField]
    bool m_bMoveLower;//上下移动卡牌

    /// <summary>
    /// Slide clock: -1 means idle, _OnFillUI sets 0 to start a slide, and _OnItemsMove adds frame
    /// time until it reaches m_fMoveSpeed.
    /// </summary>
    [SerializeField]
    float m_MoveTimeLabor;

    /// <summary>
    /// Set by a new press; the next _OnCheckSlidItemsArea call consumes it to start tracking a
    /// drag.
    /// </summary>
    [SerializeField]
    bool m_bPressFlag = false; //滑动开始标记

    void Awake()
    {
        // Slide notifications go to components on this same object.
        m_ActiveReceiver = gameObject;

        // Exactly four children named Item0 to Item3 are looked up, and their array order is the
        // slot order.
        m_listView = new SkinScrollViewItem[4] ;
        for (int i = 0; i < 4; ++i)
        {
            m_listView[i] = transform.Find("Item" + i).GetComponent<SkinScrollViewItem>();
        }

        m_HalfOffset = (m_listView.Length - 1) / 2;

        m_listTransOrg = new stTransOrg[m_listView.Length];
        int middleIndex = (m_listView.Length - 1) / 2;

        for (int i = 0; i < m_listView.Length; ++i)
        {
            stTransOrg sTo = new stTransOrg();
            SkinScrollViewItem sItem = m_listView[i];

            //卡牌滑动改变的参数 位置及卡牌缩放 大小 透明度
            sTo._position = new Vector3(sItem.transform.localPosition.x, sItem.transform.localPosition.y, sItem.transform.localPosition.z);
            sTo._scale = new Vector3(sItem.transform.localScale.x, sItem.transform.localScale.y, sItem.transform.localScale.z);
            sTo._alpha = sItem.GetComponent<CanvasGroup>().alpha;
            m_listTransOrg[i] = sTo;
            // Starting logic indexes run from -1 to 2, so the view in the middle slot holds 0.
            sItem.SetLogicIndex(i - middleIndex);
        }

        //卡牌初始化
        this.Init(4);
    }

    private void LateUpdate()
    {
        // With zero or one item nothing slides.
        if (m_totalItemCnt <= 1)
        {
            return;
        }
        _OnItemsMove();
    }

    /// <summary>
    /// Resets drag and slide state for count items and fills the starting content ids; m_UIStart
    /// and m_SceneStart are left unchanged.
    /// </summary>
    public void Init(int count)
    {
        m_totalItemCnt = count;
        m_bClkingInside = false;
        m_MaxOffset = Vector2.zero;
        m_ClkPos = Vector2.zero;
        // -1 marks the slide clock idle, so the first MoveOneTick is accepted at once.
        m_MoveTimeLabor = -1;
        m_bMoveLower = true;

        // The first three views get ids 0, 1 and 2; the loop below then overwrites the last two
        // with totalItems - 2 and totalItems - 1, so a count of 6 gives 0, 1, 4, 5 and a count of
        // 4 gives 0, 1, 2, 3.
        for (int i = 0; i < 3; ++i)
        {
            if (m_listView.Length > i)
            {
                m_listView[i].gameObject.GetComponent<uiSkinItem>().SetItem(i);
            }
        }

        //总数大于items总数 则 为items总数 否则 为卡牌总数
        int totalItems = m_totalItemCnt >= m_listView.Length ? m_totalItemCnt : m_listView.Length;

        //后面
        for (int i = 2; i > 0; --i)
        {
            //-1  -2
            m_listView[m_listView.Length - i].gameObject.GetComponent<uiSkinItem>().SetItem(totalItems - i);
        }

        // Only the middle view is flagged active here; the others keep their flags until the first
        // _OnFillUI.
        m_listView[m_HalfOffset].SetActiveItem(true);
       
        _OnSetLogicActiveIndex(0);
    }

    /// <summary>
    /// GetActiveLogicIndex
    /// </summary>

    public int GetActiveLogicIndex()
    {
        return m_SceneStart;
    }


    /// <summary>
    /// MoveOneTick
    /// </summary>

    public bool MoveOneTick(bool bLower)
    {
        // A slide in progress has a clock of 0 or more, while idle is -1, so this test refuses a
        // move until the current slide ends.
        if (1f > m_MoveTimeLabor && m_MoveTimeLabor > -0.5f)
        {
            return false;
        }

        int uiStart = m_UIStart;
        int sceneStart = m_SceneStart;
        m_bMoveLower = bLower;

        //判定 总数和X个数
        int totalItems = m_totalItemCnt >= m_listView.Length ? m_totalItemCnt : m_listView.Length;

        //下一张
        if (m_bMoveLower)
        {
            // Moving lower shifts the ring back by one; with four views and six items, uiStart 0
            // becomes 3 and sceneStart 0 becomes 5.
            uiStart = (uiStart - 1 + m_listView.Length) % m_listView.Length;
            sceneStart = (sceneStart -1  + totalItems) % totalItems;
        }
        else
        {
            uiStart = (uiStart + 1) % m_listView.Length;
            sceneStart = (sceneStart + 1) % totalItems;
        }

        // With fewer items than views, the index space is padded up to the view count and a step
        // into the padding is refused; with three items, stepping lower from 0 gives 3, and the
        // method returns false with both indexes unchanged.
        if (m_totalItemCnt < m_listView.Length && sceneStart >= m_totalItemCnt)
        {
            return false;
        }

        m_UIStart = uiStart;
        m_SceneStart = sceneStart;
        Debug.Log(string.Format("update Data  : uistart= {0}, sceneStart={1} ", m_UIStart, m_SceneStart));
        _OnFillUI();
        return true;
    }

    /// <summary>
    /// OnReset
    /// </summary>

    public void OnReset()
    {
        // Puts every view back on its Awake pose and zeroes both indexes and the count; the zero
        // count also makes LateUpdate skip animation.
        for (int i = 0; i < m_listView.Length; ++i)
        {
            m_listView[i].transform.localPosition = m_listTransOrg[i]._position;
            m_listView[i].transform.localScale = m_listTransOrg[i]._scale;
            m_listView[i].GetComponent<CanvasGroup>().alpha = m_listTransOrg[i]._alpha;
        }
        m_bPressFlag = false;
        m_UIStart = 0;
        m_SceneStart = 0;
        m_totalItemCnt = 0;
    }

    /// <summary>
    /// GetCardItem
    /// </summary>
    public Transform GetCardItem(int _idx)
    {
        // Looks up by raw array index, not by slot, and returns null out of range.
        if (null != m_listView && 0 <= _idx && m_listView.Length > _idx)
        {
            return m_listView[_idx].transform;
        }
        return null;
    }

    /// <summary>
    /// Jumps straight to data index index, uses the same number for the view rotation, and places
    /// every view on its slot at once.
    /// </summary>
    public void MoveByIndex(int index)
    {
        m_SceneStart = index;
        m_UIStart = index;
        

        for (int i = 0; i < m_listView.Length; ++i)
        {
            stTransOrg stog = m_listTransOrg[i];
            int start = (m_UIStart + i) % m_listView.Length;
            Component com = m_listView[start];
            com.transform.localPosition = new Vector3(Mathf.Round(stog._position.x), Mathf.Round(stog._position.y), stog._position.z);
            com.transform.localScale = new Vector3(stog._scale.x, stog._scale.y, stog._scale.z);
            com.GetComponent<CanvasGroup>().alpha = stog._alpha;

            // pLeft and pRight are rewritten on every pass, after the card's own SetItem, so their
            // ids end as m_SceneStart - m_HalfOffset and m_SceneStart + m_HalfOffset.
            uiSkinItem pLeft = m_listView[(m_UIStart - m_HalfOffset + m_listView.Length) % m_listView.Length].GetComponent<uiSkinItem>();
            uiSkinItem pRight = m_listView[(m_UIStart + m_HalfOffset) % m_listView.Length].GetComponent<uiSkinItem>();
            int totalItems = m_totalItemCnt >= m_listView.Length ? m_totalItemCnt : m_listView.Length;
            // A jump can pass several cards, so every card gets its content, not only the
            // neighbours below.
            com.GetComponent<uiSkinItem>().SetItem((m_SceneStart + i) % totalItems);
            if (null != pLeft)
            {
                int uiindex = (m_SceneStart + totalItems - m_HalfOffset) % totalItems;
                pLeft.SetItem(uiindex);
            }
            if (null != pRight)
            {
                int uiindex = (m_SceneStart + m_HalfOffset) % totalItems;
                pRight.SetItem(uiindex);
            }

        }
        // Active flags, logic indexes and the active-index message as after a tick, with the
        // cards already in place, so no slide runs.
        _OnFillUI();
        // _OnFillUI set the clock to 0; putting it back to -1 keeps _OnItemsMove idle.
        m_MoveTimeLabor = -1;
    }

    void _OnItemsMove()
    {
        // Idle clock, so there is nothing to animate.
        if (-0.5f > m_MoveTimeLabor)
        {
            return;
        }
        bool bCanMoveToEnd = false;

        m_MoveTimeLabor += Time.deltaTime;
        // Progress as a fraction of the slide time; after 0.1 s with a 0.25 s duration it is 0.4.
        float fPercent = m_MoveTimeLabor / m_fMoveSpeed;

        // Reaching the end clamps progress to 1, returns the clock to idle and snaps the views
        // this frame.
        if (1f <= fPercent)
        {
            fPercent = 1.0f;
            m_MoveTimeLabor = -1;
            bCanMoveToEnd = true;
        }

        //一个周期完成 初始化参数
        if (bCanMoveToEnd)
        {
            for (int i = 0; i < m_listView.Length; ++i)
            {
                stTransOrg stog = m_listTransOrg[i];

                int start = (m_UIStart + i) % m_listView.Length;
                Component com = m_listView[start];
                // Final pose of slot i, with x and y rounded to whole units.
                com.transform.localPosition = new Vector3(Mathf.Round(stog._position.x), Mathf.Round(stog._position.y), stog._position.z);
                com.transform.localScale = new Vector3(stog._scale.x, stog._scale.y, stog._scale.z);
                com.GetComponent<CanvasGroup>().alpha = stog._alpha;

                //确定上下左右 移动的位置
                uiSkinItem pLeft = m_listView[(m_UIStart - m_HalfOffset + m_listView.Length) % m_listView.Length].GetComponent<uiSkinItem>();
                uiSkinItem pRight = m_listView[(m_UIStart + m_HalfOffset) % m_listView.Length].GetComponent<uiSkinItem>();

                //判定 总数和X个数
                int totalItems = m_totalItemCnt >= m_listView.Length ? m_totalItemCnt : m_listView.Length;

                //后面
                if (null != pLeft)
                {
                    // The view in slot length - m_HalfOffset gets id m_SceneStart - m_HalfOffset,
                    // and the view in slot m_HalfOffset gets m_SceneStart + m_HalfOffset; with
                    // four views, six items and m_SceneStart 0, slots 3 and 1 get ids 5 and 1.
                    int uiindex = (m_SceneStart + totalItems - m_HalfOffset) % totalItems;
                    pLeft.SetItem(uiindex);
                }
                //前面
                if (null != pRight)
                {
                    int uiindex = (m_SceneStart + m_HalfOffset) % totalItems;
                    pRight.SetItem(uiindex);
                }

                Debug.Log(string.Format("Last update Texture: leftogj={0} withLogic{1}  ,rightobj={2} withLogic{3}", pLeft.name, (m_SceneStart + m_totalItemCnt - m_HalfOffset) % m_totalItemCnt, pRight.name, (m_SceneStart + m_HalfOffset) % m_totalItemCnt));
            }
        }
        else
        {
            int oldStartPos = 0;
            if (m_bMoveLower)
            {
                oldStartPos = (m_SceneStart  - m_HalfOffset + m_totalItemCnt) % m_totalItemCnt;
            }
            else
            {
                oldStartPos = (m_SceneStart + m_HalfOffset) % m_totalItemCnt;
            }
            for (int i = 0; i < m_listView.Length; ++i)
            {
                // nextIndex is the slot this view stood in before the shift: moving lower reduced
                // m_UIStart by one, so the view now in slot i came from slot i - 1, otherwise from
                // slot i + 1.
                int nextIndex = i;
                if (m_bMoveLower)
                {
                    nextIndex = (nextIndex - 1 + m_listView.Length) % m_listView.Length;
                }
                else
                {
                    nextIndex = (nextIndex + 1) % m_listView.Length;
                }

                stTransOrg nextTog = m_listTransOrg[nextIndex];
                stTransOrg thisTog = m_listTransOrg[i];

                int start = (m_UIStart + i) % m_listView.Length;
                Component com = m_listView[start];

                // Lerps from the old slot to the new one, so at fPercent 0 the view is still where
                // it was; z is taken straight from the target.
                Vector3 position = Vector3.Lerp(nextTog._position, thisTog._position, fPercent);
                position.z = thisTog._position.z;
                position.x = Mathf.Round(position.x);
                position.y = Mathf.Round(position.y);
                com.transform.localPosition = position;
                com.transform.localScale = Vector3.Lerp(nextTog._scale, thisTog._scale, fPercent);
                com.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(nextTog._alpha, thisTog._alpha, fPercent);
            }

        }
    }

    /// <summary>
    /// Message handler for presses; only a press, not a release, sets the flag.
    /// </summary>
    void OnPress(bool isPressed)
    {

        if (isPressed)
        {
            m_bPressFlag = true;
        }
    }

    /// <summary>
    /// 卡牌滑动
    /// </summary>
    void _OnCheckSlidItemsArea()
    {
        // Tracks one drag: a press records the start point, holding the button widens m_MaxOffset,
        // and the release checks the axis chosen by m_ScrollType.
        Vector2 currentClkPos = Vector2.zero;

        bool bClkingInside = false;

        //是否有点击
        if (Input.GetMouseButtonDown(0))
        {
            bClkingInside = true;
            currentClkPos = Input.mousePosition;
            m_bPressFlag = true;
        }
        if (Input.GetMouseButton(0))
        {
            currentClkPos = Input.mousePosition;
            bClkingInside = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            bClkingInside = false;
        }

        //有移动
        if (m_bPressFlag)
        {
            // A new press only records its start point this frame and clears the drag extent.
            m_bPressFlag = false;

            m_bClkingInside = true;
            m_bClkingInside = true;
            m_ClkPos = currentClkPos;
            m_MaxOffset = Vector2.zero;
            return;
        }

        //没有在移动
        if (m_bClkingInside && !bClkingInside)
        {
            m_bClkingInside = bClkingInside;

            float finalDis = m_ScrollType == enumCDScrollType.enumCDScrollType_Horizontal ? m_MaxOffset.x : m_MaxOffset.y;

            //判定 位置最大 与 卡牌大小
            if (30.0f <= Mathf.Abs(finalDis))
            {
                // A peak of at least 30 units moves one card, and a positive peak moves lower; a
                // drag that reached +45 calls MoveOneTick(true) even if it is released at +10.
                MoveOneTick((0.0f < finalDis) ? true : false);
            }

            m_MaxOffset.x = 0.0f;
            m_MaxOffset.y = 0.0f;

        }
        //在移动
        else if (bClkingInside && m_bClkingInside)
        {
            // Offsets are measured from the press point, and each axis keeps whichever value has
            // the larger magnitude.
            float offsetX = currentClkPos.x - m_ClkPos.x;
            float offsetY = currentClkPos.y - m_ClkPos.y;

            //位置计算
            m_MaxOffset.x = (Mathf.Abs(m_MaxOffset.x) < Mathf.Abs(offsetX)) ? offsetX : m_MaxOffset.x; //水平
            m_MaxOffset.y = (Mathf.Abs(m_MaxOffset.y) < Mathf.Abs(offsetY)) ? offsetY : m_MaxOffset.y; //垂直

        }
    }

    /// <summary>
    /// CD 下拉列表 点击
    /// </summary>
    /// <param name="index"></param>
    void _OnSetLogicActiveIndex(int index)
    {
        // DontRequireReceiver means no error is raised when no component handles the message.
        if (null != m_ActiveReceiver)
        {
            m_ActiveReceiver.SendMessage("OnCDScrollSetActive", index, SendMessageOptions.DontRequireReceiver);
        }
    }

    void _OnFillUI()
    {
        // Zero starts the slide clock that LateUpdate advances.
        m_MoveTimeLabor = 0;

        //回调
        _OnSetLogicActiveIndex(m_SceneStart);

        //m_HalfOffset  winddow size 
        int nStartIndex = (m_UIStart + m_HalfOffset + m_listTransOrg.Length) % m_listTransOrg.Length;

        // The view in slot m_HalfOffset is active: with four views and m_UIStart 3, nStartIndex is
        // 0, and view 0 sits in slot 1.
        for (int i = 0; i < m_listView.Length; ++i)
        {
            int uiIndex = (m_UIStart + i) % m_listTransOrg.Length;
            bool bActive = (uiIndex == nStartIndex);

            m_listView[uiIndex].SetActiveItem(bActive);
            if (bActive)
            {
                m_listView[uiIndex].transform.SendMessage("OnActive", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                m_listView[uiIndex].transform.SendMessage("OnDisactive", SendMessageOptions.DontRequireReceiver);
            }
           
            // Slot i gets ((m_SceneStart - m_HalfOffset) % count) + i, and C#'s remainder keeps
            // the sign: m_SceneStart 0 gives -1, 0, 1, 2, and m_SceneStart 2 with six items gives
            // 1, 2, 3, 4.
            m_listView[uiIndex].SetLogicIndex(((m_SceneStart  - m_HalfOffset) % m_totalItemCnt) + i);
        }
    }

}
