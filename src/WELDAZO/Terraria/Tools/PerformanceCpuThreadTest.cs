/*
 * Measures how extra busy threads slow down a fixed CPU task on the main thread, to suggest how
 * many parallel threads the device tolerates. A button starts a coroutine that sizes the task to
 * take at least 300 ms, then times it with no extra threads as a reference. It then adds one
 * endlessly looping background thread at a time, up to five, and times the task again after each.
 * PerformanceCpuThreadResult turns each set of five timings into a mean and spread. Results go to
 * the log and a UI text, and the extra threads are aborted at the end or on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace WELDAZO.Terraria.Tools
{
	public class PerformanceCpuThreadResult
	{
		public PerformanceCpuThreadResult( long[] durations )
		{
			Durations = durations;
			Mid = CalculateMid();
			// Sko is the population standard deviation. For example, durations 300, 310, 290, 300,
			// 300 give Mid 300 and Sko sqrt(200 / 5) ≈ 6.3. An empty array gives NaN for both,
			// since 0 is divided by 0 in float.
			Sko = CalculateSko( Mid );
		}

		public long[] Durations { get; }
		public float Mid { get; }
		public float Sko { get; }

		public override string ToString()
		{
			return string.Format( "PerformanceCpuThreadResult: points = {0}, Mid = {1}, Sko = {2}", Durations.Length, Mid, Sko );
		}

		private float CalculateMid()
		{
			return Durations.Sum() * 1f / Durations.Length;
		}

		private float CalculateSko( float mid )
		{
			return Mathf.Sqrt( Durations.Sum( t => Mathf.Pow( t - mid, 2 ) ) * 1f / Durations.Length );
		}
	}

	public class PerformanceCpuThreadTester : MonoBehaviour
	{
		private const long MinTestTaskDuration = 300;
		private const int TestTaskAttempts = 5;

		private readonly Stopwatch _stopwatch = new Stopwatch();
		private readonly List<Thread> _threads = new List<Thread>();

		private bool _testInProgress;

		public Button StartTest;
		public Text Result;

		public int RecomendedCountOfThreads;
		public int CriticalCountOfThreads;

		private void Awake()
		{
			StartTest.onClick.AddListener( OnStartTestClicked );
		}

		private void OnDestroy()
		{
			StopThreads();
		}

		private void OnStartTestClicked()
		{
			// Ignores clicks while a run is active. The flag is cleared only at the end of
			// TestRoutine.
			if ( _testInProgress )
				return;

			_testInProgress = true;
			StartCoroutine( TestRoutine() );
		}

		private IEnumerator TestRoutine()
		{
			Result.text = string.Empty;

			RecomendedCountOfThreads = 0;
			CriticalCountOfThreads = 0;

			var count = GetIterationsCount();

			// Yielding between steps lets a frame pass so the UI can update, since each MakeTest
			// blocks the main thread for five timed runs.
			yield return null;

			var etalon = MakeTest( count );
			Log( string.Format( "{0} running: {1}", _threads.Count, etalon ) );

			yield return null;

			// Stops after five added threads, or as soon as the critical count is found. If
			// neither limit is crossed, both counts stay 0.
			for ( int i = 0; i < TestTaskAttempts && CriticalCountOfThreads == 0; i++ )
			{
				AddParallelThread();

				yield return null;

				var result = MakeTest( count );
				Log( string.Format( "{0} running: {1}", _threads.Count, result ) );

				if ( RecomendedCountOfThreads == 0 )
				{
					// Relative slowdown against the reference. For example, a reference Mid of 300
					// ms and a Mid of 360 ms give 0.2, which is above 0.15, so the recommended
					// count becomes the number of added threads before this one.
					var allowedLag = ( result.Mid - etalon.Mid ) / etalon.Mid;
					if ( allowedLag > 0.15f )
						RecomendedCountOfThreads = _threads.Count - 1;
				}

				if ( CriticalCountOfThreads == 0 )
				{
					var allowedLag = ( result.Mid - etalon.Mid ) / etalon.Mid;
					if ( allowedLag > 0.3f )
						CriticalCountOfThreads = _threads.Count - 1;
				}

				yield return null;
			}

			Log( string.Format( "Count of threads (on {0} iterations): recomended = {1}, critical = {2}", count, RecomendedCountOfThreads, CriticalCountOfThreads ) );
			yield return null;
			StopThreads();
			_testInProgress = false;
		}

		private int GetIterationsCount()
		{
			// The count is multiplied by ten before each timing, so the first measured run uses
			// 10000 iterations. Growth stops at the first run that takes at least 300 ms.
			var count = 1000;
			var duration = (long)0;

			while ( duration < MinTestTaskDuration )
			{
				count *= 10;
				duration = TestTask( count );
			}

			return count;
		}

		private void TestCalculation( int a )
		{
			var b = a * a;
			var c = Mathf.Sqrt( b );
		}

		private long TestTask( int count )
		{
			_stopwatch.Reset();
			_stopwatch.Start();

			for ( var i = 0; i < count; i++ )
				TestCalculation( i );

			_stopwatch.Stop();

			return _stopwatch.ElapsedMilliseconds;
		}

		private PerformanceCpuThreadResult MakeTest( int iterationCount )
		{
			var points = new long[TestTaskAttempts];

			for ( var i = 0; i < TestTaskAttempts; i++ )
				points[i] = TestTask( iterationCount );

			return new PerformanceCpuThreadResult( points );
		}

		private void AddParallelThread()
		{
			// Background threads do not keep the process alive. Each one spins until StopThreads
			// aborts it.
			var thread = new Thread( InfinityLoop ) { IsBackground = true };
			thread.Start();
			_threads.Add( thread );
		}

		private void InfinityLoop()
		{
			while ( true )
				TestCalculation( 100 );
		}

		private void StopThreads()
		{
			foreach ( var thread in _threads )
			{
				thread.Abort();
			}

			_threads.Clear();
		}

		private void Log( string message )
		{
			Debug.Log( message );
			Result.text += string.Format( "{0}{1}", message, Environment.NewLine );
		}
	}
}
