using UnityEngine;
using FullInspector;

/// <summary>
/// Base for components that register themselves in the YObject on their GameObject; a YObject is
/// found or added in Awake.
/// </summary>
[RequireComponent(typeof(YObject))]
public abstract class YBehaviour : FullInspector.BaseBehavior
{
  [SerializeField]
  [HideInInspector]
  YObject yObject;

  [HideInInspector]
  public YObject YObject { get { return yObject; } }

  protected override void Awake()
  {
    base.Awake();

    // The serialized reference set by Reset is used when present; otherwise lookup, then creation.
    if (yObject == null)
    {
      yObject = gameObject.GetComponent<YObject>();
    }
    if (yObject == null)
    {
      yObject = gameObject.AddComponent<YObject>();
    }

    // According to planed implementation this will work like this for gameobject with multiple classes inheriting Foo
    // yObject.FooSomething = FooScript1
    // yObject.FooSomething = FooScript2 
    // And Foo2Scripts wont overwrite first Foo, it'll fail
    if (!yObject.RegisterYBehaviour(this))
    {
    }
  }

  protected virtual void OnDestroy()
  {
    if (!yObject.UnregisterYBehaviour(this))
    {
    }
  }

  protected virtual void Reset()
  {
    yObject = gameObject.GetComponent<YObject>();
  }
}
