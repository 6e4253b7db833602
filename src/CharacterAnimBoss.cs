/*
 * Tracks a boss's life in a round and picks its Animator state from that life and a throw
 * countdown. Start copies the round's throw lists and takes life from the HUD's task count;
 * CheckLifeBoss lowers life on each hit, and each CheckState call advances the stun and throw
 * counters. When the countdown reaches one the boss enters its trick pose, and BossHitEnd throws
 * chips onto free bonus cells. Once life drops to 33% the boss stays exhausted, and most states
 * have an exhausted variant.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAnimBoss : MonoBehaviour {

	Round currentRound;
	HudRound hudround;

	[System.NonSerialized]
	public int lifeCount;
	[System.NonSerialized]
	public int lifeCur;
	/// <summary>
	/// Damage taken since the last CheckState, which clears it; more than 10% of lifeCount in that
	/// span stuns the boss.
	/// </summary>
	[System.NonSerialized]
	int lifeDiffCount;
	
	bool isFright = false;
	bool isExhausted = false;
	bool isTrick = false;
	bool isDone = false;
	public bool isStars = false;
	
	/// <summary>
	/// Remaining CheckState calls of a stun; CheckState clears isStars on the call that finds it at
	/// zero.
	/// </summary>
	int starsCount = 0;
	
	/// <summary>
	/// Countdown to the next throw, lowered by each CheckState outside a stun while throws exist.
	/// </summary>
	int throwCount = 0;

	public int StunCount = 3;
	public int ThrowCount = 4;

	/// <summary>
	/// Copies of the round's lists: the set list is used up in order, the random list is drawn from
	/// with repeats.
	/// </summary>
	List<BossThrow> bossthrowsset = new List<BossThrow>();
	List<BossThrow> bossthrowsrand = new List<BossThrow>();
	
	List<int> cells = new List<int>();
	/// <summary>
	/// Landings still pending across all throws; each landing removes one entry and the last one
	/// triggers CheckNoMatches.
	/// </summary>
	List<int> cellscount = new List<int>();
	
	public float lifeperc;
	
	// Use this for initialization
	void Start () {
		
		currentRound = Base.currentRound();
		hudround = Base.hudRound();
		
		lifeCount = hudround.GetTasksCountDiff();
		lifeCur = lifeCount;
		
		throwCount = ThrowCount;
		
		foreach(BossThrow bst in currentRound.bossThrowsSet){
			bossthrowsset.Add(bst);
		}
		
		foreach(BossThrow bst in currentRound.bossThrowsRand){
			bossthrowsrand.Add(bst);
		}
	}
	
	void SetState(int state){
		gameObject.GetComponent<Animator>().SetInteger("State", state);
	}
	
	void ResetState(){
		gameObject.GetComponent<Animator>().SetInteger("State", 0);
	}
	
	public void ChangeSpritesOrder(int order){
		Base.SetSpritesOrderChild(gameObject, order);
	}
	
	public void AddLifeDiffCount(int count){
		lifeDiffCount += count;
	}
	
	public void CheckLifePerc(){
		
		// Multiplying by 1f forces float division; 7 of 10 life gives 0.7.
		lifeperc = lifeCur * 1f / lifeCount;

		hudround.AddLifeBoss(lifeperc);
		
	}
	
	public float GetLifePerc(){
		return lifeCur * 1f / lifeCount;
	}
	
	public void CheckLifeBoss(int countdiff){
		
		if(!isDone){
			
			AddLifeDiffCount(countdiff);
			
			lifeCur = lifeCur - countdiff;
		
			CheckLifePerc();
		
			// Anything under 0.001 counts as no life left.
			if(GetLifePerc() < 0.001f){
				SetBossToDone();
			}else{
				if(lifeperc <= 0.33f && !isExhausted){
					isExhausted = true;
				}
				// With lifeCount 30, losing 4 since the last CheckState (0.133) stuns the boss,
				// losing 2 (0.067) does not.
				if((lifeDiffCount * 1f / lifeCount) > 0.1f && !isStars && !isTrick){
					isStars = true;
					starsCount = StunCount;
					if(!isExhausted)
						SetState(20); // STARS
					else
						SetState(21); // STARS EXHAUST
				}
				// Fright plays at most once between CheckState calls, since ResetIsFright clears
				// it there, and never during a stun or trick.
				if(!isFright && !isStars && !isTrick){
					isFright = true;
					if(!isExhausted)
						SetState(10); // IS FRIGHT
					else
						SetState(11); // IS FRIGHT EXHAUST
				}
			}
		
		}
		
	}
	
	public void CheckState(){
		
		AnimatorStateInfo asinfo = gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		CheckLifePerc();
		// With ThrowCount 4 the trick starts on the fourth call and the throw state plays on the
		// fifth, when the counter reloads to 4 and the same call lowers it to 3.
		if(throwCount == 1 && !isTrick && !isStars && (bossthrowsset.Count > 0 || bossthrowsrand.Count > 0)){
			SetBossToTrick();
		}else
			if(throwCount == 0 && isTrick && (bossthrowsset.Count > 0 || bossthrowsrand.Count > 0)){
			
			if(!isExhausted)
				SetState(18); // IS THROW (BACK TO IDLE)
			else
				SetState(19); // IS THROW EXH (BACK TO IDLE)
			
			throwCount = ThrowCount;
			
		}else{
			// Checking the playing animation keeps the exhausted idle from being set again while
			// it already runs.
			if(isExhausted && !isTrick && !isStars && !isFright && asinfo.shortNameHash != Animator.StringToHash("cat_boss_exhausted_idle")){
				SetState(2); // EXHAUSTED
			}
			
			if(isStars && starsCount == 0){
				isStars = false;
				
				// Idle or trick is chosen only when the stun started from idle; otherwise isStars
				// is cleared and no state is set.
				if(asinfo.shortNameHash == Animator.StringToHash("cat_boss_stars_idle_from_idle") || asinfo.shortNameHash == Animator.StringToHash("cat_boss_stars_idle_from_idle_exhausted")){ // get from idle
					if(throwCount == 1){
						SetBossToTrick();
					}else{
						SetBossToIdle();
					}
				}
				
			}
		}
		
		lifeDiffCount = 0;
		// With StunCount 3, a stun set on a hit lasts three calls and is cleared on the fourth.
		if(starsCount > 0){
			starsCount = starsCount - 1;
			starsCount = starsCount < 0 ? 0 : starsCount;
		}
		
		if(!isStars){
			if(bossthrowsset.Count > 0 || bossthrowsrand.Count > 0){
				throwCount = throwCount - 1;
				// Dropping below zero reloads the counter to ThrowCount.
				throwCount = throwCount < 0 ? ThrowCount : throwCount;
			}
		}

		ResetIsFright();
		
	}
	
	public void ResetIsFright(){
		isFright = false;
	}
	
	/// <summary>
	/// A booster stun also cancels a pending trick and restarts the throw countdown.
	/// </summary>
	public void SetBossIsStarsBooster(){
		isStars = true;
		isTrick = false;
		isFright = false;
		starsCount = StunCount;
		throwCount = ThrowCount;
		if(!isExhausted)
			SetState(20); // STARS
		else
			SetState(21); // STARS EXHAUST
	}
	
	public void SetBossToIdle(){
		isStars = false;
		isTrick = false;
		isFright = false;
		if(!isExhausted)
			SetState(1); // IDLE
		else
			SetState(2); // EXHAUST IDLE
	}
	
	public void SetBossToDone(){
		
		// The guard makes the defeat state and HUD update happen once, whether reached from
		// CheckLifeBoss or from isBossDone.
		if(!isDone){
			isDone = true;
			SetState(3);
			hudround.SetLifeBossDone();
		}
	}
	
	public void SetBossToTrick(){
		if(!isExhausted)
			SetState(16); // IS THROW (BEFORE THROW)
		else
			SetState(17); // IS THROW EXH (BEFORE THROW)
		isTrick = true;
	}
	
	/// <summary>
	/// Besides answering, it finalises the defeat when life is gone.
	/// </summary>
	public bool isBossDone(){
	
		if(GetLifePerc() < 0.001f){
			SetBossToDone();
			return true;
		}else{
			return false;
		}
		
	}
	
	public void BossHitEnd(){
		
		BossThrow bt;
		// Scripted throws are used in order and removed; once none remain, a random throw is
		// picked each time and kept for reuse.
		if(bossthrowsset.Count > 0){
			bt = bossthrowsset[0];
			bossthrowsset.RemoveAt(0);
		}else{
			int throw_random = Random.Range(0, bossthrowsrand.Count);
			bt = bossthrowsrand[throw_random];
		}
			
		int cell = -1;
		
		cells.Clear();
		
		for(int i=0;i<bt.chips.Length;i++){
			
			GameObject chip = bt.chips[i];
			
			// Chips are placed only while free bonus cells not chosen yet in this throw remain; the
			// loop redraws a cell until it gets one of them.
			if(Base.currentRound().ExistFreeCellBonus(cells)){
				
				cell = currentRound.RandomCellBonus();
				
				while(cells.Contains(cell)){
					cell = currentRound.RandomCellBonus();
				}
				
				cells.Add(cell);
				cellscount.Add(cell);
				
				float x = currentRound.CellWorldPosX(cell);
				float y = currentRound.CellWorldPosY(cell);
				float z = 0.0f;
				int order = 0;
				
				// Hard and surprise chips go into layer 1 of the cell, others into layer 2; order
				// is also the curObjLayers slot filled on landing.
				if(chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipHard || chip.GetComponent<ChipBehaviour>().typeChip == TypeChip.ChipSurprise){
					z = Base.zLayer(2);
					order = 1;
				}else{
					z = Base.zLayer(3);
					order = 2;
				}
				
				Vector3 posthrow = PositionForThrow();
				// Chips start at the hand on z layer 4 and travel inside a transporter.
				Vector3 posInst = new Vector3(posthrow.x, posthrow.y, Base.zLayer(4));
				
				GameObject transporter = Instantiate(Base.gameController().transporter, posInst, Quaternion.identity) as GameObject;
				GameObject ch = Instantiate(chip, posInst, Quaternion.identity) as GameObject;
				
				ch.transform.parent = transporter.transform;
				
				// The index goes through the transporter because the loop variable i, if the
				// delegate captured it, would be shared by every iteration.
				transporter.GetComponent<Transporter>().param1 = i;
				transporter.GetComponent<Transporter>().param2 = order;
				
				transporter.GetComponent<Transporter>().MoveTo(new Vector3(x, y, z), delegate {
					int num_cnt = transporter.GetComponent<Transporter>().param1;
					int order_chip = transporter.GetComponent<Transporter>().param2;
					ch.transform.localScale = currentRound.transform.lossyScale;
					ch.transform.parent = currentRound.transform;
					// A landing chip is reparented to the round at its scale; in layer 1 an object
					// already there is destroyed and replaced.
					GameObject ob = currentRound.cells[cells[num_cnt]].curObjLayers[order_chip];
					if(order_chip == 1 && ob != null){
						Destroy(ob);
					}
					currentRound.cells[cells[num_cnt]].curObjLayers[order_chip] = ch;
					ch.transform.position = new Vector3(ch.transform.position.x, ch.transform.position.y, Base.zLayer(order_chip+1));
					cellscount.RemoveAt(0);
					if(cellscount.Count == 0){
						currentRound.CheckNoMatches();
					}
				});
				
			}
			
		}
		
		// Throwing ends the trick and restarts the countdown.
		throwCount = ThrowCount;
		isTrick = false;
		
	}
	
	public Vector3 PositionForThrow(){
		
		// The throw origin is hand_straight_down, nested under hand_straight_up_right.
		return Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "hand_straight_up_right"), "hand_straight_down").transform.position;
		
	}
	
	public Vector3 GetPositionForTasks(){
		GameObject ob = Base.getChildObjectByName(gameObject, "head");
		return ob.transform.position;
	}
	
}
