/*
 * Runs actions on two background worker threads, one for Low and one for High priority, or on the
 * Unity main thread, with one queue per priority. All queues and flags are guarded by a lock on
 * the queue dictionary, which is also the monitor the workers wait on. StarPool starts the workers
 * and a coroutine that drains the main-thread queue once per frame. StopPool clears every queue
 * and bumps a generation counter that tells the current workers to exit. While the pool is not
 * started, AddTask runs an action at once on the calling thread, except a main-thread task added
 * from another thread, which is queued.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Utilities.ThreadPool;
using WELDAZO.Utilities.ThreadPool;
using Debug = UnityEngine.Debug;

namespace Terraria.ThreadPool
{
    public class ThreadProcessor
    {
        public static readonly ThreadProcessor Instance = new ThreadProcessor();

        private readonly Dictionary<Priority, Queue<Action>> _queues = new Dictionary<Priority, Queue<Action>>
        {
            { Priority.MainThread, new Queue<Action>() },
            { Priority.Low, new Queue<Action>() },
            { Priority.High, new Queue<Action>() }
        };

        private global::Utilities.Task _mainThreadPump;
        /// <summary>
        /// Set when the static instance is built and reset by StarPool, so IsMainThread compares
        /// against the thread that last started the pool.
        /// </summary>
        private int _mainThreadId = Thread.CurrentThread.ManagedThreadId;
        /// <summary>
        /// Each worker keeps the generation it was started with, and a mismatch tells it to stop.
        /// </summary>
        private int _generation;
        private bool _started;

        public bool IsMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == _mainThreadId; }
        }

        public void StarPool()
        {
            lock (_queues)
            {
                if (_started)
                {
                    return;
                }

                _started = true;
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
                // Workers started now capture this value. StopPool increments it, so a later start
                // spawns fresh workers while the old ones exit.
                int generation = ++_generation;
                foreach (var priority in new[] { Priority.Low, Priority.High })
                {
                    new Thread(() => Work(priority, generation)) { IsBackground = true, Name = "ThreadProcessor " + priority }.Start();
                }
            }

            // Outside the lock: the pump is a coroutine, and it is only recreated when none is
            // running.
            if (_mainThreadPump == null || !_mainThreadPump.Running)
            {
                _mainThreadPump = new global::Utilities.Task(PumpMainThread(), true);
            }
        }

        public void StopPool()
        {
            lock (_queues)
            {
                _started = false;
                _generation++;
                foreach (var queue in _queues.Values)
                {
                    queue.Clear();
                }
                // Wakes the waiting workers so they see the new generation and return.
                Monitor.PulseAll(_queues);
            }

            _mainThreadPump?.Stop();
        }

        public int GetTaskCount(Priority priority)
        {
            lock (_queues)
            {
                return _queues[priority].Count;
            }
        }

        public void AddTask(Action action, Priority priority = Priority.MainThread, Action onComplete = null)
        {
            // onComplete runs on the same thread and only after action returns without throwing.
            Action task = () =>
            {
                action();
                onComplete?.Invoke();
            };
            lock (_queues)
            {
                // Main-thread tasks are queued once the pool is started, or when they come from
                // any other thread even before start, so they still reach the main thread. Low and
                // High tasks are queued only after start, and anything not queued runs inline
                // below.
                if (priority == Priority.MainThread ? _started || !IsMainThread : _started)
                {
                    _queues[priority].Enqueue(task);
                    // PulseAll is needed because both workers wait on the same monitor; each one
                    // re-checks its own queue.
                    Monitor.PulseAll(_queues);
                    return;
                }
            }

            task();
        }

        public void AddTask(IThreadTask task)
        {
            AddTask(() =>
            {
                task.Execute();
                task.Complete();
            }, task.Priority);
        }

        private void Work(Priority priority, int generation)
        {
            while (true)
            {
                Action task;
                lock (_queues)
                {
                    // The loop absorbs wakeups meant for the other priority's worker.
                    while (generation == _generation && _queues[priority].Count == 0)
                    {
                        Monitor.Wait(_queues);
                    }

                    if (generation != _generation)
                    {
                        return;
                    }

                    task = _queues[priority].Dequeue();
                }

                Run(task);
            }
        }

        private IEnumerator PumpMainThread()
        {
            while (true)
            {
                // Only the tasks present at the start of this frame run now, and tasks they
                // enqueue wait for the next frame.
                int count = GetTaskCount(Priority.MainThread);
                for (int i = 0; i < count; i++)
                {
                    Action task;
                    lock (_queues)
                    {
                        task = _queues[Priority.MainThread].Dequeue();
                    }

                    Run(task);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Logs and swallows exceptions so that a failing task does not end a worker loop or the
        /// pump coroutine.
        /// </summary>
        private static void Run(Action task)
        {
            try
            {
                task();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
