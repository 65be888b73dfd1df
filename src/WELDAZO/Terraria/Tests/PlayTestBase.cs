using System;
using System.Collections;
using System.Diagnostics;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using Debug = UnityEngine.Debug;

namespace WELDAZO.Terraria.Tests
{
    /// <summary>
    /// Play test base.
    /// </summary>
    public abstract class PlayTestBase : IComparable<PlayTestBase>
    {
        /// <summary>
        /// The name of the class.
        /// </summary>
        string _name;

        /// <summary>
        /// The class counter.
        /// </summary>
        int _classCounter;

        /// <summary>
        /// The test counter.
        /// </summary>
        int _testCounter;

        /// <summary>
        /// The current test running.
        /// </summary>
        Func<IEnumerator> _currentTest;

        /// <summary>
        /// The stop watch.
        /// </summary>
        Stopwatch _stopWatch;

        /// <summary>
        /// The total time.
        /// </summary>
        TimeSpan _totalTime;

        /// <summary>
        /// Gets the global class counter.
        /// </summary>
        /// <value>The global class counter.</value>
        public static int GlobalClassCounter { get; private set; } = 0;

        /// <summary>
        /// Gets the total tests started.
        /// </summary>
        /// <value>The total tests started.</value>
        public static int TotalTestsStarted { get; private set; } = 0;

        /// <summary>
        /// The total test classes.
        /// </summary>
        static readonly int _totalTestClasses;

        /// <summary>
        /// The total tests.
        /// </summary>
        static readonly int _totalTests;

        /// <summary>
        /// The test logger.
        /// </summary>
        private static TestLogger _testLogger = new TestLogger();

        /// <summary>
        /// Initializes static members of the <see cref="T:WELDAZO.Terraria.Tests.PlayTestBase"/> class.
        /// </summary>
        static PlayTestBase()
        {
            // Runs once, before any fixture. Only concrete subclasses in this assembly are
            // counted, and only public methods marked UnityTest, so plain Test methods are not in
            // the totals.
            _totalTests = ReflectiveHelper.CountAttributes<PlayTestBase, UnityTestAttribute>();
            _totalTestClasses = ReflectiveHelper.CountDerivedTypes<PlayTestBase>();

            Debug.Log($"Total: test classes: {_totalTestClasses}, tests {_totalTests}");
        }

        /// <summary>
        /// Once before per inhereted test
        /// </summary>
        [OneTimeSetUp]
        public virtual void OneTimeSetUp()
        {
            // The counter is static and shared, so each fixture takes the next ordinal. For
            // example, the third fixture to start logs 003.
            GlobalClassCounter++;
            _classCounter = GlobalClassCounter;
            _name = GetType().Name;
            // Counters are zero-padded to three digits, so 7 prints as 007; values above 999
            // simply print wider.
            Debug.Log($">>> [{_classCounter:000}/{_totalTestClasses:000}/{_totalTests:000}] {_name}: Tests(s) started. <<<");
        }

        /// <summary>
        /// Once after per inhereted test
        /// </summary>
        [OneTimeTearDown]
        public virtual void OneTimeTearDown()
        {
            // _testCounter and _totalTime include only tests that called TestStarted.
            Debug.Log($">>> [{_classCounter:000}/{_totalTestClasses:000}/{_totalTests:000}] {_name}: Tests(s) finished, total {_testCounter} in {_totalTime.TotalSeconds:0.0} second(s). <<<");
        }

        /// <summary>
        /// Setup before each test. Note all the second tests in the test class should use these settings
        /// </summary>
        [SetUp]
        public void SetUp()
        {
            _stopWatch = Stopwatch.StartNew();
            // Cleared so that TearDown reports only tests that call TestStarted during this run.
            _currentTest = null;
        }

        /// <summary>
        /// Setup after each test. Note all the second tests in the test class should use these settings.
        /// </summary>
        [TearDown]
        public void TearDown()
        {
            _stopWatch.Stop();

            // Tests that never called TestStarted are neither logged nor added to _totalTime,
            // although their time is still measured.
            if (_currentTest != null)
            {
                var msg = $">>> [{TotalTestsStarted:000}/{_totalTests:000} ({_classCounter:000}/{_totalTestClasses:000}+{_testCounter:000})] {_name}::{_currentTest.Method.Name}: Test finished in {_stopWatch.Elapsed.TotalSeconds:0.0} second(s). <<<";
                Debug.Log(msg);
                _totalTime += _stopWatch.Elapsed;
                _testLogger.Log(msg);
            }
        }

        /// <summary>
        /// Exceptions occured inside coroutines wouldn't be caught.
        /// so put this method, passing the test method and catch exception at caller.
        /// </summary>
        /// <param name="caller">Test method.</param>
        protected void TestStarted(Func<IEnumerator> caller)
        {
            // Must be set before the message below, which reads the method name. A null caller
            // throws there, after both counters have already been incremented.
            _currentTest = caller;
            _testCounter++;
            TotalTestsStarted++;
            var msg = $">>> [{TotalTestsStarted:000}/{_totalTests:000} ({_classCounter:000}/{_totalTestClasses:000}+{_testCounter:000})] {_name}::{_currentTest.Method.Name}: Test started. <<<";
            Debug.Log(msg);
            _testLogger.Log(msg);
        }

        /// <summary>
        /// Compare by name
        /// </summary>
        /// <returns>The compare to.</returns>
        /// <param name="other">Other.</param>
        public int CompareTo(PlayTestBase other)
        {
            // _name is set only in OneTimeSetUp; before that it is null, and an ordinal compare
            // sorts null before any name. A null other throws.
            return string.Compare(_name, other._name, StringComparison.Ordinal);
        }
    }
}
