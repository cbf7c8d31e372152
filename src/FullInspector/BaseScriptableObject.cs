/*
 * Binds Full Inspector's generic scriptable object base to FullSerializerSerializer for
 * non-generic subclassing.
 */
using UnityEngine;

namespace FullInspector
{
    public abstract class BaseScriptableObject : FullInspector.BaseScriptableObject<FullSerializerSerializer>
    {

    }
}
