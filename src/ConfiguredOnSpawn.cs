/*
 * Base for behaviours that are configured right after spawning: subclasses expose parameter count,
 * names and types by index, and Initialise throws when given fewer arguments than that count.
 */
using System;
using FullInspector;

public abstract class ConfiguredOnSpawn : BaseBehavior {

    public abstract Type GetConfigurationParameterType(int paramIndex);

    public abstract string GetConfigurationParameterName(int paramIndex);

    public abstract int ConfigurationParametersCount { get; }

    public virtual void Initialise(params object[] args) {
        if (args.Length < ConfigurationParametersCount) {
            throw new ArgumentException(string.Format("Parameters are less than expected! Cannot initialise {0}.", name));
        }
    }
}
