using System;
using System.Linq;
using System.Reflection;

namespace WELDAZO.Terraria.Tests
{
    public static class ReflectiveHelper
    {
        /// <summary>
        /// Counts the derived types.
        /// </summary>
        /// <returns>The derived types.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public static int CountDerivedTypes<T>() where T : class, IComparable<T>
        {
            // Only the assembly that declares T is searched. T itself is excluded because
            // IsSubclassOf is false for the same type.
            return Assembly.GetAssembly(typeof(T)).GetTypes().Count(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T)));
        }

        /// <summary>
        /// Counts the attributes.
        /// </summary>
        /// <returns>The attributes.</returns>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        /// <typeparam name="TAttr">The 2nd type parameter.</typeparam>
        public static int CountAttributes<T, TAttr>() where T : class, IComparable<T>
        {
            // Counts every matching attribute on the public methods that each class exposes,
            // inherited ones included. A concrete subclass of a concrete test class therefore
            // counts its base's tests again.
            return Assembly.GetAssembly(typeof(T)).GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T)))
                .Sum(myType => myType.GetMethods().Sum(m => m.GetCustomAttributes(typeof(TAttr), false).Length));
        }
    }
}
