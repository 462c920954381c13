// Stand-in for the Unity engine: UnityEngine.CharacterJoint (held rigid here, as a FixedJoint).
namespace UnityEngine
{
	public class CharacterJoint : Joint { }
}
