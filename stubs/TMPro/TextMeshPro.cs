// Stand-in for TextMeshPro (TMPro): a text component with its text.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text;
	}
}
