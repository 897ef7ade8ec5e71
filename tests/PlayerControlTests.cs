// Moving: the player reads its bound keys each frame, and its state, facing and velocity
// change. A jump needs the ground, which only physics finds, so it is engine-bound.
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class PlayerControlTests
{
    [Fact]
    public void WalkAndDodgeByTheBoundKeys()
    {
        PlayerController player = Harness.NewGame();
        Rigidbody rb = player.GetComponent<Rigidbody>();
        Devices.Press(KeyCode.LeftArrow);
        Engine.Run(10);
        Assert.Equal(CharacterAnimationStatusEnum.行走, player.CurrentAnimationStatus);
        Assert.True(rb.velocity.x < 0 && player.BodyDirection.right.x < 0);
        Devices.Press(KeyCode.LeftControl);
        Engine.Run(2);
        Assert.Equal(CharacterAnimationStatusEnum.闪避, player.CurrentAnimationStatus);
        Assert.True(rb.velocity.x < -10f);
        Assert.Empty(Harness.Exceptions);
    }
}
