/*
 * Queues message-box requests and shows them one at a time through uiMessageBox. The Push
 * overloads fill in defaults and append a msgBoxData at the tail of the list. Each call to
 * OnTryExecuteHead either shows the head entry when no box is active, or discards the head through
 * CloseMsgBox when its _isValid is false. OnClkResult runs the head's callback, removes it and
 * clears the active flag, so the next OnTryExecuteHead can show the following entry. The list and
 * m_bActive are the state these calls share, and the class is reached through a lazily created
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MsgBoxControl
{
    private bool m_bActive;     //是否有弹窗在激活
    private LinkedList<msgBoxData> m_listAll;


    /// <summary>
    /// Created on first read of Instance; the private constructor keeps callers from making
    /// another.
    /// </summary>
    private static MsgBoxControl _instance = null;
    public static MsgBoxControl Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MsgBoxControl();
            }
            return _instance;
        }
    }


    /// <summary>
    /// These overloads chain down to the full version, passing a time limit of 0 and empty title
    /// and button text, which replace the -1 time limit that msgBoxData's constructor sets.
    /// </summary>
    public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, object userData)
    {
        Push(type, text, callBack, userData, 0, "");
    }

    public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, object userData, float fTimeLimit)
    {
        Push(type, text, callBack, userData, fTimeLimit, "");
    }

    public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, object userData, float fTimeLimit, string title)
    {
        Push(type, text, callBack, userData, fTimeLimit, title, "");
    }

    public void Push(enumMsgBoxType type, string text, OnMsgBoxClkCallBack callBack, object userData, float fTimeLimit, string title, string btnOKText)
    {
        msgBoxData data = new msgBoxData();
        data._type = type;
        data._text = text;
        data._callBack = callBack;
        data._userData = userData;
        // A new entry starts valid; OnTryExecuteHead treats a false value as expired and closes
        // the entry instead of showing it.
        data._isValid = true;
        data._timeLimit = fTimeLimit;
        data._title = title;
        data._btnOKText = btnOKText;

        // Adding at the tail while showing from the head keeps boxes in push order.
        m_listAll.AddLast(data);
    }

    /// <summary>
    /// Returns null on an empty queue instead of throwing.
    /// </summary>
    public msgBoxData GetHead()
    {
        if (m_listAll.Count == 0)
        {
            return null;
        }
        return m_listAll.First.Value;
    }

    /// <summary>
    /// Text given by the caller wins; otherwise AcceptCancel gets its own label and every other
    /// type gets the same label as OK.
    /// </summary>
    private string GetBtnOKText(enumMsgBoxType type, string inputBtnText)
    {
        if(!string.IsNullOrEmpty(inputBtnText))
        {
            return inputBtnText;
        }
        string strBtnOKText = "";
        switch (type)
        {
            case enumMsgBoxType.enumMsgBox_OK:
                strBtnOKText = "确定";
                break;
            case enumMsgBoxType.enumMsgBox_AcceptCancel:
                strBtnOKText = "接受";
                break;
            default:
                strBtnOKText = "确定";
                break;
        }
        return strBtnOKText;
    }

    public bool OnTryExecuteHead()
    {
        if (m_listAll.Count == 0)
        {
            return false;
        }
        msgBoxData data = GetHead();
        if (data == null)
        {
            return false;
        }
        // Returns false when nothing changed: the queue is empty or a box is already up. Returns
        // true when the head was shown or discarded.
        if (data._isValid)
        {
            //已经有弹窗弹出
            if (IsMsgBoxActive())
            {
                return false;
            }
            //显示弹窗
            uiMessageBox.Instance.OnPageShow();
            // Stays true until OnClkResult or CloseMsgBox clears it, so later calls don't show a
            // second box over this one.
            m_bActive = true;
        }
        else
        {
            //超时了关闭
            CloseMsgBox();
        }
        return true;
    }

    /// <summary>
    /// Removes the head whether or not it was shown; on an empty list LinkedList.RemoveFirst throws
    /// InvalidOperationException.
    /// </summary>
    public void CloseMsgBox()
    {
        m_listAll.RemoveFirst();
        m_bActive = false;
        uiMessageBox.Instance.OnPageHide();
    }

    public bool IsMsgBoxActive()
    {
        return m_bActive;
    }

    /// <summary>
    /// Does nothing unless a box is active. The callback runs before the head is removed, so it
    /// gets that entry's userData. With bDestroyUI false the page is left as it is.
    /// </summary>
    public void OnClkResult(bool bConfirmed, bool bDestroyUI)
    {
        if (!IsMsgBoxActive() || m_listAll.Count == 0)
        {
            return;
        }
        if (m_listAll.First.Value._callBack != null)
        {
            m_listAll.First.Value._callBack(bConfirmed, m_listAll.First.Value._userData);
        }
        m_listAll.RemoveFirst();
        m_bActive = false;
        if (bDestroyUI)
        {
            uiMessageBox.Instance.OnPageHide();
        }
    }



    private MsgBoxControl()
    {
        m_bActive = false;
        m_listAll = new LinkedList<msgBoxData>();
    }

    public class msgBoxData
    {
        public enumMsgBoxType _type;
        public string _text;
        public OnMsgBoxClkCallBack _callBack;
        public bool _isValid;
        public float _timeLimit;
        public string _title;
        public string _btnOKText;
        public object _userData;
        public msgBoxData()
        {
            _timeLimit = -1;
            _title = "";
            _btnOKText = "";
        }
    }
}
