// Stand-in for the engine's coroutine and yield types (UnityEngine): Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction.
using System.Collections;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal IEnumerator m_Routine;
        internal MonoBehaviour m_Owner;
        internal bool m_Done;
        internal int m_Kind;          // 0 next frame, 1 seconds, 2 end of frame, 3 child coroutine, 4 custom
        internal int m_YieldFrame;
        internal double m_Until;
        internal Coroutine m_Child, m_Waiter;
        internal CustomYieldInstruction m_Custom;
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
}
