/*
 * Unit tests for the helper library: reflection lookups and member merging, component copying,
 * immediate-mode GL drawing, and the Full Inspector configuration types. Each test builds its own
 * inputs. The copy and drawing tests reset the engine first, and the drawing test clears
 * GL.Batches between shapes so each block counts only its own batches.
 */
using System.Collections.Generic;
using System.Linq;
using FullInspector;
using FullInspector.Internal;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Holds one public field and one private field reached only through a property, so a copy has
    /// to take both fields and properties to carry Secret over.
    /// </summary>
    public class Holder : MonoBehaviour
    {
        public int Value;
        private string secret;

        public string Secret { get { return secret; } set { secret = value; } }
    }

    /// <summary>
    /// Mixes fields and properties of value, string and enum types so the merge test covers both
    /// member kinds; DayOfWeek defaults to Sunday.
    /// </summary>
    public class Item
    {
        public int A;
        public float B;
        public string C;
        public System.DayOfWeek E;

        public bool D { get; set; }
        public System.DayOfWeek F { get; set; }
    }

    public class LibraryTests
    {
        [Fact]
        public void ReflectionsFindTypesCallersAndMembers()
        {
            Assert.Equal(typeof(Vector3), YReflections.Types.Vector3);
            Assert.Equal(typeof(Object), YReflections.Types.UnityObject);
            KeyValuePair<string, string>[] classes;
            // Only PlayerController is expected to derive from YBehaviour here; each pair holds
            // the simple name as key and an assembly-qualified name as value.
            YReflections.GetInheritingClassesNames<YBehaviour>(out classes);
            Assert.Equal(new[] { "PlayerController" }, classes.Select(c => c.Key));
            Assert.StartsWith("PlayerController, Assembly-CSharp", classes[0].Value);
            Assert.Equal("CallerLog: Tests.LibraryTests.ReflectionsFindTypesCallersAndMembers()", YReflections.GetCallerLog());
            Assert.Equal("LibraryTests.ReflectionsFindTypesCallersAndMembers", YReflections.GetMethodName());
            // A frame depth beyond the call stack yields the text Null rather than an exception.
            Assert.Equal("Null", YReflections.GetMethodName(1000));

            var common = new Item();
            var different = new List<string>();
            // A and C match in both items and are copied. B (2 vs 3), D (true vs false), E (Friday
            // vs Sunday) and F (Monday vs Sunday) differ, so they stay at their defaults and are
            // named in different, properties D and F before fields B and E.
            YReflections.SetPublicMembersInCommon(ref common, new[] { new Item { A = 1, B = 2f, C = "x", D = true, E = System.DayOfWeek.Friday, F = System.DayOfWeek.Monday }, new Item { A = 1, B = 3f, C = "x" } }, ref different);
            Assert.Equal(1, common.A);
            Assert.Equal(0f, common.B);
            Assert.Equal("x", common.C);
            Assert.False(common.D);
            Assert.Equal(System.DayOfWeek.Sunday, common.E);
            Assert.Equal(System.DayOfWeek.Sunday, common.F);
            Assert.Equal(new[] { "D", "F", "B", "E" }, different);
        }

        [Fact]
        public void CopiesTakeEveryFieldAndProperty()
        {
            Debug.Quiet = true;
            Engine.Reset();
            var source = new GameObject("Source", typeof(Holder)).GetComponent<Holder>();
            source.Value = 7;
            source.Secret = "s";
            var target = new GameObject("Target");
            // The extension copy adds a new Holder on target and fills it from source, including
            // the private string behind Secret.
            var copy = target.AddComponent(source);
            Assert.Equal(7, copy.Value);
            Assert.Equal("s", copy.Secret);
            Assert.Same(target, copy.gameObject);
            // The Component-typed overload copies as well, but returns a Component that must be
            // cast back.
            Assert.Equal(7, ((Holder)target.AddComponent((Component)source)).Value);
            // Copying from a Transform onto a Holder gives null.
            Assert.Null(copy.GetCopyOf<Component>(source.transform));
        }

        [Fact]
        public void RenderingDrawsThroughGLWithTheColouredMaterial()
        {
            Engine.Reset();
            // Centre (1,1,2) with width 2 and height 4 spans x 0 to 2 and y -1 to 3 at z 2, giving
            // the four vertices asserted below.
            YRendering.DrawQuad(new Vector3(1f, 1f, 2f), 2f, 4f, Color.red, false);
            GL.Batch quad = GL.Batches.Single();
            Assert.Equal(GL.QUADS, quad.Mode);
            Assert.Equal(Color.red, quad.Color);
            Assert.Equal("Hidden/Internal-Colored", quad.Material.shader.name);
            Assert.Equal(new[] { new Vector3(0f, -1f, 2f), new Vector3(0f, 3f, 2f), new Vector3(2f, 3f, 2f), new Vector3(2f, -1f, 2f) }, quad.Vertices);

            GL.Batches.Clear();
            YRendering.DrawCircle(Vector3.zero, 1f, 7, Color.white, false);
            // A segment count of 7 gives 8 triangles. The third vertex of the first lies at 45
            // degrees (2π/8), and the last closes back at angle 0.
            Assert.Equal(8, GL.Batches.Count);
            Assert.All(GL.Batches, b => Assert.Equal(GL.TRIANGLES, b.Mode));
            Assert.Equal(new Vector3(Mathf.Cos(Mathf.PI / 4f), Mathf.Sin(Mathf.PI / 4f)), GL.Batches[0].Vertices[2]);
            Assert.Equal(new Vector3(1f, 0f), GL.Batches[7].Vertices[2]);
            // The quad and the circle share one coloured material instance.
            Assert.Same(quad.Material, GL.Batches[0].Material);

            GL.Batches.Clear();
            YRendering.DrawWedge(Vector3.zero, new Vector3(2f, 0f), 90f, Quaternion.identity, Color.white, 3);
            // A 90-degree wedge along (2,0) gives 6 two-vertex batches from the centre, spanning
            // -45 to +45 degrees at radius 2. The first and last end points are therefore (√2,
            // -√2) and (√2, √2).
            Assert.Equal(6, GL.Batches.Count);
            // 2·sin 45° = √2, the coordinate of a radius-2 point at ±45 degrees.
            float half = Mathf.Sqrt(2f);
            Assert.Equal(new[] { Vector3.zero, new Vector3(half, -half) }, GL.Batches[0].Vertices);
            Assert.Equal(new[] { Vector3.zero, new Vector3(half, half) }, GL.Batches[5].Vertices);

            GL.Batches.Clear();
            // The final true argument draws the outline as one LINES batch, with each edge as its
            // own vertex pair.
            YRendering.DrawTriangle(Vector3.zero, Vector3.right, Vector3.up, Color.white, true);
            Assert.Equal(GL.LINES, GL.Batches.Single().Mode);
            Assert.Equal(new[] { Vector3.zero, Vector3.right, Vector3.right, Vector3.up, Vector3.up, Vector3.zero }, GL.Batches.Single().Vertices);
        }

        [Fact]
        public void FullInspectorGlueSetsItsFoldersAndNamesTheSerializers()
        {
            // These are the paths Full Inspector reads for its install and generated-code folders.
            Assert.Equal("Assets/Standard Assets/FullInspector2/", fiSettings.RootDirectory);
            Assert.Equal("Assets/FullInspector2_Generated/", fiSettings.RootGeneratedDirectory);
            fiILoadedSerializers serializers = new fiLoadedSerializers();
            Assert.Equal(typeof(FullInspector.Serializers.FullSerializer.FullSerializerMetadata), serializers.DefaultSerializerProvider);
            // Exactly two serializer providers are loaded, and FullSerializer is both listed first
            // and the default.
            Assert.Equal(new[] { "FullSerializerMetadata", "JsonNetMetadata" }, serializers.AllLoadedSerializerProviders.Select(t => t.Name));
            // Each non-generic shorthand type closes its generic base over
            // FullSerializerSerializer.
            Assert.True(typeof(BaseBehavior<FullSerializerSerializer>).IsAssignableFrom(typeof(UIWinnerText)));
            Assert.True(typeof(BaseScriptableObject<FullSerializerSerializer>).IsAssignableFrom(typeof(BaseScriptableObject)));
            Assert.True(typeof(SharedInstance<int, FullSerializerSerializer>).IsAssignableFrom(typeof(SharedInstance<int>)));
            Assert.True(typeof(fiPropertyDrawerMonoBehaviorContainer<AudioTool.AudioBankField>).IsAssignableFrom(typeof(FullInspector.Generated.Generated_AudioTool_AudioBankField_MonoBehaviourStorage)));
        }
    }
}
