// Stand-in for the game engine's MonoBehaviour and coroutine types (UnityEngine 4.x API): scripts, coroutines, timed invokes.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int frame;
		internal double until;
		internal Coroutine wait;
	}

	/// Waits scaled time.
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	/// A pending Invoke or InvokeRepeating (rate 0: once).
	class Invocation {
		internal MonoBehaviour owner;
		internal string name;
		internal double due;
		internal float rate;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine (IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }

		public Coroutine StartCoroutine (string methodName, object value = null) {
			MethodInfo m = EngineHost.Pick(GetType(), methodName, value, 1);
			IEnumerator e = m == null ? null : EngineHost.Invoke(this, m, value) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineHost.StartRoutine(this, e, methodName);
		}

		/// Stops the coroutines of this behaviour started by that name.
		public void StopCoroutine (string methodName) {
			foreach (Coroutine c in EngineHost.routines) if (c.owner == this && c.name == methodName) c.done = true;
		}

		public void Invoke (string methodName, float time) { InvokeRepeating(methodName, time, 0); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			EngineHost.invokes.Add(new Invocation { owner = this, name = methodName, due = Time.now + time, rate = repeatRate });
		}

		public void CancelInvoke () { CancelInvoke(null); }

		/// null: all of this behaviour's invokes.
		public void CancelInvoke (string methodName) {
			foreach (Invocation i in EngineHost.invokes) if (i.owner == this && (methodName == null || i.name == methodName)) i.done = true;
		}

		public static void print (object message) { Debug.Log(message); }
	}
}
