/*
 * Shows one HUD goal: the label holds the number of chips still needed, and countall holds the
 * total delivered. AddCount lowers the shown number; when it reaches zero, the label is blanked
 * and, in Normal rounds, a "done" marker is spawned. A blank label parses as 0, so blank means
 * finished. OpenBox and CloseBox switch between the open and closed box visuals.
 */
using UnityEngine;
using TMPro;



public class ChipTask : MonoBehaviour {

	public TypeChip typeChip;
	public int subtypeChip;
	public GameObject done;

	private int countall;

	/// <summary>
	/// Example: a label of "5" with count 2 becomes "3"; with count 5 or more it is blanked. The
	/// IsDone check keeps a second "done" marker from spawning once the label is already blank.
	/// Every call passes count to the boss's life check.
	/// </summary>
	public void AddCount(int count) {
		countall += count;
		int countleft = GetCountChipDiff();
		TextMeshPro chipcounttext = Base.getChildObjectByName(gameObject, "text").GetComponent<TextMeshPro>();
		if (countleft - count > 0) {
			countleft -= count;
			chipcounttext.text = countleft.ToString();
		} else {
			//убираем заголовок задачи когда число спадает с выполняемого значения
			if (!IsDone()) {
				chipcounttext.text = string.Empty;

				if (Base.currentRound().typround == RoundType.Normal) {
					Vector3 postext = Base.getChildObjectByName(gameObject, "textPivot").transform.position;
					GameObject donep = Instantiate(done, postext, Quaternion.identity) as GameObject;
					donep.transform.localScale = gameObject.transform.localScale;
					donep.transform.parent = this.gameObject.transform;
				}
			}
		}

		Base.hudRound().CheckLifeBoss(count);
	}

	/// <summary>
	/// Blank or unparsable text gives 0, which IsDone treats as complete.
	/// </summary>
	public int GetCountChipDiff() {
		string text = System.String.Empty;
		int textint = 0;
		text = Base.getChildObjectByName(gameObject, "text").GetComponent<TextMeshPro>().text;
		try {
			textint = int.Parse(text);
		} catch {
			textint = 0;
		}
		return textint;
	}

	public bool IsDone() {
		if (GetCountChipDiff() == 0) {
			return true;
		}
		return false;
	}

	public int GetCountChipAll() {
		return countall;
	}

	public void OpenBox() {
		Renderer spritebox = Base.getChildObjectByName(gameObject, "sprite").GetComponent<SpriteRenderer>();
		Renderer spriteboxopen = Base.getChildObjectByName(gameObject, "box_open").GetComponent<SpriteRenderer>();
		spritebox.enabled = true;
		spriteboxopen.enabled = true;
		Base.getChildObjectByName(gameObject, "box_close").SetActive(false);
		Base.getChildObjectByName(gameObject, "text").GetComponent<TextMeshPro>().enabled = true;
	}

	public void CloseBox() {
		Renderer spritebox = Base.getChildObjectByName(gameObject, "sprite").GetComponent<SpriteRenderer>();
		Renderer spriteboxopen = Base.getChildObjectByName(gameObject, "box_open").GetComponent<SpriteRenderer>();
		spritebox.enabled = false;
		spriteboxopen.enabled = false;
		Base.getChildObjectByName(gameObject, "box_close").SetActive(true);
		Base.getChildObjectByName(gameObject, "text").GetComponent<TextMeshPro>().enabled = false;
	}

	/// <summary>
	/// Sorting order 10 draws the closed box above other sprites, and DownOrderBox returns it to 0.
	/// </summary>
	public void UpOrderBox() {
		Base.getChildObjectByName(gameObject, "box_close").GetComponent<SpriteRenderer>().sortingOrder = 10;
	}

	public void DownOrderBox() {
		Base.getChildObjectByName(gameObject, "box_close").GetComponent<SpriteRenderer>().sortingOrder = 0;
	}
}
