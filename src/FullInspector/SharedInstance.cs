/*
 * Binds Full Inspector's shared instance base to FullSerializerSerializer, leaving only T open.
 */
using FullInspector;
using UnityEngine;

namespace FullInspector {
    public abstract class SharedInstance<T> : FullInspector.SharedInstance<T, FullSerializerSerializer>
    {
    }
}
