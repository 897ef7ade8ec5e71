// Stand-in for the Unity engine (plain): a shader asset (an identity only).
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
