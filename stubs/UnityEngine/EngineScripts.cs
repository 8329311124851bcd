// Stand-in for the Unity 4 player loop (not a Unity type): how scripts are reached. Messages are
// found by name through reflection at any access level, as Unity does; coroutines are stepped in
// the frame's phases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public static void ReportException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static class Messages
		{
			const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			static readonly Dictionary<string, List<MethodInfo>> cache = new Dictionary<string, List<MethodInfo>>();

			// The methods of that name, the most derived first, one per parameter count.
			internal static List<MethodInfo> Find(Type type, string name)
			{
				string key = type.AssemblyQualifiedName + ":" + name;
				List<MethodInfo> found;
				if (cache.TryGetValue(key, out found))
					return found;
				found = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Declared))
					{
						if (m.Name != name || m.IsGenericMethodDefinition)
							continue;
						int count = m.GetParameters().Length;
						if (!found.Exists(f => f.GetParameters().Length == count))
							found.Add(m);
					}
				cache[key] = found;
				return found;
			}

			static MethodInfo Match(Type type, string name, object[] args)
			{
				foreach (MethodInfo m in Find(type, name))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != args.Length)
						continue;
					bool ok = true;
					for (int i = 0; i < ps.Length && ok; i++)
						ok = Accepts(ps[i].ParameterType, args[i]);
					if (ok)
						return m;
				}
				return null;
			}

			static bool Accepts(Type parameterType, object arg)
			{
				if (arg == null)
					return !parameterType.IsValueType;
				return parameterType.IsInstanceOfType(arg) || (parameterType.IsPrimitive && arg is IConvertible);
			}

			static object[] Convert(MethodInfo m, object[] args)
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] converted = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
				{
					Type pt = ps[i].ParameterType;
					converted[i] = args[i] == null || pt.IsInstanceOfType(args[i]) ? args[i] : System.Convert.ChangeType(args[i], pt);
				}
				return converted;
			}

			internal static bool Has(MonoBehaviour mb, string name)
			{
				return Find(mb.GetType(), name).Count > 0;
			}

			// Calls the method with these arguments; a method returning IEnumerator runs as a coroutine.
			internal static bool Send(MonoBehaviour mb, string name, params object[] args)
			{
				MethodInfo m = Match(mb.GetType(), name, args);
				if (m == null)
					return false;
				Invoke(mb, m, Convert(m, args));
				return true;
			}

			// SendMessage's rule: the value goes to a method that takes one parameter, or is dropped
			// for one that takes none.
			internal static bool SendWithOptionalArgument(MonoBehaviour mb, string name, object value)
			{
				if (Send(mb, name, value))
					return true;
				return Send(mb, name);
			}

			internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
			{
				object[] args = value == null ? new object[0] : new object[] { value };
				MethodInfo m = Match(mb.GetType(), name, args);
				if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
					return null;
				try
				{
					return (IEnumerator)m.Invoke(mb, Convert(m, args));
				}
				catch (Exception e)
				{
					ReportException(e);
					return null;
				}
			}

			static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
			{
				object result;
				try
				{
					result = m.Invoke(mb, args);
				}
				catch (Exception e)
				{
					ReportException(e);
					return;
				}
				IEnumerator routine = result as IEnumerator;
				if (routine != null && !mb.destroyed)
					Coroutines.Start(mb, routine, null);
			}
		}

		internal static class Coroutines
		{
			internal const int AfterUpdate = 0, EndOfFrame = 2, AfterFixedUpdate = 4;
			const int NextFrame = 0, Seconds = 1, Nested = 3;
			static readonly List<Coroutine> running = new List<Coroutine>();

			internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName)
			{
				if (mb.destroyed || !mb.gameObject.activeInHierarchy)
				{
					LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
					return null;
				}
				Coroutine co = new Coroutine();
				co.owner = mb;
				co.routine = routine;
				co.methodName = methodName;
				running.Add(co);
				Step(co);
				return co;
			}

			static void Step(Coroutine co)
			{
				if (co.done)
					return;
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					ReportException(e);
					more = false;
				}
				if (co.done)
					return;
				if (!more)
				{
					Finish(co);
					return;
				}
				object yielded = co.routine.Current;
				co.resumeAfterFrame = Time.frameCount;
				co.waitingFor = null;
				// Only WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate and an unfinished
				// Coroutine get a special wait in this stub. Any other yielded value, such as a
				// WWW or an AsyncOperation, resumes on the next frame. Unity instead holds the
				// coroutine until those finish.
				if (yielded is WaitForSeconds)
				{
					co.wait = Seconds;
					co.resumeAtTime = Time.time + ((WaitForSeconds)yielded).seconds;
				}
				else if (yielded is WaitForEndOfFrame)
					co.wait = EndOfFrame;
				else if (yielded is WaitForFixedUpdate)
					co.wait = AfterFixedUpdate;
				else if (yielded is Coroutine && !((Coroutine)yielded).done)
				{
					co.wait = Nested;
					co.waitingFor = (Coroutine)yielded;
					co.waitingFor.parent = co;
				}
				else
					co.wait = NextFrame;
			}

			static void Finish(Coroutine co)
			{
				co.done = true;
				Coroutine parent = co.parent;
				if (parent != null && !parent.done && parent.waitingFor == co)
					Step(parent);
			}

			internal static void Run(int phase)
			{
				foreach (Coroutine co in running.ToArray())
				{
					if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
						continue;
					bool due;
					if (phase == AfterUpdate)
						due = (co.wait == NextFrame && Time.frameCount > co.resumeAfterFrame)
							|| (co.wait == Seconds && Time.frameCount > co.resumeAfterFrame && Time.time >= co.resumeAtTime)
							|| (co.wait == Nested && co.waitingFor.done);
					else
						due = co.wait == phase;
					if (due)
						Step(co);
				}
			}

			internal static void Stop(MonoBehaviour mb, string methodName)
			{
				foreach (Coroutine co in running)
					if (co.owner == (object)mb && co.methodName == methodName)
						co.done = true;
			}

			internal static void StopAll(MonoBehaviour mb)
			{
				foreach (Coroutine co in running)
					if (co.owner == (object)mb)
						co.done = true;
			}

			internal static void Prune()
			{
				running.RemoveAll(co => co.done);
			}

			internal static void Clear()
			{
				running.Clear();
			}
		}
	}
}
