// Stand-in for the Unity engine (plain): an Animator that plays no clip. It records the state
// last played on each layer (normalized time as given, else 0) and the parameters set, and
// hands them back. No transition is ever in progress and no animation event fires.
// A humanoid bone is the descendant transform named after the bone (e.g. "Chest"), if any.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly Dictionary<int, string> namesByHash = new Dictionary<int, string>();
        private readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        public bool applyRootMotion { get; set; }

        /// <summary>
        /// Fixed at true in this stub, whereas Unity's isHuman depends on whether the assigned
        /// avatar is humanoid.
        /// </summary>
        public bool isHuman => true;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // A layer of -1 always means layer 0 here; in Unity, -1 plays the first state with
            // that name on any layer. Unity also plays nothing for a state name it doesn't know,
            // but this stub records any name given.
            int index = layer < 0 ? 0 : layer;
            states[index] = new AnimatorStateInfo(stateName, HashOf(stateName), float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // A hash never produced by HashOf is stored under its decimal text, so that state's
            // fullPathHash differs from the hash passed in.
            Play(namesByHash.TryGetValue(stateNameHash, out string stateName) ? stateName : stateNameHash.ToString(), layer, normalizedTime);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
        {
            // No blend happens in this stub: the duration and both offsets are ignored, and the
            // state starts at time 0. Unity fades over the given duration and starts the state at
            // fixedTimeOffset.
            Play(stateName, layer, 0f);
        }

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f, float normalizedTransitionTime = 0f)
        {
            Play(stateHashName, layer, 0f);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return states.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : new AnimatorStateInfo("", HashOf(""), 0f);
        }

        public bool IsInTransition(int layerIndex) => false;

        public void Rebind()
        {
            states.Clear();
            floats.Clear();
            integers.Clear();
            bools.Clear();
        }

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;

        public void SetInteger(string name, int value) => integers[name] = value;

        public int GetInteger(string name) => integers.TryGetValue(name, out int value) ? value : 0;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            return FindDescendant(transform, humanBoneId.ToString());
        }

        public void SetBoneLocalRotation(HumanBodyBones humanBoneId, Quaternion rotation)
        {
            Transform bone = GetBoneTransform(humanBoneId);
            if (bone != null)
            {
                bone.localRotation = rotation;
            }
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
        }

        public Quaternion GetIKRotation(AvatarIKGoal goal) => Quaternion.identity;

        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f)
        {
        }

        /// <summary>
        /// These hashes are the stub's own hashes of the bare state name, so they need not equal
        /// Animator.StringToHash or Unity's full-path hashes.
        /// </summary>
        private static int HashOf(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                namesByHash[hash] = name;
                return hash;
            }
        }

        private static Transform FindDescendant(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                {
                    return child;
                }
                Transform found = FindDescendant(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
