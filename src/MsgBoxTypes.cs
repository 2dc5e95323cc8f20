public enum enumMsgBoxType
{
    enumMsgBox_OK,
    enumMsgBox_Confirm,
    enumMsgBox_ConfirmCancel,
    enumMsgBox_AcceptCancel
}

/// <summary>
/// Called when a message box closes: bConfirmed is true for OK, userData is what Push was given.
/// </summary>
public delegate void OnMsgBoxClkCallBack(bool bConfirmed, object userData);
