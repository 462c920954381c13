// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, coroutines and their yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal Messages msgs;
		internal bool awoken, started, onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = msgs.Find(methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, value), methodName);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.name == methodName) c.done = true;
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.routine == routine) c.done = true;
		}
		public void StopAllCoroutines() => Engine.StopCoroutines(this);

		public void Invoke(string methodName, float time) =>
			Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, time = Time.timeD + time });
		public void CancelInvoke(string methodName)
		{
			foreach (var i in Engine.invokes) if (ReferenceEquals(i.owner, this) && i.name == methodName) i.cancelled = true;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string name;
		internal bool done, endOfFrame;
		internal int yieldFrame;
		internal double wakeTime;
		internal Coroutine waitFor, parent;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
