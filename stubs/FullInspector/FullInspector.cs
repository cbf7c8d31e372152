// Stand-in for Full Inspector: its base classes (plain MonoBehaviour and ScriptableObject here,
// with no custom serialization), its settings and the serializer types the project names.
using System;
using System.Linq;
using UnityEngine;

namespace FullInspector
{
    public abstract class BaseSerializer { }

    public sealed class FullSerializerSerializer : BaseSerializer { }

    public abstract class BaseBehavior<TSerializer> : MonoBehaviour where TSerializer : BaseSerializer
    {
        /// <summary>
        /// Empty here, so no serialized state is restored; Full Inspector's BaseBehavior restores
        /// its state in Awake.
        /// </summary>
        protected virtual void Awake() { }
    }

    public abstract class BaseScriptableObject<TSerializer> : ScriptableObject where TSerializer : BaseSerializer { }

    public abstract class SharedInstance<T, TSerializer> : BaseScriptableObject<TSerializer> where TSerializer : BaseSerializer
    {
        public T Instance;
    }

    /// <summary>Every implementation in the loaded assemblies runs once, when fiSettings is first used.</summary>
    public interface fiSettingsProcessor
    {
        void Process();
    }

    public static class fiSettings
    {
        public static string RootDirectory = "Assets/FullInspector2/";
        public static string RootGeneratedDirectory = "Assets/FullInspector2_Generated/";

        static fiSettings()
        {
            var processors = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetTypes())
                .Where(t => typeof(fiSettingsProcessor).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            foreach (Type type in processors.ToArray())
            {
                ((fiSettingsProcessor)Activator.CreateInstance(type)).Process();
            }
        }
    }
}

namespace FullInspector.Internal
{
    public interface fiILoadedSerializers
    {
        Type DefaultSerializerProvider { get; }

        Type[] AllLoadedSerializerProviders { get; }
    }

    public abstract class fiPropertyDrawerMonoBehaviorContainer<T> : MonoBehaviour
    {
        public T Item;
    }
}

namespace FullInspector.Serializers.FullSerializer
{
    public class FullSerializerMetadata { }
}

namespace FullInspector.Serializers.JsonNet
{
    public class JsonNetMetadata { }
}
