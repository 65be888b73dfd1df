// Stand-in for UnityEngine.TestTools (Unity engine absent): marks play-mode coroutine tests.
using System;

namespace UnityEngine.TestTools
{
    /// <summary>
    /// NUnit builds no tests from this plain attribute, unlike Unity's.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UnityTestAttribute : Attribute
    {
    }
}
