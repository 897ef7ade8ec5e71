// Stand-in for the Unity engine (plain): the body parts MatchTarget can aim, with Unity's values.
namespace UnityEngine
{
    public enum AvatarTarget
    {
        LeftHand = 4,
        RightHand = 5
    }
}
