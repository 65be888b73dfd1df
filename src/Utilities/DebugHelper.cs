/*
 * Keeps timestamped log lines in a static buffer. It writes them to Dump.txt under
 * PathHelper.SavePath() once 100 have built up, or at once when Dump is called with force.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Utilities
{
    public class DebugHelper
    {
        private const int DumpCount = 100;
        private static List<string> _messages = new List<string>();


        public static void Log(string message, Color color = default(Color))
        {
            // The timestamp is in UTC.
            message = $"{DateTime.UtcNow}: {message}";
            _messages.Add(message);
            Dump();
        }

        public static void Dump(bool force = false)
        {
            var filePath = PathHelper.SavePath() + "/Dump.txt";
            // With fewer than 100 buffered messages, a call without force writes nothing.
            if (!force && _messages.Count < DumpCount) return;
            // This StreamWriter constructor overwrites an existing file, so the file holds only
            // the batch written by the latest dump.
            using (var file = new StreamWriter(filePath))
            {
                foreach (var message in _messages)
                {
                    file.WriteLine(message);
                }
            }
            _messages.Clear();
        }
    }
}
