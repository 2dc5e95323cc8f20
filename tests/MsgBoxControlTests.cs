/*
 * Exercises MsgBoxControl's queue: pushed boxes wait until OnTryExecuteHead shows the head, which
 * it refuses while one is already showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MsgBoxControlTests
{
    [Fact]
    public void BoxesShowOneAtATimeInPushOrderAndCloseDropsTheHead()
    {
        using var game = new TestGame().Start();
        Text title = game.Find("uiMessageBox/root/title").GetComponent<Text>();
        GameObject root = game.Find("uiMessageBox/root");
        var calls = new List<string>();
        MsgBoxControl box = MsgBoxControl.Instance;
        box.Push(enumMsgBoxType.enumMsgBox_AcceptCancel, "a", (ok, data) => calls.Add($"{ok} {data}"), "first", 0f, "A");
        box.Push(enumMsgBoxType.enumMsgBox_OK, "b", (ok, data) => calls.Add($"{ok} {data}"), "second", 0f, "B");

        Assert.True(box.OnTryExecuteHead());
        Assert.Equal("A", title.text);
        Assert.True(root.activeSelf);
        Assert.False(box.OnTryExecuteHead());

        // Answering runs the head's callback with its data, "True first", then hides the box so
        // that B can come up.
        box.OnClkResult(true, true);
        Assert.Equal(new[] { "True first" }, calls);
        Assert.False(root.activeSelf);

        Assert.True(box.OnTryExecuteHead());
        Assert.Equal("B", title.text);
        // CloseMsgBox drops B without calling its callback, so the queue ends empty with one call
        // recorded.
        box.CloseMsgBox();
        Assert.Null(box.GetHead());
        Assert.False(box.OnTryExecuteHead());
        Assert.Single(calls);
    }
}
