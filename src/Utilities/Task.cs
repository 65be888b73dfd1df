/*
 * Wraps an IEnumerator in a Unity coroutine run by one hidden TaskRunner object, which is created
 * on first start and kept across scene loads. Running tracks the state. Finished reports true when
 * Stop ended the task and false when the coroutine ran out on its own. Stop and natural completion
 * each check Running first, so Finished is raised once per run.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Utilities
{
    public class Task
    {
        private static TaskRunner _runner;
        private readonly IEnumerator _coroutine;
        private Coroutine _handle;

        public bool Running { get; private set; }

        public event Action<bool> Finished = stopped => { };

        public Task(IEnumerator coroutine, bool autoStart = true)
        {
            _coroutine = coroutine;
            if (autoStart)
            {
                Start();
            }
        }

        /// <summary>
        /// The factory is invoked immediately, even when autoStart is false.
        /// </summary>
        public Task(Func<IEnumerator> coroutine, bool autoStart = true) : this(coroutine(), autoStart)
        {
        }

        public void Start()
        {
            if (_runner == null)
            {
                var go = new GameObject("TaskRunner");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TaskRunner>();
            }

            Running = true;
            _handle = _runner.StartCoroutine(Run());
        }

        public void Stop()
        {
            if (!Running)
            {
                return;
            }

            Running = false;
            if (_runner != null && _handle != null)
            {
                // StopCoroutine halts the wrapper, and the inner enumerator is left where it
                // stopped.
                _runner.StopCoroutine(_handle);
            }

            Finished(true);
        }

        private IEnumerator Run()
        {
            // The first step of the wrapped coroutine runs one frame after Start, not during it.
            yield return null;
            while (Running && _coroutine.MoveNext())
            {
                yield return _coroutine.Current;
            }

            if (Running)
            {
                Running = false;
                Finished(false);
            }
        }

        private class TaskRunner : MonoBehaviour
        {
        }
    }
}
