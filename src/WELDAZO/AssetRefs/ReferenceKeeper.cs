/*
 * A component that holds a serialized list of Unity objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELDAZO.AssetRefs
{
    public class ReferenceKeeper : MonoBehaviour
    {
        public List<Object> Objects = new List<Object>();
    }
}
