// Stand-in for the UnityThreading library's ActionThread and UnityThreadHelper.CreateThread: the action runs
// on a real background thread, which never keeps the program from ending; Exit asks it to stop (ShouldStop), and
// DispatchAndWait runs an action on the main thread in the engine loop's next frame and waits for it.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UnityThreading
{
    public class ActionThread
    {
        volatile bool m_ShouldStop;

        public ActionThread(Action<ActionThread> action, bool autoStart)
        {
            Thread thread = new Thread(() => action(this)) { IsBackground = true };
            if (autoStart)
                thread.Start();
        }

        public bool ShouldStop { get { return m_ShouldStop; } }

        public void Exit() { m_ShouldStop = true; }

        public void DispatchAndWait(Action action)
        {
            using (var done = new ManualResetEventSlim())
            {
                UnityThreadHelper.Dispatch(() => { try { action(); } finally { done.Set(); } });
                done.Wait();
            }
        }
    }

    public static class UnityThreadHelper
    {
        static readonly List<Action> s_Tasks = new List<Action>();

        public static ActionThread CreateThread(Action<ActionThread> action, bool autoStart)
        {
            return new ActionThread(action, autoStart);
        }

        internal static void Dispatch(Action action) { lock (s_Tasks) s_Tasks.Add(action); }

        // Called by EngineLoop once a frame, on the main thread: runs the tasks dispatched before it.
        internal static void ProcessTasks()
        {
            Action[] tasks;
            lock (s_Tasks) { tasks = s_Tasks.ToArray(); s_Tasks.Clear(); }
            foreach (var task in tasks)
            {
                try { task(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
