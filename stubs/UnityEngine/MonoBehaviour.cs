// Stand-in for the engine's MonoBehaviour (UnityEngine): script base with coroutines and Invoke by name.
using System.Collections;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var r = EngineLoop.CallByName(this, methodName, value) as IEnumerator;
            var co = r != null ? StartCoroutine(r) : null;
            if (co != null) co.m_Name = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, co => co.m_Routine == routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, co => co == routine); }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, co => co.m_Name == methodName); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, co => true); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName = null) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName = null) => EngineLoop.IsInvoking(this, methodName);

        public static void print(object message) { Debug.Log(message); }
    }
}
