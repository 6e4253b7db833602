/*
 * Runs a task box carried in by a randomly chosen character, who walks it to a target point and
 * later walks off to x = -6. CreateAndMoveCharacter has to be called first, since every other
 * method uses the character it creates. The inscene and outscene flags mark the walk-in and
 * walk-out, and the sad pose is ignored while either is set.
 */
using UnityEngine;



public class TaskManualTransporter : MonoBehaviour {
	private GameObject character;
	public GameObject task;
	public int taskcount;

	private bool inscene = false;
	private bool outscene = false;

	void Start() {

	}
	
	void Update() {
		
	}

	public void CreateAndMoveCharacter(Vector3 to) {
		inscene = true;

		GameObject character_pivot = Base.getChildObjectByName(gameObject, "character_manual_pivot");

		// The character is placed at the pivot's position with its world scale and parented to
		// this transporter, so it moves along with it.
		GameObject character_good = Instantiate(Base.hudRound().GetRandomGoodCharacter(), character_pivot.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
		character_good.transform.localScale = character_pivot.transform.lossyScale;
		character_good.transform.parent = this.transform;
		character = character_good;

		UpSortOrder();

		task.GetComponent<ChipTask>().CloseBox();
		// State 7 is set while walking; when the walk-in ends, the box opens, the sort order
		// drops, and State becomes 5.
		character_good.GetComponent<Animator>().SetInteger("State", 7);
		GetComponent<TransporterComp>().MoveTo(to, delegate {
			task.GetComponent<ChipTask>().OpenBox();
			DownSortOrder();
			character_good.GetComponent<Animator>().SetInteger("State", 5);
			inscene = false;
		});
	}

	public void MoveAndDeleteTaskManual() {
		outscene = true;

		UpSortOrder();
		task.GetComponent<ChipTask>().CloseBox();
		character.GetComponent<Animator>().SetInteger("State", 7);
		// Exit point: x = -6 at the current height. The move starts after 0.5 s, and the
		// transporter is destroyed when the move ends.
		Vector3 newpos = new Vector3(-6F, gameObject.transform.position.y, gameObject.transform.position.z);
		GetComponent<TransporterComp>().MoveToWithDelay(newpos, 0.5F, delegate {
			Destroy(this.gameObject);
		});
	}

	/// <summary>
	/// Passes 10 here and -10 in DownSortOrder, so calls are meant to come in pairs.
	/// </summary>
	public void UpSortOrder() {
		task.GetComponent<ChipTask>().UpOrderBox();
		character.GetComponent<CharacterAnim>().ChangeSpritesOrder(10);
	}

	public void DownSortOrder() {
		task.GetComponent<ChipTask>().DownOrderBox();
		character.GetComponent<CharacterAnim>().ChangeSpritesOrder(-10);
	}

	/// <summary>
	/// Ignored while the character is walking in or out.
	/// </summary>
	public void SetCaharacterSad() {
		if (!inscene && !outscene) {
			character.GetComponent<Animator>().SetInteger("State", 9);
		}
	}

	public void SetCaharacterStandIdle() {
		character.GetComponent<Animator>().SetInteger("State", 8);
	}

	public void SetCaharacterJump() {
		character.GetComponent<Animator>().SetInteger("State", 10);
	}
}
