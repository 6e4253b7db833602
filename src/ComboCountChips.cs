/*
 * Shows "+count" on the child "textFade" and fades it in and out; count 3 shows "+3".
 */
using UnityEngine;

public class ComboCountChips : MonoBehaviour
{

	public void SetCountComboChips(int count)
	{

	Base.getChildObjectByName(gameObject, "textFade").GetComponent<TextFade>().SetText("+"+count.ToString());

		Base.getChildObjectByName(gameObject, "textFade").GetComponent<TextFade>().FadeTextInOut();

	}

}
