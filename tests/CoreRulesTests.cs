// The rules of the game's own managers that the jobs rest on.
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
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/Test/Thing", Vector3.one, go => first = go, false);
        BaseSingleManage<PoolManage>.Instance.Push("Prefabs/Test/Thing", first);
        Assert.False(first.activeSelf);
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/Test/Thing", Vector3.zero, go => second = go, false);
        Assert.Same(first, second);
        Assert.True(second.activeSelf);
    }
}
