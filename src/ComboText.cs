/*
 * Sets the English and Russian child labels for a combo name; only "Great" and "Awesome" are
 * matched, so any other string leaves both labels unchanged.
 */
using UnityEngine;

using TMPro;

public class ComboText : MonoBehaviour
{

	public void SetComboText(string combotext)
	{
	// The comparison is exact and case-sensitive.
	if (combotext == "Great")
	{
	Base.getChildObjectByName(gameObject, "text_en").GetComponent<TextMeshPro>().text = "Great";
	Base.getChildObjectByName(gameObject, "text_ru").GetComponent<TextMeshPro>().text =  "Хорошо";

	}

	if (combotext == "Awesome")
	{
	Base.getChildObjectByName(gameObject, "text_en").GetComponent<TextMeshPro>().text = "Awesome";
	Base.getChildObjectByName(gameObject, "text_ru").GetComponent<TextMeshPro>().text =  "Замечательно";

	}
		
	}
}
