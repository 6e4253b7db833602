/*
 * Runs a chip that behaves like ChipSimple but always counts as one. It can also gather a group of
 * wrap chips into one cell and replace them with its chipnext prefab. DoWrap, called on the
 * gathering chip, sends every chip listed in chipswrap sliding to its cell using state 3 in
 * isMoving. Update moves those slides, and once all of them have stopped, it destroys the group,
 * fires bonuses, and spawns chipnext there. ChipNext upgrades a single chip in place.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;



public class ChipWrap : ChipSimple {

	public GameObject chipnext;
	private bool wrapDelay;
	[NonSerialized]
	public List<int> chipswrap = new List<int>();
	private int cellcurwrap;

	public override int GetCountChip() {
		return 1;
	}

	//Добавление фишек которые нужно будет смести в кучу и оставить одну
	public void AddChipWrap(int cell) {
		if (!chipswrap.Contains(cell)) {
			chipswrap.Add(cell);
		}
	}

	//Выполнение Wrap
	public void DoWrap() {
		// The gathering chip's cell, used again in Update once the group has arrived.
		cellcurwrap = currentRound.CellXY (gameObject.transform.position);
		foreach (int key in chipswrap) {
			GameObject chipcover = currentRound.cells[key].curObjLayers[2];
			if (chipcover != null) {
				chipcover.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
			}
			// Each listed cell must hold a ChipWrap in layer 1. A cover on that cell is deleted,
			// and the chip underneath still slides.
			currentRound.cells[key].curObjLayers[1].GetComponent<ChipWrap>().SetMoveParamsToCell(cellcurwrap);
		}
		AddDelay();
		// From now on Update checks every frame whether the whole group has stopped.
		wrapDelay = true;
	}

	/// <summary>
	/// Starts a slide toward the centre of the cell and keeps the chip in animdelay.
	/// </summary>
	public void SetMoveParamsToCell(int cell) {
		AddDelay();
		spritePosition = gameObject.transform.position;
		spriteDestination = new Vector3(currentRound.CellX(cell), currentRound.CellY(cell), Base.zLayer(2));
		startTime = Time.time;
		journeyLength = Vector3.Distance(spritePosition, spriteDestination);
		speed = chipSpeed;
		isMoving = 3;
	}

	void Update() {
		if (isMoving == 3) {
			speed = speed + 0.6F;
			// Distance is time since startTime times the current speed, and speed grows by 0.6
			// every frame (0.4, then 1.0, 1.6...). Lerp clamps at the destination, which ends
			// state 3.
			float distCovered = (Time.time - startTime) * speed;
			if (journeyLength != 0) {
				float fracJourney = distCovered * 1.0f / journeyLength;
				gameObject.transform.position = Vector3.Lerp(spritePosition, spriteDestination, fracJourney);
			}
			if (gameObject.transform.position == spriteDestination) {
				isMoving = 0;
			}
		}

		//Делаем wrap бонус когда все пошло в его ячейку
		if (wrapDelay && ChipsWrapFinishMove()) {
			foreach (int key in chipswrap) {
				// Each gathered chip scores itself and frees its slot, and any bonus beneath it
				// fires under the shared combo rule.
				currentRound.cells[key].curObjLayers[1].GetComponent<ChipWrap>().DestroyChip();
				currentRound.cells[key].curObjLayers[1] = null;
				GameObject bonuschip = currentRound.cells[key].curObjLayers[0];
				if (bonuschip != null) {
					Combination b = bonuschip.GetComponent<ChipBehaviour>().combo;
					if (b != combo || b == null || combo == null) {
						bonuschip.GetComponent<ChipBehaviour>().ActivateBonusChip(this.gameObject);
					}
				}
			}
			//particle
			if (particle != null) {
				Vector3 posparticle = new Vector3(currentRound.CellX(cellcurwrap), currentRound.CellY(cellcurwrap), Base.zLayer(3) - 0.05F);
				Instantiate(particle, posparticle, Quaternion.identity);
			}
			//Создаем фишку бонуса Wrap
			currentRound.cells[cellcurwrap].curObjLayers[1] = Instantiate(chipnext, this.gameObject.transform.position, Quaternion.identity) as GameObject;
			currentRound.cells[cellcurwrap].curObjLayers[1].transform.localScale = this.gameObject.transform.lossyScale;
			currentRound.cells[cellcurwrap].curObjLayers[1].transform.parent = this.gameObject.transform.parent;
			GameObject bonuschipwrap = currentRound.cells[cellcurwrap].curObjLayers[0];
			if (bonuschipwrap != null) {
				Combination b = bonuschipwrap.GetComponent<ChipBehaviour>().combo;
				if (b != combo || b == null || combo == null) {
					bonuschipwrap.GetComponent<ChipBehaviour>().ActivateBonusChip(this.gameObject);
				}
			}


			GameObject chipcover = currentRound.cells[cellcurwrap].curObjLayers[2];
			if (chipcover != null) {
				chipcover.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
			}
			DestroyChip();
		}
	}

	
	/// <summary>
	/// True when no listed chip is still moving, which includes an empty list.
	/// </summary>
	bool ChipsWrapFinishMove() {
		foreach (int key in chipswrap) {
			if (currentRound.cells[key].curObjLayers[1].GetComponent<ChipWrap>().isMoving != 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Upgrades this chip into chipnext in place; a covered chip only has its cover deleted. The
	/// bonus in layer 0 fires only when acivatebonus is true.
	/// </summary>
	public void ChipNext(bool acivatebonus) {
		int chipcell = currentRound.CellXY(this.gameObject.transform.position);
		// Off-board positions are skipped, so nothing happens there.
		if (chipcell >= 0) {
			GameObject chipcover = currentRound.cells[chipcell].curObjLayers[2];
			if (chipcover != null) {
				chipcover.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
			} else {
				AddDelay();
				if (particle != null) {
					Vector3 posparticle = new Vector3(currentRound.CellX(chipcell), currentRound.CellY(chipcell), Base.zLayer(3) - 0.05F);
					Instantiate(particle, posparticle, Quaternion.identity);
				}
				currentRound.cells[chipcell].curObjLayers[1] = Instantiate(chipnext, this.gameObject.transform.position, Quaternion.identity) as GameObject;
				currentRound.cells[chipcell].curObjLayers[1].transform.localScale = this.gameObject.transform.lossyScale;
				currentRound.cells[chipcell].curObjLayers[1].transform.parent = this.gameObject.transform.parent;
				GameObject bonuschip = currentRound.cells[chipcell].curObjLayers[0];
				if (bonuschip != null && acivatebonus) {
					Combination b = bonuschip.GetComponent<ChipBehaviour>().combo;
					if (b != combo || b == null || combo == null) {
						bonuschip.GetComponent<ChipBehaviour>().ActivateBonusChip(this.gameObject);
					}
				}
				RemoveDelay();
				DestroyChip();
			}
		}
	}

	/// <summary>
	/// Booster 1 upgrades the chip. Booster 3 fires the bonus below and deletes any cover, leaving
	/// this chip in place. Other booster numbers do nothing.
	/// </summary>
	public override void ActivateBooster(int num_booster) {
		int chipcell = currentRound.CellXY(this.gameObject.transform.position);
		GameObject chipcover = currentRound.cells[chipcell].curObjLayers[2];
		if (num_booster == 1) {
			ChipNext(true);
		}
		if (num_booster == 3) {
			GameObject bonuschip = currentRound.cells[chipcell].curObjLayers[0];
			if (bonuschip != null) {
				Combination b = bonuschip.GetComponent<ChipBehaviour>().combo;
				if (b != combo || b == null || combo == null) {
					bonuschip.GetComponent<ChipBehaviour>().ActivateBonusChip(this.gameObject);
				}
			}
			//Обычная фишка
			if (chipcover != null) {
				chipcover.GetComponent<ChipBehaviour>().DeleteChip(this.gameObject);
			}
		}
	}
}
