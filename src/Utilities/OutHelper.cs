/*
 * Per-type static field, with one copy per thread because of ThreadStatic.
 */
using System;

namespace Utilities
{
    public static class OutHelper<T>
    { 
        /// <summary>
        /// No initializer is needed here, since a ThreadStatic initializer would run only on the
        /// first thread; every thread starts from the type's default.
        /// </summary>
        [ThreadStatic]
        public static T Ignored;
    }
}
