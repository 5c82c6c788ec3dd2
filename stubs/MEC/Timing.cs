// Stand-in for the MEC asset (More Effective Coroutines): coroutines of IEnumerator<float> that
// yield the time to resume at, run on the engine stand-in's frame after Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        internal readonly int id;

        internal CoroutineHandle(int id)
        {
            this.id = id;
        }

        public bool Equals(CoroutineHandle other) => id == other.id;
        public override bool Equals(object obj) => obj is CoroutineHandle other && Equals(other);
        public override int GetHashCode() => id;
    }

    public static class Timing
    {
        /// <summary>Yielding this (or any time not in the future) resumes on the next frame.</summary>
        public const float WaitForOneFrame = float.NegativeInfinity;

        private sealed class Run
        {
            public int id;
            public IEnumerator<float> routine;
            public float resumeTime;
            public int resumeFrame;
            public CoroutineHandle? waitingFor;
        }

        private static readonly List<Run> runs = new List<Run>();
        private static int nextId = 1;
        private static CoroutineHandle? pendingWait;

        static Timing()
        {
            Engine.Updated += Tick;
            Engine.Cleared += () => runs.Clear();
        }

        public static float LocalTime => Time.time;

        public static float DeltaTime => Time.deltaTime;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> routine)
        {
            var run = new Run { id = nextId++, routine = routine };
            runs.Add(run);
            Step(run);
            return new CoroutineHandle(run.id);
        }

        public static float WaitForSeconds(float seconds) => LocalTime + seconds;

        /// <summary>Pauses the yielding coroutine until the other one ends.</summary>
        public static float WaitUntilDone(CoroutineHandle other)
        {
            pendingWait = other;
            return float.NaN;
        }

        public static CoroutineHandle CallDelayed(float delay, Action action)
        {
            return RunCoroutine(Delayed(delay, action));
        }

        private static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }

        public static int KillCoroutines(CoroutineHandle handle) => runs.RemoveAll(r => r.id == handle.id);

        internal static bool IsRunning(CoroutineHandle handle) => runs.Exists(r => r.id == handle.id);

        private static void Tick()
        {
            foreach (var run in runs.ToArray())
            {
                if (!runs.Contains(run))
                {
                    continue;
                }
                if (run.waitingFor.HasValue && IsRunning(run.waitingFor.Value))
                {
                    continue;
                }
                if (Time.frameCount >= run.resumeFrame && LocalTime >= run.resumeTime)
                {
                    Step(run);
                }
            }
        }

        private static void Step(Run run)
        {
            run.waitingFor = null;
            bool moved;
            try
            {
                moved = run.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                moved = false;
            }
            if (!moved)
            {
                runs.Remove(run);
                return;
            }
            float next = run.routine.Current;
            if (float.IsNaN(next) && pendingWait.HasValue)
            {
                run.waitingFor = pendingWait;
                pendingWait = null;
            }
            run.resumeFrame = Time.frameCount + 1;
            run.resumeTime = float.IsNaN(next) ? 0 : next;
        }
    }
}
