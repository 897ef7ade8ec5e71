// Stand-in for the Unity engine (plain): a script component. The stand-in's Engine sends it the
// lifecycle messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationQuit), found by reflection, and runs its coroutines.
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableSent;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)Engine.Invoke(this, methodName, null));

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine, null);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, null, routine);

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.StartCoroutine(this, Engine.InvokeLater(this, methodName, time, -1f));

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.StartCoroutine(this, Engine.InvokeLater(this, methodName, time, repeatRate));

        public void CancelInvoke() => Engine.StopCoroutines(this, true);

        public static void print(object message) => Debug.Log(message);
    }
}
