// Stand-in for UnityEngine coroutines (Unity engine absent): Coroutine, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unity's AsyncOperation also has a completed event and a priority, absent here; isDone and
    /// progress have internal setters, so only code in this assembly moves them.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal bool Done;
        internal bool AtEndOfFrame;
        private readonly List<Coroutine> _waiters = new List<Coroutine>();
        private object _wait;
        private int _resumeFrame;
        private float _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (Done || AtEndOfFrame || Time.frameCount < _resumeFrame)
                    return false;
                switch (_wait)
                {
                    case Coroutine other:
                        return other.Done;
                    // Compares with Time.time, which EngineLoop.Step advances by FrameTime per
                    // step, not by real elapsed time as in Unity.
                    case WaitForSeconds _:
                        return Time.time >= _resumeTime;
                    case AsyncOperation operation:
                        return operation.isDone;
                    case WWW www:
                        return www.isDone;
                    default:
                        return true;
                }
            }
        }

        internal void Resume()
        {
            while (!Done)
            {
                AtEndOfFrame = false;
                bool more;
                try
                {
                    more = Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (!more || Done)
                {
                    Finish();
                    return;
                }
                _wait = Routine.Current;
                _resumeFrame = Time.frameCount + 1;
                switch (_wait)
                {
                    case IEnumerator nested:
                        _wait = Owner.StartCoroutine(nested);
                        break;
                    case WaitForSeconds seconds:
                        _resumeTime = Time.time + seconds.Seconds;
                        break;
                    case WaitForEndOfFrame _:
                        AtEndOfFrame = true;
                        break;
                }
                if (!(_wait is Coroutine other))
                    return;
                if (!other.Done)
                {
                    other._waiters.Add(this);
                    return;
                }
            }
        }

        internal void Stop()
        {
            Done = true;
            Engine.Coroutines.Remove(this);
        }

        private void Finish()
        {
            Stop();
            foreach (Coroutine waiter in _waiters.ToArray())
            {
                if (!waiter.Done)
                    waiter.Resume();
            }
        }
    }
}
