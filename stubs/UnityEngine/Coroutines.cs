// Stand-in for Unity's coroutine scheduler and its yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) => _predicate = predicate;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, FixedUpdate, EndOfFrame, Until, Routine, Operation }

        internal MonoBehaviour Owner;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal bool Done;
        internal Wait Kind;
        internal int Frame;
        internal float ResumeTime;
        internal long Sequence;
        internal Func<bool> Predicate;
        internal Coroutine Inner;
        internal AsyncOperation Operation;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static long _sequence;

        /// <summary>Runs the routine at once up to its first yield, as Unity does.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { Owner = owner, MethodName = methodName };
            coroutine.Routines.Push(routine);
            _running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine c)
        {
            c.Kind = Coroutine.Wait.None;
            while (!c.Done)
            {
                var routine = c.Routines.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Finish(c);
                    return;
                }
                if (!moved)
                {
                    c.Routines.Pop();
                    if (c.Routines.Count == 0) Finish(c);
                    continue;
                }
                switch (routine.Current)
                {
                    case WaitForSeconds wait:
                        c.Kind = Coroutine.Wait.Seconds;
                        c.ResumeTime = Time.time + wait._seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.Kind = Coroutine.Wait.FixedUpdate;
                        c.Sequence = ++_sequence;
                        return;
                    case WaitForEndOfFrame _:
                        c.Kind = Coroutine.Wait.EndOfFrame;
                        c.Sequence = ++_sequence;
                        return;
                    case WaitUntil until:
                        c.Kind = Coroutine.Wait.Until;
                        c.Predicate = until._predicate;
                        return;
                    case Coroutine inner:
                        c.Kind = Coroutine.Wait.Routine;
                        c.Inner = inner;
                        return;
                    case AsyncOperation operation:
                        c.Kind = Coroutine.Wait.Operation;
                        c.Operation = operation;
                        return;
                    case IEnumerator nested:
                        c.Routines.Push(nested);
                        continue;
                    default:
                        c.Kind = Coroutine.Wait.NextFrame;
                        c.Frame = Time.frameCount;
                        return;
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            _running.Remove(c);
        }

        /// <summary>After each physics step, in the order the routines began waiting.</summary>
        internal static void ResumeFixed() => Resume(Coroutine.Wait.FixedUpdate);

        internal static void ResumeEndOfFrame() => Resume(Coroutine.Wait.EndOfFrame);

        private static void Resume(Coroutine.Wait kind)
        {
            foreach (var c in _running.Where(c => c.Kind == kind).OrderBy(c => c.Sequence).ToList())
            {
                if (!c.Done && c.Kind == kind) Advance(c);
            }
        }

        /// <summary>After Update: routines waiting a frame, for time, for a condition, a routine or an operation.</summary>
        internal static void ResumeFrame()
        {
            foreach (var c in _running.ToList())
            {
                if (!c.Done && Ready(c)) Advance(c);
            }
        }

        private static bool Ready(Coroutine c)
        {
            try
            {
                switch (c.Kind)
                {
                    case Coroutine.Wait.NextFrame: return Time.frameCount > c.Frame;
                    case Coroutine.Wait.Seconds: return Time.time >= c.ResumeTime;
                    case Coroutine.Wait.Until: return c.Predicate();
                    case Coroutine.Wait.Routine: return c.Inner == null || c.Inner.Done;
                    case Coroutine.Wait.Operation: return c.Operation == null || c.Operation.isDone;
                    default: return false;
                }
            }
            catch (Exception e)
            {
                EngineLoop.Report(e);
                Finish(c);
                return false;
            }
        }

        internal static void Stop(Coroutine c)
        {
            if (c != null && !c.Done) Finish(c);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in _running.Where(c => ReferenceEquals(c.Owner, owner) && c.MethodName == methodName).ToList()) Finish(c);
        }

        internal static void StopAll(MonoBehaviour owner) => StopAll(new[] { owner });

        internal static void StopAll(IEnumerable<MonoBehaviour> owners)
        {
            var set = new HashSet<MonoBehaviour>(owners, ReferenceEqualityComparer.Instance);
            foreach (var c in _running.Where(c => set.Contains(c.Owner)).ToList()) Finish(c);
        }

        internal static void Reset()
        {
            _running.Clear();
            _sequence = 0;
        }
    }
}
