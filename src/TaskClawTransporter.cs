/*
 * Runs a claw that brings a task box onto the HUD and takes it away again, driven by the
 * Animator's integer State (0, 1 or 2). MoveInClawWithBox must come first, because it records the
 * start position that MoveInEnd returns to. After the claw is back, the HUD is told to add the
 * next claw task and the claw destroys itself.
 */
using UnityEngine;



public class TaskClawTransporter : MonoBehaviour {
	public GameObject task;
	public int taskcount;

	private Vector3 startposition;
	private int numtasknext;

	void Start() {
	
	}
	
	void Update() {
	
	}

	public void ResetState() {
		gameObject.GetComponent<Animator>().SetInteger("State", 0);
	}

	public void MoveInClawWithBox(Vector3 to) {
		startposition = gameObject.transform.position;
		task.GetComponent<ChipTask>().CloseBox();
		GetComponent<TransporterComp>().MoveTo(to , delegate {
			task.GetComponent<ChipTask>().OpenBox();
			gameObject.GetComponent<Animator>().SetInteger("State", 1);
		});
	}

	public void MoveOutClawWithBox(int numtask) {
		// Stores the task index for MoveInEnd to pass to the HUD.
		numtasknext = numtask;
		gameObject.GetComponent<Animator>().SetInteger("State", 2);
	}

	public void MoveInEnd() {
		task.GetComponent<ChipTask>().CloseBox();
		GetComponent<TransporterComp>().MoveTo(startposition, delegate {
			Base.hudRound().AddClawTask(numtasknext);
			Destroy(this.gameObject);
		});
	}
}
