// Stand-in for the Unity engine (plain): the IK goals used, with Unity's values.
namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftHand = 2,
        RightHand = 3
    }
}
