/*
 * Runs a match-three chip's life on the board: falling along a queue of cells, counting hits, and
 * being removed. LateUpdate drives movement as a small state machine in isMoving: 0 is idle, 1
 * waits for the chip ahead (moveAfter) to open a gap, and 2 slides toward the next cell. On
 * arrival the head of cellmove is dropped and the next step begins. DeleteChip either hands
 * removal to a covering object or clears the cell, fires any bonus chip under it, and flies the
 * chip to a HUD task or scales it out. DestroyChip then scores it and removes it from the round's
 * animdelay list.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using TMPro;



public class ChipSimple : MonoBehaviour {

	/// <summary>
	/// Together with TypeChip.ChipSimple, selects the HUD task this chip counts toward.
	/// </summary>
	public int subtypeChip;

	public bool isMovableChip;
	public int moveOrder;

	[NonSerialized]
	public Round currentRound;
	[NonSerialized]
	public float speed = 0.6f;
	[NonSerialized]
	public float chipSpeed = 0.4f;
	[NonSerialized]
	public float startTime;
	[NonSerialized]
	public Vector3 spritePosition;
	[NonSerialized]
	public Vector3 spriteDestination;
	[NonSerialized]
	public int isMoving;
	[NonSerialized]
	public float journeyLength;

	public GameObject moveAfter;
	/// <summary>
	/// Queue of board cells still to visit; index 0 is the current target, and AddCellMove keeps
	/// entries unique.
	/// </summary>
	public List<int> cellmove = new List<int>();
	/// <summary>
	/// Whole path of the current fall; cleared on arrival at the last cell of cellmove.
	/// </summary>
	public List<int> cellmovefull = new List<int>();

	[NonSerialized]
	public bool initPhase;
	[NonSerialized]
	public float dist;
	[NonSerialized]
	public int cellin;
	[NonSerialized]
	public float datemove;



	[NonSerialized]
	public Combination combo;

	public GameObject particle;

	/// <summary>
	/// Index of the matching HUD task, or -1 when this chip type is not a goal; refreshed before
	/// each use.
	/// </summary>
	private int chipInTasks = -1;

	/// <summary>
	/// Set only by SetMoveParamsToTask, so that the next arrival destroys the chip instead of
	/// advancing the cell queue.
	/// </summary>
	private bool isMovingToTask = false;
	private HudRound hudtarget;

	void Start () {
		currentRound = Base.currentRound();
		hudtarget = Base.hudRound();
		chipInTasks = currentRound.ChipInTasks(TypeChip.ChipSimple, subtypeChip);
		// Kept so StopHint can undo any scale the hint animation leaves behind.
		setscale = gameObject.transform.localScale;
	}

	private bool tempdebug;
	private float curdistance;
	private float distCovered;

	void LateUpdate () {
		if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.SwapCells || Base.GamePhase == Phases.Nomatches || Base.GamePhase == Phases.ManiaTimeChipMove) {
			// A new step starts only from idle with a queued cell; the gap check and the slide
			// happen in later blocks.
			if (cellmove.Count > 0 && isMoving == 0) {
				//если есть ячейка которая следующая
				if (moveAfter != null) {
					if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {
						//точка в которой мы забираем мящик
						if (moveAfter.GetComponent<ChipBehaviour>().MoveCount > 1 || isDiagonalMove() || currentRound.CellXY(this.gameObject.transform.position) < 0) {
							dist = 1.6f;
						} else {
							dist = 0.8f;
						}
					}
				}
				//первый проход мы нет ячейки за раннее которая должна была сдвинуться
				if (moveAfter == null) {
					if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {
						if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {
							// With no leader known, the round is asked to fill moveAfter; it may
							// stay null, and then the chip starts at once.
							currentRound.SetChipMoveAfter(this.gameObject, null);
						}
						if (moveAfter != null) {
							if (moveAfter.GetComponent<ChipBehaviour>().MoveCount > 1 || isDiagonalMove() || currentRound.CellXY(this.gameObject.transform.position) < 0) {
								dist = 1.6f;
							} else {
								dist = 0.8f;
							}
						}
					}
				}
				// From here the chip waits in state 1 until the leader is far enough ahead.
				isMoving = 1;
			}
		}
		if (isMoving == 1) {
			if (moveAfter != null) {
				if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {
					// Once the leader has no moves left, the gap falls back to 0.8.
					if (moveAfter.GetComponent<ChipBehaviour>().MoveCount < 1) {
						dist = 0.8f;
					}
					// The slide starts only after Base.PositionLargerY accepts the gap in dist;
					// until then the chip stays in state 1 and is checked again next frame.
					if (Base.PositionLargerY(this.transform.position, moveAfter.transform.position, dist)) {
						SetMoveParams();
					}
				} else {
					SetMoveParams();
				}
			} else {
				SetMoveParams();
			}
		}

		if (isMoving == 2) {
			if (moveAfter != null) {
				// Within 0.7 units of a faster leader the chip copies the leader's speed;
				// otherwise speed grows by 1 every frame (0.4, then 1.4, 2.4, and so on).
				if (Vector3.Distance(transform.position, moveAfter.transform.position) < 0.7f) {
					if (moveAfter.GetComponent<ChipBehaviour>().Speed > chipSpeed) {
						speed = moveAfter.GetComponent<ChipBehaviour>().Speed;
					} else {
						speed = speed + 1F;
					}
				} else {
					speed = speed + 1F;
				}
			} else {
				speed = speed + 1F;
			}

			distCovered += Time.deltaTime * speed;
			if (journeyLength != 0) {
				// distCovered builds up frame by frame, and Vector3.Lerp clamps the fraction at 1,
				// so the chip lands exactly on spriteDestination and the equality check below can
				// succeed. A zero-length step skips the lerp because the chip is already there.
				float fracJourney = distCovered * 1.0f / journeyLength;
				gameObject.transform.position = Vector3.Lerp(spritePosition, spriteDestination, fracJourney);
			}
			if (gameObject.transform.position == spriteDestination) {
				speed = chipSpeed;
				isMoving = 0;
				// The arriving cell is still queued here, so one left means the path is done.
				if (cellmove.Count <= 1) {
					cellmovefull.Clear();
				}
				if (!isMovingToTask) {
					datemove = Time.time;
					// AddCellMove keeps entries unique, so this removes the head cell.
					cellmove.Remove(cellmove[0]);
					// Cleared so the next step asks the round for a fresh leader.
					moveAfter = null;
					//Если у фишик последняя клетка звук остановки
					if (cellmove.Count == 0) {
						if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.ManiaTimeChipMove) {
							Base.getChildObjectByName(gameObject, "sprite").GetComponent<Animation>().Play("fall");
							Base.playSound(GameObject.Find("sound_chipfall"));
						}
					}
				} else {
					// The flight to the HUD task is over; the chip is scored and destroyed.
					DestroyChip();
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the current and next cells lie in different columns; off-board positions
	/// (negative cells) never count as diagonal. Needs a non-empty cellmove.
	/// </summary>
	bool isDiagonalMove() {
		int chipcurcell = currentRound.CellXY(this.gameObject.transform.position);
		int chipnextcell = cellmove[0];
		if (chipcurcell >= 0 && chipnextcell >= 0) {
			if (currentRound.cells[chipcurcell].column != currentRound.cells[chipnextcell].column) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts a slide from the current position to the centre of cellmove[0] on z layer 2,
	/// resetting speed and distance for a new step.
	/// </summary>
	public void SetMoveParams() {
		spritePosition = gameObject.transform.position;
		spriteDestination = new Vector3(currentRound.CellX(cellmove[0]), currentRound.CellY(cellmove[0]), Base.zLayer(2));
		startTime = Time.time;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed = chipSpeed;
		distCovered = 0f;
		isMoving = 2;
	}

	/// <summary>
	/// Sends the chip on a raised z layer (4) to the HUD task icon, or to the boss character in
	/// boss rounds. When it arrives, LateUpdate calls DestroyChip.
	/// </summary>
	public void SetMoveParamsToTask(int numtask) {
		hudtarget = Base.hudRound();
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, Base.zLayer(4));
		spritePosition = gameObject.transform.position;
		spriteDestination = hudtarget.tasks[numtask].transform.position;

		if (currentRound.typround == RoundType.Boss) {
			spriteDestination = hudtarget.CharacterPositionForTasks();
		}

		startTime = Time.time;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed = chipSpeed;
		distCovered = 0f;
		isMovingToTask = true;
		isMoving = 2;
	}

	/// <summary>
	/// Adds hits to the stacked count shown on the chip, and only when this chip is a task goal and
	/// has no cover in layer 2. For example, a blank label counts as 1, so one hit gives 2 and
	/// shows "2"; a total of 1 shows no text.
	/// </summary>
	public void AddCountChip(int count) {
		int chipcell = currentRound.CellXY(this.gameObject.transform.position);
		GameObject chipcover = currentRound.cells[chipcell].curObjLayers[2];
		chipInTasks = currentRound.ChipInTasks(TypeChip.ChipSimple, subtypeChip);

		if (chipInTasks >= 0 && chipcover == null) {
			AddDelay();
			int countcur = GetCountChip();
			count += countcur;
			string countstr = System.String.Empty;
			if (count > 1) {
				countstr = count.ToString();
			}
			Base.getChildObjectByName(gameObject, "text").GetComponent<TextMeshPro>().text = countstr;
			Base.getChildObjectByName(gameObject, "textPivot").GetComponent<Animation>().Play("number");
			// The chip stays in animdelay for 0.5 s while the number animation plays.
			Invoke("RemoveDelay", 0.5F);
		}
	}

	public void ResetCountChip() {
		Base.getChildObjectByName(gameObject, "text").GetComponent<TextMeshPro>().text = System.String.Empty;
		Base.getChildObjectByName(gameObject, "textPivot").GetComponent<Animation>().Play("number");
	}

	private Vector3 setscale;

	/// <summary>
	/// Reads the stacked count from the label. A blank or unparsable label means 1, and a covered
	/// chip counts 0.
	/// </summary>
	public virtual int GetCountChip() {
		string text = System.String.Empty;
		int textint = 1;
		text = Base.getChildObjectByName(gameObject, "text").GetComponent<TextMeshPro>().text;
		try {
			textint = int.Parse(text);
		} catch {
			textint = 1;
		}
		int chipcell = currentRound.CellXY(this.gameObject.transform.position);
		GameObject chipcover = null;
		if (chipcell >= 0) {
			chipcover = currentRound.cells[chipcell].curObjLayers[2];
		}
		if (chipcover != null) {
			textint = 0;
		}
		return textint;
	}

	/// <summary>
	/// Passing this chip's own object does nothing; null or any other object carries out the
	/// deletion.
	/// </summary>
	public void DeleteChip(GameObject obj) {
		if (obj != this.gameObject || obj == null) {
			currentRound = Base.currentRound();
			int chipcell = currentRound.CellXY(this.gameObject.transform.position);
			GameObject chipcover = currentRound.cells[chipcell].curObjLayers[2];
			if (chipcover != null) {
				// A covered chip stays in place, and removal is handed to the cover.
				chipcover.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
			} else {
				AddDelay();
				// The board slot is freed at once, even though the chip object lives on during its
				// exit animation or flight.
				currentRound.cells[chipcell].curObjLayers[1] = null;
				GameObject bonuschip = currentRound.cells[chipcell].curObjLayers[0];
				Vector3 posparticle = new Vector3(currentRound.CellX(chipcell), currentRound.CellY(chipcell), Base.zLayer(1) + 0.05F);
				if (bonuschip != null) {
					Combination b = bonuschip.GetComponent<ChipBehaviour>().combo;
					// The bonus chip in layer 0 fires unless it belongs to the same non-null
					// Combination as this chip.
					if (b != combo || b == null || combo == null) {
						bonuschip.GetComponent<ChipBehaviour>().ActivateBonusChip(this.gameObject);
					}
				}
				int chipInTask = currentRound.ChipInTasks(TypeChip.ChipSimple, subtypeChip);
				if (chipInTask >= 0) {
					SetMoveParamsToTask(chipInTask);
					Instantiate(particle, posparticle, Quaternion.identity);
				} else {
					GetComponent<Animation>().Play("delete_scale");
					if (particle != null) {
						Instantiate(particle, posparticle, Quaternion.identity);
					}
					// Gives the "delete_scale" animation 0.5 s before scoring and destruction.
					Invoke("DestroyChip", 0.5F);
				}
			}
		}

	}

	/// <summary>
	/// Scores the stacked count at 100 per chip for a task goal and 50 otherwise, and adds it to
	/// the task. For example, a count of 3 toward a task adds 3 to it and 300 points. Then it
	/// leaves animdelay and destroys itself.
	/// </summary>
	public void DestroyChip() {
		chipInTasks = currentRound.ChipInTasks(TypeChip.ChipSimple, subtypeChip);
		int scoreadd = 0;
		if (chipInTasks >= 0) {
			scoreadd = 100;
			hudtarget.tasks[chipInTasks].GetComponent<ChipTask>().AddCount(GetCountChip());
		} else {
			scoreadd = 50;
		}
		hudtarget.AddScore(GetCountChip() * scoreadd);
		RemoveDelay();
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// AddDelay never adds duplicates, so a single RemoveDelay is enough to clear the entry.
	/// </summary>
	public void AddDelay() {
		if (!currentRound.animdelay.Contains(this.gameObject)) {
			currentRound.animdelay.Add(this.gameObject);
		}
	}

	public void RemoveDelay() {
		currentRound.animdelay.Remove(this.gameObject);
	}

	void OnTriggerEnter(Collider other) {
		if (other.name.Contains("bullet")) {
			AddCountChip(1);
		}
	}

	public void AddCellMove(int cell) {
		if (!cellmove.Contains(cell)) {
			cellmove.Add(cell);
		}
	}

	public void AddCellMoveFull(int cell) {
		if (!cellmovefull.Contains(cell)) {
			cellmovefull.Add(cell);
		}
	}

	/// <summary>
	/// True when the cell is on the full path but not its last cell. With cellmovefull [10, 18,
	/// 26]: 18 gives true, 26 gives false, and 5 gives false.
	/// </summary>
	public bool IsNodeCellMove(int cell) {
		if (cellmovefull.Contains(cell) && cellmovefull[cellmovefull.Count - 1] != cell) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both accessors return -1 for an empty queue.
	/// </summary>
	public int FirstCellMove() {
		if (cellmove.Count > 0) {
			return cellmove[0];
		}
		return -1;
	}

	public int LastCellMove() {
		if (cellmove.Count > 0) {
			return cellmove[cellmove.Count - 1];
		}
		return -1;
	}

	public void PlayHint() {
		GetComponent<Animation>().Play("hint");
	}

	public void StopHint() {
		GetComponent<Animation>().Stop("hint");
		gameObject.transform.localScale = setscale;
	}

	/// <summary>
	/// Only boosters 1 and 3 act: the bonus chip below fires under the same combo rule, and then
	/// DeleteChip(null) removes this chip.
	/// </summary>
	public virtual void ActivateBooster(int num_booster) {
		if (num_booster == 1 || num_booster == 3) {
			int chipcell = currentRound.CellXY(this.gameObject.transform.position);
			GameObject bonuschip = currentRound.cells[chipcell].curObjLayers[0];
			if (bonuschip != null) {
				Combination b = bonuschip.GetComponent<ChipBehaviour>().combo;
				if (b != combo || b == null || combo == null) {
					bonuschip.GetComponent<ChipBehaviour>().ActivateBonusChip(this.gameObject);
				}
			}
			DeleteChip(null);
		}
	}
}

public class ChipSurprise : ChipSimple {
	/// <summary>
	/// Replaces this chip with the prefab of the given type and subtype. Wrap and Hard types search
	/// their own prefab arrays, and other types use the simple array. The last match wins, and
	/// chips[0] of the simple array is the fallback.
	/// </summary>
	public void SetChipNext(TypeChip typ, int subtyp) {
		GameObject[] chips = Base.gameController().chips;
		GameObject chipSelect = chips[0];
		GameObject chipparticle = null;

		if (typ == TypeChip.ChipSimple) {
			chips = Base.gameController().chips;
		}
		if (typ == TypeChip.ChipWrap) {
			chips = Base.gameController().chipsWrap;
		}
		if (typ == TypeChip.ChipHard) {
			chips = Base.gameController().chipsHard;
		}

		foreach (GameObject chip in chips) {
			if (chip.GetComponent<ChipBehaviour>().SubtypeChip == subtyp) {
				chipSelect = chip;
			}
		}

		int chipcell = currentRound.CellXY(this.gameObject.transform.position);

		// Only simple and wrap prefabs supply a particle; other types spawn none.
		if (typ == TypeChip.ChipSimple) {
			chipparticle = chipSelect.GetComponent<ChipSimple>().particle;
		}
		if (typ == TypeChip.ChipWrap) {
			chipparticle = chipSelect.GetComponent<ChipWrap>().particle;
		}

		if (chipparticle != null) {
			Vector3 posparticle = new Vector3(currentRound.CellX(chipcell), currentRound.CellY(chipcell), Base.zLayer(1) + 0.05F);
			Instantiate(chipparticle, posparticle, Quaternion.identity);
		}

		// The new chip takes this chip's board slot, world scale and parent before this object is
		// destroyed.
		currentRound.cells[chipcell].curObjLayers[1] = Instantiate(chipSelect, this.gameObject.transform.position, Quaternion.identity) as GameObject;
		currentRound.cells[chipcell].curObjLayers[1].transform.localScale = this.gameObject.transform.lossyScale;
		currentRound.cells[chipcell].curObjLayers[1].transform.parent = this.gameObject.transform.parent;
		Destroy(this.gameObject);
	}
}
