/*
 * Extension method that marks a GameObject to survive scene loads and records it, so that
 * DestroyAll can later remove every object marked this way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utilities
{
    public static class DontDestroyOnLoadManager
    {
        private static List<GameObject> _ddolObjects = new List<GameObject>();

        public static void DontDestroyOnLoad(this GameObject go)
        {
            Object.DontDestroyOnLoad(go);
            _ddolObjects.Add(go);
        }

        public static void DestroyAll()
        {
            foreach (var ddolObject in _ddolObjects)
            {
                // Unity's overloaded equality treats objects that were already destroyed as null,
                // so those are skipped. Destroy itself takes effect at the end of the frame.
                if (ddolObject != null)
                    Object.Destroy(ddolObject);
            }

            _ddolObjects.Clear();
        }
    }
}
