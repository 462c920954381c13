// Stand-in for the Unity engine: UnityEngine.FixedJoint.
namespace UnityEngine
{
	public class FixedJoint : Joint { }
}
