// The rules of the game's own managers that the jobs rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class CoreRulesTests
{
    [Fact]
    public void PoolHandsBackAPushedObject()
    {
        Harness.Boot();
        GameObject first = null, second = null;
        // Get returns the object through its callback, so first is set only once the callback has
        // run; the test reads it on the next line and so expects the callback to run inside the
        // call.
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/Test/Thing", Vector3.one, go => first = go, false);
        BaseSingleManage<PoolManage>.Instance.Push("Prefabs/Test/Thing", first);
        Assert.False(first.activeSelf);
        // A second Get on the same path after Push must reuse the pooled instance and reactivate
        // it.
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/Test/Thing", Vector3.zero, go => second = go, false);
        Assert.Same(first, second);
        Assert.True(second.activeSelf);
    }

    [Fact]
    public void ClampAngleHoldsTheSignedAngleWithinItsLimitsAndMinusOneLeavesASideOpen()
    {
        Vector3 upLeft = new Vector3(-1, 1, 0);
        // (-1,1,0) is 135 degrees from right, signed around forward, so the limits -30 and 30
        // clamp it to 30.
        Assert.Equal(30f, ToolExpand.ClampAngle(upLeft, Vector3.right, Vector3.forward, -30f, 30f), 3);
        // A limit of -1 leaves that side open: here the maximum, so 135 comes back unclamped, and
        // below the minimum, so -135 stays.
        Assert.Equal(135f, ToolExpand.ClampAngle(upLeft, Vector3.right, Vector3.forward, 0f, -1f), 3);
        Assert.Equal(-135f, ToolExpand.ClampAngle(new Vector3(-1, -1, 0), Vector3.right, Vector3.forward, -1f, 0f), 3);
    }

    [Theory]
    [InlineData(LanguageTypeEnum.简体中文, "确认")]
    [InlineData(LanguageTypeEnum.繁體中文, "確認")]
    [InlineData(LanguageTypeEnum.English, "Confirm")]
    public void TranslateFindsTheRowFromAnyLanguageAndKeepsUnknownText(LanguageTypeEnum language, string expected)
    {
        Harness.Boot();
        BaseSingleManage<SettingManage>.Instance.LanguageType = language;
        LanguageManage languageManage = BaseSingleManage<LanguageManage>.Instance;
        // Each spelling of the same row gives the current language's entry, so a row is found by
        // its text in any language.
        Assert.Equal(expected, languageManage.Translate("确认"));
        Assert.Equal(expected, languageManage.Translate("確認"));
        Assert.Equal(expected, languageManage.Translate("Confirm"));
        Assert.Equal("no such text", languageManage.Translate("no such text"));
    }

    [Fact]
    public void LoadSceneRaisesStartProgressAndDoneBeforeTheCallback()
    {
        Harness.Boot();
        System.Collections.Generic.List<string> order = new System.Collections.Generic.List<string>();
        EventCenterManage events = BaseSingleManage<EventCenterManage>.Instance;
        events.AddEventListener(EventEnum.场景加载开始, () => order.Add("start"));
        events.AddEventListener<float>(EventEnum.场景加载, progress => order.Add("progress " + progress));
        events.AddEventListener(EventEnum.场景加载完成, () => order.Add("done"));
        // The callback reads the active scene when it runs, so "callback Forest" shows the new
        // scene is active by then.
        BaseSingleManage<LoadSceneManage>.Instance.LoadScene("Forest", () => order.Add("callback " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name));
        Engine.Run(20);
        Assert.Equal("start", order[0]);
        Assert.Equal(new[] { "progress 1", "done", "callback Forest" }, order.Skip(order.Count - 3));
        // Entries between start and the last three must all be partial progress; with none,
        // Take(0) is empty and the check passes.
        Assert.All(order.Skip(1).Take(order.Count - 4), step => Assert.StartsWith("progress 0", step));
    }
}
