using System;
using FullInspector.Internal;
using FullInspector.Serializers.FullSerializer;
using FullInspector.Serializers.JsonNet;

namespace FullInspector.Internal {
    // preload all of the loaded serializers so that we do not
    // need to use reflection to populate this list.
    public class fiLoadedSerializers : fiILoadedSerializers {
        /// <summary>
        /// The FullSerializer metadata is both the default provider and the first entry in the list
        /// below.
        /// </summary>
        public System.Type DefaultSerializerProvider => typeof(FullInspector.Serializers.FullSerializer.FullSerializerMetadata);
    
        /// <summary>
        /// A new array is built on every access, so callers may change it freely.
        /// </summary>
        public System.Type[] AllLoadedSerializerProviders => new System.Type[] {
            typeof(FullInspector.Serializers.FullSerializer.FullSerializerMetadata),
            typeof(FullInspector.Serializers.JsonNet.JsonNetMetadata)
        };
    
    
    }
}
