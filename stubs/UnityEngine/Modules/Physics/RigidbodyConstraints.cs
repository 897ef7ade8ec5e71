// Stand-in for the Unity engine (plain): the rigidbody freeze flags used, with Unity's values.
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeAll = 126
    }
}
