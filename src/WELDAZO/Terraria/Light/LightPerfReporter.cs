/*
 * Accumulates named timing samples and draws them every GUI pass as a label in a Unity
 * immediate-mode window. Two buttons flip a static IsCpp flag and clear the collected statistics.
 * AddResult and OnGUI share one static dictionary and lock it for every read and write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace WELDAZO.Terraria.Light
{
    public class LightPerfReporter : MonoBehaviour
    {
        public static bool IsCpp = false;

        /// <summary>
        /// Per name: Item1 holds the summed ticks, Item2 the number of samples, and Item3 the ticks
        /// of the most recent sample.
        /// </summary>
        private static Dictionary<string, Tuple<long, long, long>> results =
            new Dictionary<string, Tuple<long, long, long>>();

        private static Rect LogWindow = new Rect(10, 250, 500, 500);
        private static Rect IsCppButtomRect = new Rect(300, 100, 75, 35);
        private static Rect ClearStatButtomRect = new Rect(400, 100, 100, 35);

        public LightPerfReporter()
        {
        }

        public static void AddResult(string paramName, long ticksElapsed)
        {
            lock (results)
            {
                // An existing entry adds the new sample to the total, bumps the count and replaces
                // the last value. Example: (30, 2, 10) plus 20 becomes (50, 3, 20).
                if (results.ContainsKey(paramName))
                {
                    var existing = results[paramName];
                    var tick = ticksElapsed;
                    var ticks = ticksElapsed + existing.Item1;
                    var count = existing.Item2 + 1;
                    results[paramName] = new Tuple<long, long, long>(ticks, count, tick);
                }
                else
                {
                    results.Add(paramName, new Tuple<long, long, long>(ticksElapsed, 1, ticksElapsed));
                }
            }
        }

        /// <summary>
        /// The buttons are handled before the label is built. A click on clear therefore empties
        /// the list shown in the same pass.
        /// </summary>
        public void OnGUI()
        {
            if (GUI.Button(IsCppButtomRect, IsCpp ? "C++" : "C#"))
            	IsCpp = !IsCpp;

            if (GUI.Button(ClearStatButtomRect, "Clear perf stat"))
            {
                lock (results)
                {
                    results.Clear();
                }
            }

            var logString = new System.Text.StringBuilder();

            lock (results)
            {
                foreach (var result in results)
                {
                    // This is integer division, and the count is always at least 1 because entries
                    // start at 1. Example: 25 ticks over 2 samples averages 12 ticks.
                    var averageTicks = result.Value.Item1 / result.Value.Item2;
                    // Ticks are converted through TimeSpan and rounded to four decimal places of
                    // milliseconds.
                    var averageTime = Math.Round(TimeSpan.FromTicks(averageTicks).TotalMilliseconds, 4);
                    var lastTime = Math.Round(TimeSpan.FromTicks(result.Value.Item3).TotalMilliseconds, 4);

                    logString.Append(result.Key).Append(":\n")
                        .Append("-Avarage time: ").Append(averageTime).Append("ms\n")
                        .Append("-Last time: ").Append(lastTime).Append("ms\n");
                }
            }

            GUI.Label(LogWindow, logString.ToString());
        }
    }
}
