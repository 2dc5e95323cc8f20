using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MsgBoxControlTests
{
    private static Text title;
    private static GameObject root;

    private static void BuildBox()
    {
        Engine.Reset();
        Engine.SceneBuilder = () =>
        {
            var box = new GameObject("uiMessageBox");
            root = new GameObject("root");
            root.transform.SetParent(box.transform);
            root.SetActive(false);
            title = new GameObject("title", typeof(Text)).GetComponent<Text>();
            title.transform.SetParent(root.transform);
            new GameObject("content", typeof(Text)).transform.SetParent(root.transform);
            var ok = new GameObject("btnOk");
            ok.transform.SetParent(root.transform);
            new GameObject("Text", typeof(Text)).transform.SetParent(ok.transform);
            new GameObject("btnClose").transform.SetParent(root.transform);
            box.AddComponent<uiMessageBox>();
        };
        Engine.LoadScene();
    }

    [Fact]
    public void BoxesShowOneAtATimeInPushOrderAndCloseDropsTheHead()
    {
        BuildBox();
        var calls = new List<string>();
        MsgBoxControl box = MsgBoxControl.Instance;
        box.Push(enumMsgBoxType.enumMsgBox_AcceptCancel, "a", (ok, data) => calls.Add($"{ok} {data}"), "first", 0f, "A");
        box.Push(enumMsgBoxType.enumMsgBox_OK, "b", (ok, data) => calls.Add($"{ok} {data}"), "second", 0f, "B");

        Assert.True(box.OnTryExecuteHead());
        Assert.Equal("A", title.text);
        Assert.True(root.activeSelf);
        Assert.False(box.OnTryExecuteHead());

        box.OnClkResult(true, true);
        Assert.Equal(new[] { "True first" }, calls);
        Assert.False(root.activeSelf);

        Assert.True(box.OnTryExecuteHead());
        Assert.Equal("B", title.text);
        box.CloseMsgBox();
        Assert.Null(box.GetHead());
        Assert.False(box.OnTryExecuteHead());
        Assert.Single(calls);
    }
}
