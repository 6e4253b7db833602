// Stand-in for the Unity engine: UnityEngine.UI is imported by the scripts but none of its types is used.
namespace UnityEngine.UI
{
	internal class Placeholder { }
}
