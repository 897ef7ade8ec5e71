// Stand-in for the Unity engine (plain): the state an Animator last played on a layer. A name
// matches the full path ("Base Layer.Attack.Ready") or any dotted tail of it ("Ready"); the
// stand-in's states carry no tags.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName, int fullPathHash, float normalizedTime)
        {
            this.stateName = stateName;
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
        }

        public int fullPathHash { get; }

        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            string played = stateName ?? "";
            if (string.IsNullOrEmpty(name) || played.Length == 0)
            {
                return false;
            }
            return played == name || played.EndsWith("." + name) || name.EndsWith("." + played);
        }

        public bool IsTag(string tag) => false;
    }
}
