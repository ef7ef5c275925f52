// Stand-in for the Unity engine's MonoBehaviour: coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string method;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEndOfFrame;
        internal int lastFrame;
        double resumeAt = double.NegativeInfinity;
        Coroutine waitOn;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner; this.routine = routine; this.method = method;
            stack.Push(routine);
        }

        internal bool Ready => waitOn != null ? waitOn.done : Time.now + Frames.Eps >= resumeAt;
        internal void Stop() { done = true; stack.Clear(); }

        // A coroutine waiting on this one resumes in the same frame, as in Unity.
        void Complete()
        {
            done = true;
            foreach (var w in waiters) if (!w.done && ReferenceEquals(w.waitOn, this)) w.Advance();
            waiters.Clear();
        }

        // Runs the coroutine (and the enumerators it is nested in) up to its next yield.
        internal void Advance()
        {
            lastFrame = Time.frameCount;
            atEndOfFrame = false; waitOn = null; resumeAt = double.NegativeInfinity;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Complete(); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: resumeAt = Time.now + w.seconds; return;
                    case WaitForEndOfFrame _: atEndOfFrame = true; return;
                    case Coroutine c: waitOn = c; if (!c.done) c.waiters.Add(this); return;
                    case IEnumerator e: stack.Push(e); continue;
                    default: return;
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public float rate;
            public bool cancelled;
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Frames.FindMessage(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanRun()) return null;
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null); }
            catch (Exception ex) { Debug.LogException(ex, this); return null; }
            return Begin(e, methodName);
        }

        bool CanRun()
        {
            if (Alive && !go.isAsset && go.activeInHierarchy) return true;
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return false;
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (!CanRun()) return null;
            var co = new Coroutine(this, routine, methodName);
            Frames.coroutines.Add(co);
            co.Advance();
            return co;
        }

        IEnumerable<Coroutine> Mine => Frames.coroutines.Where(c => ReferenceEquals(c.owner, this) && !c.done).ToList();
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Mine) if (ReferenceEquals(c.routine, routine)) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in Mine) if (c.method == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in Mine) c.Stop(); }

        public void Invoke(string methodName, float time) => Schedule(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A repeat rate of exactly 0 is rejected here with a logged error, and nothing is
            // scheduled. Unity lets 0 through and runs the method once, as Invoke does. For other
            // rates at or below 0.00001, Unity throws a UnityException instead of logging.
            if (repeatRate <= 0.00001f) { Debug.LogError("Invoke repeat rate has to be larger than 0.00001F"); return; }
            Schedule(methodName, time, repeatRate);
        }
        void Schedule(string methodName, float time, float rate)
        {
            var m = Frames.Find(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            Frames.invokes.Add(new Invocation { owner = this, name = methodName, method = m, due = Time.now + time, rate = rate });
        }
        IEnumerable<Invocation> Pending(string methodName) =>
            Frames.invokes.Where(i => !i.cancelled && ReferenceEquals(i.owner, this) && (methodName == null || i.name == methodName));
        public void CancelInvoke() => CancelInvoke(null);
        public void CancelInvoke(string methodName) { foreach (var i in Pending(methodName)) i.cancelled = true; }
        public bool IsInvoking(string methodName) => Pending(methodName).Any();
    }
}
