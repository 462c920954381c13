// Stand-in for FMOD Studio's Unity integration (FMOD_StudioSystem): makes event instances by path and
// keeps the live ones, so the host and tests can see what sounds.
using System.Collections.Generic;
using UnityEngine;

public class FMOD_StudioSystem : MonoBehaviour
{
	static FMOD_StudioSystem _instance;

	/// <summary>Made on first use and kept across scene loads.</summary>
	public static FMOD_StudioSystem instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("FMOD_StudioSystem");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<FMOD_StudioSystem>();
			}
			return _instance;
		}
	}

	/// <summary>Instances made and not yet released.</summary>
	public readonly List<FMOD.Studio.EventInstance> live = new List<FMOD.Studio.EventInstance>();

	/// <summary>The path of every event started, one-shots included, in order.</summary>
	public readonly List<string> started = new List<string>();

	public FMOD.Studio.EventInstance GetEvent(string path)
	{
		FMOD.Studio.EventInstance e = new FMOD.Studio.EventInstance(this, path);
		live.Add(e);
		return e;
	}

	public void PlayOneShot(string path, Vector3 position)
	{
		FMOD.Studio.EventInstance e = GetEvent(path);
		e.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes(position));
		e.start();
		e.release();
	}
}
