// Stand-in for the Unity engine (plain): the humanoid bones used, with Unity's values.
namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Spine = 7,
        Chest = 8,
        LeftShoulder = 11,
        RightShoulder = 12,
        LeftHand = 17,
        RightHand = 18
    }
}
