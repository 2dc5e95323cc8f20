/*
 * Shows the message box at the head of MsgBoxControl's queue and reports the answer back to it.
 * OnPageShow fills the title, text and button label, and shows the close button only for the two
 * cancel-capable types. Update counts a time limit down in whole seconds and answers cancel at
 * zero. Destroying the box before an answer reports false, with false as the second argument,
 * where the buttons pass true.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiMessageBox : SingletonBaseMono<uiMessageBox>
{
    Text m_LabelTitle;
    Text m_LabelText;
    GameObject m_BtnOK;
    Text m_LabelBtnOK;
    GameObject m_BtnClose;
    GameObject m_root;
    /// <summary>
    /// Seconds left, rounded from the time limit; 0 or less turns the countdown off.
    /// </summary>
    int m_fTimeTotal = 0;
    string m_RawButtonText = "";
    float m_fTimeLabor = 0.0f;
    bool m_bUserClked = false;
    void Awake()
    {
        m_bUserClked = false;
        m_fTimeTotal = 0;
        m_RawButtonText = "";
        m_fTimeLabor = 0.0f;
        m_root = transform.Find("root").gameObject;
        m_LabelTitle = transform.Find("root/title").GetComponent<Text>();
        m_LabelText = transform.Find("root/content").GetComponent<Text>();
        m_BtnOK = transform.Find("root/btnOk").gameObject;
        m_LabelBtnOK = transform.Find("root/btnOk/Text").GetComponent<Text>();
        m_BtnClose = transform.Find("root/btnClose").gameObject;
    }


    void OnDestroy()
    {
        if (false == m_bUserClked)
        {
            m_bUserClked = true;
            MsgBoxControl.Instance.OnClkResult(false, false); 
        }
    }
    void Update()
    {
        if (0 >= m_fTimeTotal)
        {
            return;
        }
        m_fTimeLabor += Time.deltaTime;
        // One step per full second: a limit of 3.4 rounds to 3, the label shows (3), (2), (1), and
        // on reaching 0 the box cancels and the label returns to the plain text.
        if (m_fTimeLabor >= 1.0f )
        {
            m_fTimeLabor = 0.0f;
            --m_fTimeTotal;
            if (0 >= m_fTimeTotal)
            {
                OnClkCancel();
            }
            RefreshButtonText();
        }
    }

    public void OnPageShow()
    {
        MsgBoxControl.msgBoxData data = MsgBoxControl.Instance.GetHead();
        enumMsgBoxType type = data._type;
        string szText = data._text;
        float timeLimit = data._timeLimit;
        string btnText = data._btnOKText;

        m_LabelTitle.text = data._title;
        m_LabelText.text = szText;
        m_LabelBtnOK.text = btnText;

        m_BtnClose.gameObject.SetActive(enumMsgBoxType.enumMsgBox_ConfirmCancel == type || enumMsgBoxType.enumMsgBox_AcceptCancel == type);

        m_fTimeTotal = Mathf.RoundToInt(timeLimit);
        m_RawButtonText = btnText;
        // Each box starts unanswered, so a destroy before its click still answers it.
        m_bUserClked = false;
        RefreshButtonText();

        m_root.SetActive(true);   
    }

    public void OnPageHide()
    {
        m_root.SetActive(false);
    }
    #region 按键点击
  
    void RefreshButtonText()
    {
        m_LabelBtnOK.text = m_fTimeTotal <= 0 ? m_RawButtonText : m_RawButtonText +" (" + m_fTimeTotal + ")";
    }

    public void OnClkOK()
    {
        m_bUserClked = true;
        MsgBoxControl.Instance.OnClkResult(true, true);
    }

    public void OnClkCancel()
    {
        m_bUserClked = true;
        MsgBoxControl.Instance.OnClkResult(false, true);
    }

    #endregion
}
