using UnityEngine;
using TMPro;

/// <summary>
/// A floating text ("+5") on the object's TextMeshPro, shown and then faded out.
/// </summary>
public class TextFade : MonoBehaviour
{
	public void SetText(string text)
	{
		GetComponent<TextMeshPro>().text = text;
	}

	public void FadeTextInOut()
	{
		GetComponent<TextMeshPro>().enabled = true;
		Invoke("FadeOut", 1f);
	}

	void FadeOut()
	{
		GetComponent<TextMeshPro>().enabled = false;
	}
}
