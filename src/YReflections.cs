/*
 * Reflection helpers: cached Type handles, a scan for subclasses of a type, call-stack strings for
 * logging, merging the values several objects share into one target, and copying one component's
 * members onto another. The Types cache feeds the type checks in SetPublicMembersInCommon. Both
 * AddComponent overloads build on GetCopyOf, so changing how it matches types changes them too.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using System.Text;

public static class YReflections {
	/// <summary>
	/// Runs typeof once, in the static constructor, so the comparison chains below test against
	/// stored Type objects.
	/// </summary>
	public static class Types {
		static Types () {
			Int = typeof(int);
			Uint = typeof(uint);
			Float = typeof(float);
			Bool = typeof(bool);
			String = typeof(string);
			Enum = typeof(Enum);
			UnityObject = typeof(UnityEngine.Object);
			UnityColor = typeof(Color);
			UnityMonobehaviour = typeof(MonoBehaviour);
			Vector2 = typeof(Vector2);
			Vector3 = typeof(Vector3);
			Vector4 = typeof(Vector4);
		}
		public static Type Int { get; private set; }
		public static Type Uint { get; private set; }
		public static Type Float { get; private set; }
		public static Type Bool { get; private set; }
		public static Type String { get; private set; }
		public static Type Enum { get; private set; }
		public static Type UnityObject { get; private set; }
		public static Type UnityColor { get; private set; }
		public static Type UnityMonobehaviour { get; private set; }
		public static Type Vector2 { get; private set; }
		public static Type Vector3 { get; private set; }
		public static Type Vector4 { get; private set; }
	}

	/// <summary>
	/// Lists every class in T's own assembly that is assignable to T, including T itself when it is
	/// concrete; abstract classes appear only when ignoreAbstract is false. Each key is the full
	/// type name, and each value adds the assembly's full name to give the assembly-qualified form.
	/// Classes in other assemblies are never found.
	/// </summary>
	public static void GetInheritingClassesNames<T> (out KeyValuePair<string, string>[] classes, bool ignoreAbstract = true) where T : class {
		Type tType = typeof(T);
		classes =
			tType.Assembly.GetTypes()
				.Where(t => t.IsClass && (!ignoreAbstract || !t.IsAbstract) && !t.IsInterface && tType.IsAssignableFrom(t))
				.Select(s => new KeyValuePair<string, string> (s.ToString(), s.ToString() + ", " + tType.Assembly.FullName))
				.ToArray<KeyValuePair<string, string>>();
	}

	/// <summary>
	/// Builds a chain such as "CallerLog: A.Run() -&gt; B.Tick()", outermost caller first. Frame 0
	/// is this method, so frames 1 to stackTraceSteps are read, with the count clamped to between 1
	/// and FrameCount - 1. Pushing the frames onto a stack and popping them reverses the order:
	/// with steps 2, frame 1 is the direct caller B and frame 2 is its caller A, so A is printed
	/// first.
	/// </summary>
	public static string GetCallerLog (int stackTraceSteps = 1) {
		if (stackTraceSteps < 1) {
			stackTraceSteps = 1;
		}
		StackTrace stackTrace = new StackTrace();
		if (stackTraceSteps >= stackTrace.FrameCount) {
			stackTraceSteps = stackTrace.FrameCount - 1;
		}

		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("CallerLog: ");
		
		Stack<StackFrame> stackFrames = new Stack<StackFrame> ();
		for (int i = 1; i <= stackTraceSteps; ++i) {
			stackFrames.Push( stackTrace.GetFrame(i) );
		}
		
		while (stackFrames.Count > 0) {
			StackFrame frame = stackFrames.Pop();
			MethodBase methodInfo = frame.GetMethod();
			stringBuilder.Append(methodInfo.DeclaringType);
			stringBuilder.Append(".");
			stringBuilder.Append(methodInfo.Name);
			stringBuilder.Append("()");

			if (stackFrames.Count > 0) {
				stringBuilder.Append(" -> ");
			}
		}

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns "Type.Method" for the frame upwardSteps above this one, where 1 is the direct
	/// caller. GetFrame gives null past the end of the stack, and that case returns "Null". The dot
	/// is written even when the declaring type is null.
	/// </summary>
	public static string GetMethodName (int upwardSteps = 1, bool includeClassType = true) {
		StackTrace stackTrace = new StackTrace();
		StackFrame stackFrame = stackTrace.GetFrame(upwardSteps);
		if (stackFrame != null) {
			StringBuilder sb = new StringBuilder();
			if (includeClassType) {
				Type declaringType = stackFrame.GetMethod().DeclaringType;
				if (declaringType != null) {
					sb.Append(declaringType.Name);
				}
				sb.Append(".");
			}
			sb.Append(stackFrame.GetMethod().Name);
			return sb.ToString();
		} else {
			return "Null";
		}
	}

	/// <summary>
	/// Merges many objects into one target. Each public read-write property and each public
	/// instance field first takes items[0]'s value and is then compared with the other items. On
	/// the first mismatch the member is reset and its name is added to differentMembers, if that
	/// list is given. items must hold at least one element. Only bool, enum, float, int, string,
	/// uint and Color members are compared; members of other types keep items[0]'s value and are
	/// never reported.
	/// </summary>
	public static void SetPublicMembersInCommon<T> (ref T itemToSet, T[] items, ref List<string> differentMembers) where T : class {
		if (itemToSet != null && items != null) {

			Type _type = typeof(T);

			FieldInfo[] _publicFields = _type.GetFields();

			PropertyInfo[] _publicProperties = _type.GetProperties();

			for (int pi = 0; pi < _publicProperties.Length; ++pi) {
				
				PropertyInfo prop = _publicProperties[pi];
				
				// Properties without both a getter and a setter are skipped, so they neither take
				// a value nor get reported.
				if (prop.CanRead && prop.CanWrite) { // Get and Set

					// Initialise to first item:
					object _obj = prop.GetValue(items[0], null);
					prop.SetValue(itemToSet, _obj, null);
					
					Type _propType = prop.PropertyType;
					
					// Compare each field with the first one:
					for (int i = 1; i < items.Length; ++i) {

						T monoTmp = items[i];
						
						// Example: Speed floats of 1, 1 and 2 mismatch at index 2, so Speed is
						// reset and listed once; break stops comparing that member.
						if (_propType == YReflections.Types.Bool) {
							if ((bool)prop.GetValue(monoTmp, null) != (bool)prop.GetValue(itemToSet, null)) {
								prop.SetValue(itemToSet, null, null);
								if (differentMembers != null)
									differentMembers.Add(prop.Name);
								break;
							}
						} else if (_propType.IsEnum) {
							Enum e1 = (System.Enum)prop.GetValue(monoTmp, null);
							Enum e2 = (System.Enum)prop.GetValue(itemToSet, null);
							if (!e1.Equals (e2)) {
								prop.SetValue(itemToSet, null, null);
								if (differentMembers != null)
									differentMembers.Add(prop.Name);
								break;
							}
						} else if (_propType == YReflections.Types.Float) {
							if (!Mathf.Approximately((float)prop.GetValue(monoTmp, null), (float)prop.GetValue(itemToSet, null))) {
								prop.SetValue(itemToSet, null, null);
								if (differentMembers != null)
									differentMembers.Add(prop.Name);
								break;
							}
						} else if (_propType == YReflections.Types.Int) {
							if ((int)prop.GetValue(monoTmp, null) != (int)prop.GetValue(itemToSet, null)) {
								prop.SetValue(itemToSet, 0, null);
								if (differentMembers != null)
									differentMembers.Add(prop.Name);
								break;
							}
						} else if (_propType == YReflections.Types.String) {
							if ((string)prop.GetValue(monoTmp, null) != (string)prop.GetValue(itemToSet, null)) {
								prop.SetValue(itemToSet, null, null);
								if (differentMembers != null)
									differentMembers.Add(prop.Name);
								break;
							}
						} else if (_propType == YReflections.Types.Uint) {
							if ((uint)prop.GetValue(monoTmp, null) != (uint)prop.GetValue(itemToSet, null)) {
								prop.SetValue(itemToSet, 0u, null);
								if (differentMembers != null)
									differentMembers.Add(prop.Name);
								break;
							}
						} else if (_propType == YReflections.Types.UnityColor) {
							if ((Color)prop.GetValue(monoTmp, null) != (Color)prop.GetValue(itemToSet, null)) {
								prop.SetValue(itemToSet, Color.white, null);
								if (differentMembers != null)
									differentMembers.Add(prop.Name);
								break;
							}
						}
					}
				}
			} // FOR EACH PROPERTY.

			for (int i = 0; i < _publicFields.Length; ++i) {
				
				FieldInfo field = _publicFields[i];

				// Static fields, which GetFields also returns, are left untouched.
				if (field.IsPublic && !field.IsStatic) {
					// Initialise to first item:
					object _obj = field.GetValue(items[0]);
					field.SetValue(itemToSet, _obj);
					
					Type _fieldType = field.FieldType;
					
					// Compare each field with the first one:
					foreach (T monoTmp in items) {

						if (_fieldType == YReflections.Types.Bool) {
							if ((bool)field.GetValue(monoTmp) != (bool)field.GetValue(itemToSet)) {
								// Field resets use false, 0f, 0, 0u and white, while enum and
								// string fields are passed null.
								field.SetValue(itemToSet, false);
								if (differentMembers != null)
									differentMembers.Add(field.Name);
								break;
							}
						} else if (_fieldType.IsEnum) {
							System.Enum e1 = (Enum) field.GetValue(monoTmp);
							System.Enum e2 = (Enum) field.GetValue(itemToSet);

							if (!e1.Equals (e2)) {
								field.SetValue(itemToSet, null);
								if (differentMembers != null)
									differentMembers.Add(field.Name);
								break;
							}
						} else if (_fieldType == YReflections.Types.Float) {
							if (!Mathf.Approximately((float)field.GetValue(monoTmp), (float)field.GetValue(itemToSet))) {
								field.SetValue(itemToSet, 0f);
								if (differentMembers != null)
									differentMembers.Add(field.Name);
								break;
							}
						} else if (_fieldType == YReflections.Types.Int) {
							if ((int)field.GetValue(monoTmp) != (int)field.GetValue(itemToSet)) {
								field.SetValue(itemToSet, 0);
								if (differentMembers != null)
									differentMembers.Add(field.Name);
								break;
							}
						} else if (_fieldType == YReflections.Types.String) {
							if ((string)field.GetValue(monoTmp) != (string)field.GetValue(itemToSet)) {
								field.SetValue(itemToSet, null);
								if (differentMembers != null)
									differentMembers.Add(field.Name);
								break;
							}
						} else if (_fieldType == YReflections.Types.Uint) {
							if ((uint)field.GetValue(monoTmp) != (uint)field.GetValue(itemToSet)) {
								field.SetValue(itemToSet, 0u);
								if (differentMembers != null)
									differentMembers.Add(field.Name);
								break;
							}
						} else if (_fieldType == YReflections.Types.UnityColor) {
							if ((Color)field.GetValue(monoTmp) != (Color)field.GetValue(itemToSet)) {
								field.SetValue(itemToSet, Color.white);
								if (differentMembers != null)
									differentMembers.Add(field.Name);
								break;
							}
						}
					} // FOREACH ITEM!
				}
			} // FOR EACH FIELD!
		}
	}
	
	/// <summary>
	/// Copies every writable property and every field, public or not and instance or static, from
	/// other onto component, and returns component for chaining. The runtime types must be equal,
	/// not just assignable; otherwise the mismatch is logged and null is returned. These reflection
	/// calls don't return private members declared in base classes, so those are not copied.
	/// </summary>
	public static T GetCopyOf<T> (this T component, T other) where T : Component {
		Type type = component.GetType();
		if (type != other.GetType()) {
			UnityEngine.Debug.LogError("Type mis-match " + type + " -> " + other.GetType());
			return null;
		}
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		PropertyInfo[] pinfos = type.GetProperties(flags);
		foreach (var pinfo in pinfos) {
			if (pinfo.CanWrite) {
				// A throwing setter is logged with its property type and skipped, so the copy
				// continues; the field assignments below have no such guard.
				try {
					pinfo.SetValue(component, pinfo.GetValue(other, null), null);
				}
				catch {
					UnityEngine.Debug.LogError("Cant copy element of type " + pinfo.PropertyType);
				}
			}
		}
		FieldInfo[] finfos = type.GetFields(flags);
		foreach (var finfo in finfos) {
			finfo.SetValue(component, finfo.GetValue(other));
		}
		
		return component;
	}
	
	/// <summary>
	/// Adds a new T to go and fills it from toAdd. If toAdd's runtime type is a subclass of T,
	/// GetCopyOf's exact type check fails and null is returned, although the component has already
	/// been added.
	/// </summary>
	public static T AddComponent<T> (this GameObject go, T toAdd) where T : Component {
		return go.AddComponent<T>().GetCopyOf(toAdd);
	}

	/// <summary>
	/// Uses toAdd's runtime type, so the added component matches it and the type check passes.
	/// </summary>
	public static Component AddComponent (this GameObject go, Component toAdd) {
		return go.AddComponent(toAdd.GetType()).GetCopyOf(toAdd);
	}
}
