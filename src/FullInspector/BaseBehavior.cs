/*
 * Binds Full Inspector's generic base behaviour to FullSerializerSerializer for non-generic
 * subclassing.
 */
using UnityEngine;

namespace FullInspector
{
    public abstract class BaseBehavior : FullInspector.BaseBehavior<FullSerializerSerializer>
    {

    }
}
