// Stand-in for the engine's MonoBehaviour (UnityEngine): script base with coroutines and Invoke by name.
using System.Collections;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, co => co == routine); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, co => true); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void CancelInvoke(string methodName = null) { EngineLoop.CancelInvoke(this, methodName); }
    }
}
