// Stand-in for the UnityThreading library's ActionThread and UnityThreadHelper.CreateThread: the action runs
// on a real background thread, which never keeps the program from ending.
using System;
using System.Threading;

namespace UnityThreading
{
    public class ActionThread
    {
        public ActionThread(Action<ActionThread> action, bool autoStart)
        {
            Thread thread = new Thread(() => action(this)) { IsBackground = true };
            if (autoStart)
                thread.Start();
        }
    }

    public static class UnityThreadHelper
    {
        public static ActionThread CreateThread(Action<ActionThread> action, bool autoStart)
        {
            return new ActionThread(action, autoStart);
        }
    }
}
