/*
 * Attribute storing an integer script execution order given at construction.
 */
using System;

public class ScriptExecutionOrderAttribute : System.Attribute
{
  public int ExecutionOrder;

  public ScriptExecutionOrderAttribute(int executionOrder)
  {
    this.ExecutionOrder = executionOrder;
  }
}
