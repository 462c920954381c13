// Stand-in for the FMOD Studio API (FMOD.Studio): event and parameter instances that keep their
// state (path, playing, released, parameter values, 3D position); nothing is played.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
	public enum RESULT { OK }
}

namespace FMOD.Studio
{
	public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

	public struct ATTRIBUTES_3D
	{
		public Vector3 position;
	}

	public class ParameterInstance
	{
		public readonly string name;
		public float value;

		public ParameterInstance(string name) { this.name = name; }

		public RESULT setValue(float v)
		{
			value = v;
			return RESULT.OK;
		}
	}

	public class EventInstance
	{
		readonly FMOD_StudioSystem system;
		public readonly string path;
		public bool playing;
		public bool released;
		public Vector3 position;
		public readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();

		public EventInstance(FMOD_StudioSystem system, string path)
		{
			this.system = system;
			this.path = path;
		}

		public RESULT start()
		{
			playing = true;
			system.started.Add(path);
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			playing = false;
			return RESULT.OK;
		}

		/// <summary>No sound lengths here: a released event counts as finished.</summary>
		public RESULT release()
		{
			released = true;
			playing = false;
			system.live.Remove(this);
			return RESULT.OK;
		}

		/// <summary>The events' parameter lists are not known here, so any name gives a parameter.</summary>
		public RESULT getParameter(string name, out ParameterInstance instance)
		{
			if (!parameters.TryGetValue(name, out instance))
			{
				instance = new ParameterInstance(name);
				parameters[name] = instance;
			}
			return RESULT.OK;
		}

		public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
		{
			position = attributes.position;
			return RESULT.OK;
		}
	}

	public static class UnityUtil
	{
		public static ATTRIBUTES_3D to3DAttributes(GameObject go)
		{
			return to3DAttributes(go.transform.position);
		}

		public static ATTRIBUTES_3D to3DAttributes(Vector3 position)
		{
			ATTRIBUTES_3D a = new ATTRIBUTES_3D();
			a.position = position;
			return a;
		}
	}
}
