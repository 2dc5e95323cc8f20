/*
 * Settings feature: the view's settings button shows the settings panel, and OnExitFunc hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingFunc : FuncControl
{
    private Button closeBtn;
    public SettingFunc(GameControll c) : base(c)
    {
        funcBtn = view.settingBtn;
        panel = view.settingPanel;
        // Subscribing here opens the panel on click without going through OnClickBtn.
        funcBtn.onClick.AddListener(OnEnterFunc);
        // Takes the Button on the panel's own object.
        closeBtn = panel.transform.GetComponent<Button>();
    }

    public override void OnEnterFunc()
    {
        panel.gameObject.SetActive(true);
    }

    public override void OnExitFunc()
    {
        panel.gameObject.SetActive(false);
    }

    public override void OnClickBtn()
    {
        Debug.Log("点击设置按钮按钮");
        OnEnterFunc();
    }
}
