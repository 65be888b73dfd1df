/*
 * Appends test log lines to the file named by the CUSTOM_LOG_FILE_PATH environment variable, and
 * stays disabled when that variable is unset or empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace WELDAZO.Terraria.Tests
{
    public class TestLogger
    {
        private string _filePath;
        private bool _enabled;

        public TestLogger()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CUSTOM_LOG_FILE_PATH")))
            {
                return;
            }

            _filePath = Helpers.Helper.FixArgsParam(Environment.GetEnvironmentVariable("CUSTOM_LOG_FILE_PATH"));
            _enabled = true;
        }

        public void Log(string msg)
        {
            try
            {
                if (!_enabled)
                {
                    return;
                }

                // Opens and closes the file on every call in append mode, sharing read and write
                // access with other handles.
                using (FileStream fs = File.Open(_filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(msg);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any write failure becomes a Unity warning, so logging cannot throw into a test.
                Debug.LogWarning($"Can't write log file:\n{ex}");
            }
        }
    }
}
