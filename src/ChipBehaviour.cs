/*
 * Gives other code one entry point to any chip: each member checks typeChip and forwards to the
 * matching component on the same object, such as ChipSimple, ChipWrap or ChipSurprise. Types
 * without a branch get a default of null, 0, -1 or false, and void methods do nothing for them.
 * Movement members cover simple, wrap and surprise chips; combo also covers cross, plus and
 * rainbow, and DeleteChip covers ice and hard chips. Start finds the round by its tag, and
 * MoveContains depends on that lookup having run.
 */
using UnityEngine;

public class ChipBehaviour : MonoBehaviour {
	
	/// <summary>
	/// Selects which component every member forwards to, so it must name a component present on
	/// this object.
	/// </summary>
	public TypeChip typeChip;

	/// <summary>
	/// Filled in Start from the object tagged round; not serialized, so it is null until Start
	/// runs.
	/// </summary>
	[System.NonSerialized]
	public Round currentRound;
	[System.NonSerialized]
	public GameObject currentRoundObj;
	
	public void Start(){
		currentRoundObj = GameObject.FindGameObjectWithTag("round");
		currentRound = currentRoundObj.GetComponent<Round>();
	}
	
	/// <summary>
	/// The chip this one moves after, for simple, wrap and surprise chips; null for other types.
	/// </summary>
	public GameObject MoveAfter{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().moveAfter;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().moveAfter;
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().moveAfter;
			}
			return null;
		}
		// Accepts only a different, non-null chip whose MoveOrder is lower than this chip's; order
		// 5 accepts a chip with order 3 but not one with 5, and a rejected value leaves the link
		// unchanged.
		set{
			int order = gameObject.GetComponent<ChipBehaviour>().MoveOrder;
			
			if(typeChip == TypeChip.ChipSimple && value != gameObject && value != null){
				int valueorder = value.GetComponent<ChipBehaviour>().MoveOrder;
				if(order > valueorder)
					gameObject.GetComponent<ChipSimple>().moveAfter = value;
			}
			
			if(typeChip == TypeChip.ChipWrap && value != gameObject && value != null){
				int valueorder = value.GetComponent<ChipBehaviour>().MoveOrder;
				if(order > valueorder)
					gameObject.GetComponent<ChipWrap>().moveAfter = value;
			}
			
			if(typeChip == TypeChip.ChipSurprise && value != gameObject && value != null){
				int valueorder = value.GetComponent<ChipBehaviour>().MoveOrder;
				if(order > valueorder)
					gameObject.GetComponent<ChipSurprise>().moveAfter = value;
			}
			
		}
	}
	
	public int MoveOrder{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().moveOrder;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().moveOrder;
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().moveOrder;
			}
			// Chip types without a move order report 0.
			return 0;
		}
		set{
			if(typeChip == TypeChip.ChipSimple){
				gameObject.GetComponent<ChipSimple>().moveOrder = value;
			}
			if(typeChip == TypeChip.ChipWrap){
				gameObject.GetComponent<ChipWrap>().moveOrder = value;
			}
			if(typeChip == TypeChip.ChipSurprise){
				gameObject.GetComponent<ChipSurprise>().moveOrder = value;
			}
		}
	}
	
	/// <summary>
	/// Number of cells queued in the chip's cellmove list.
	/// </summary>
	public int MoveCount{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().cellmove.Count;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().cellmove.Count;
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().cellmove.Count;
			}
			return 0;
		}
	}

	/// <summary>
	/// Only simple and wrap chips have a subtype; others report 0.
	/// </summary>
	public int SubtypeChip{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().subtypeChip;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().subtypeChip;
			}
			return 0;
		}
	}

	/// <summary>
	/// Cannon chips are covered here though no other movement member handles them.
	/// </summary>
	public bool IsMovableChip{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().isMovableChip;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().isMovableChip;
			}
			if(typeChip == TypeChip.ChipCannon){
				return gameObject.GetComponent<ChipCannon>().isMovableChip;
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().isMovableChip;
			}
			return false;
		}
	}
	
	/// <summary>
	/// AddCellMove and AddCellMoveFull reach the same three movable types and differ only in which
	/// component method they call.
	/// </summary>
	public void AddCellMove(int cell){
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().AddCellMove(cell);
		}
		if(typeChip == TypeChip.ChipWrap){
			gameObject.GetComponent<ChipWrap>().AddCellMove(cell);
		}
		if(typeChip == TypeChip.ChipSurprise){
			gameObject.GetComponent<ChipSurprise>().AddCellMove(cell);
		}
	}
	
	public void AddCellMoveFull(int cell){
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().AddCellMoveFull(cell);
		}
		if(typeChip == TypeChip.ChipWrap){
			gameObject.GetComponent<ChipWrap>().AddCellMoveFull(cell);
		}
		if(typeChip == TypeChip.ChipSurprise){
			gameObject.GetComponent<ChipSurprise>().AddCellMoveFull(cell);
		}
	}

	public int FirstCellMove{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().FirstCellMove();
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().FirstCellMove();
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().FirstCellMove();
			}
			// -1 marks a chip type with no move path.
			return -1;
		}
	}
	
	public int LastCellMove{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().LastCellMove();
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().LastCellMove();
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().LastCellMove();
			}
			return -1;
		}
	}
	
	/// <summary>
	/// The cell a movable chip is in; -1 for other types, and setting it on them does nothing.
	/// </summary>
	public int Cellin{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().cellin;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().cellin;
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().cellin;
			}
			return -1;
		}
		set{
			if(typeChip == TypeChip.ChipSimple){
				gameObject.GetComponent<ChipSimple>().cellin = value;
			}
			if(typeChip == TypeChip.ChipWrap){
				gameObject.GetComponent<ChipWrap>().cellin = value;
			}
			if(typeChip == TypeChip.ChipSurprise){
				gameObject.GetComponent<ChipSurprise>().cellin = value;
			}
		}
	}
		
	/// <summary>
	/// Checks whether cell lies below the chip's current cell down to the first queued cell,
	/// cellmove[0], in the same column. It walks CellDown from the current cell until it reaches
	/// cellmove[0], so the current cell never matches and cellmove[0] does. With cells A, B and C
	/// going down, a chip at A with cellmove[0] C returns true for B and C.
	/// </summary>
	public bool MoveContains(int cell){
		int fcell = -1, lcell = -1;
		if(typeChip == TypeChip.ChipSimple && gameObject.GetComponent<ChipSimple>().cellmove.Count > 0){
			lcell = gameObject.GetComponent<ChipSimple>().cellmove[0];
		}
		if(typeChip == TypeChip.ChipWrap && gameObject.GetComponent<ChipWrap>().cellmove.Count > 0){
			lcell = gameObject.GetComponent<ChipWrap>().cellmove[0];
		}
		if(typeChip == TypeChip.ChipSurprise && gameObject.GetComponent<ChipSurprise>().cellmove.Count > 0){
			lcell = gameObject.GetComponent<ChipSurprise>().cellmove[0];
		}
		
		// CellXY maps the chip's world position to a cell; a negative result makes the method
		// return false.
		fcell = currentRound.CellXY(gameObject.transform.position);
		
		if(lcell >= 0 && fcell >= 0){
			int column_fcell = currentRound.cells[fcell].column;
			int column_lcell = currentRound.cells[lcell].column;
			// Different columns mean no straight drop, so the walk is skipped.
			if(column_lcell != column_fcell)
				return false;
			while(fcell != lcell){
				fcell = currentRound.CellDown(fcell);
				if(fcell == cell){
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only simple and wrap chips carry datemove; others report 0.
	/// </summary>
	public float DateMove{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().datemove;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().datemove;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// How this chip reacts to an action beside it: a simple chip gains a count, a hard chip is
	/// deleted, and a surprise chip takes typ and subtyp as its next chip. typ and subtyp are used
	/// only by the surprise branch.
	/// </summary>
	public void AddNearActionChip(TypeChip typ, int subtyp){
		
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().AddCountChip(1);
		}
		if(typeChip == TypeChip.ChipHard){
			gameObject.GetComponent<ChipHard>().DeleteChip();
		}
		if(typeChip == TypeChip.ChipSurprise){
			gameObject.GetComponent<ChipSurprise>().SetChipNext(typ, subtyp);
		}
	}
	
	/// <summary>
	/// Unlike AddNearActionChip, this swallows any exception thrown by ChipSimple.AddCountChip.
	/// </summary>
	public void AddCountChip(){
		if(typeChip == TypeChip.ChipSimple){
			try {
				gameObject.GetComponent<ChipSimple>().AddCountChip(1);
			} catch {
				
			}
		}
	}

	public void ResetCountChip(){
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().ResetCountChip();
		}
	}
	
	/// <summary>
	/// Chips other than simple count as 1.
	/// </summary>
	public int GetCountChip(){
		if(typeChip == TypeChip.ChipSimple){
			return gameObject.GetComponent<ChipSimple>().GetCountChip();
		}
		return 1;
	}

	/// <summary>
	/// obj reaches only simple and wrap chips; ice and hard chips delete without it, and other
	/// types ignore the call.
	/// </summary>
	public void DeleteChip(GameObject obj){
		
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().DeleteChip(obj);
		}
		if(typeChip == TypeChip.ChipWrap){
			gameObject.GetComponent<ChipWrap>().DeleteChip(obj);
		}
		if(typeChip == TypeChip.ChipIce){
			gameObject.GetComponent<ChipIce>().DeleteChip();
		}
		if(typeChip == TypeChip.ChipHard){
			gameObject.GetComponent<ChipHard>().DeleteChip();
		}	
	}
	
	/// <summary>
	/// Only the cross, plus and rainbow bonus chips respond.
	/// </summary>
	public void ActivateBonusChip(GameObject obj){
		
		if(typeChip == TypeChip.ChipCross){
			gameObject.GetComponent<ChipCross>().ActivateCross(obj);
		}
		if(typeChip == TypeChip.ChipPlus){
			gameObject.GetComponent<ChipPlus>().ActivatePlus(obj);
		}
		if(typeChip == TypeChip.ChipRainbow){
			gameObject.GetComponent<ChipRainbow>().ActivateRainbow(obj);
		}
		
	}
	
	/// <summary>
	/// The combination the chip belongs to; null for types outside the five handled.
	/// </summary>
	public Combination combo{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().combo;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().combo;
			}
			if(typeChip == TypeChip.ChipCross){
				return gameObject.GetComponent<ChipCross>().combo;
			}
			if(typeChip == TypeChip.ChipPlus){
				return gameObject.GetComponent<ChipPlus>().combo;
			}
			if(typeChip == TypeChip.ChipRainbow){
				return gameObject.GetComponent<ChipRainbow>().combo;
			}
			return null;
		}
		set{
			if(typeChip == TypeChip.ChipSimple){
				gameObject.GetComponent<ChipSimple>().combo = value;
			}
			if(typeChip == TypeChip.ChipWrap){
				gameObject.GetComponent<ChipWrap>().combo = value;
			}
			if(typeChip == TypeChip.ChipCross){
				gameObject.GetComponent<ChipCross>().combo = value;
			}
			if(typeChip == TypeChip.ChipPlus){
				gameObject.GetComponent<ChipPlus>().combo = value;
			}
			if(typeChip == TypeChip.ChipRainbow){
				gameObject.GetComponent<ChipRainbow>().combo = value;
			}
		}
	}
	
	public bool IsNodeCellMove(int cell){
		if(typeChip == TypeChip.ChipSimple){
			return gameObject.GetComponent<ChipSimple>().IsNodeCellMove(cell);
		}
		if(typeChip == TypeChip.ChipWrap){
			return gameObject.GetComponent<ChipWrap>().IsNodeCellMove(cell);
		}
		if(typeChip == TypeChip.ChipSurprise){
			return gameObject.GetComponent<ChipSurprise>().IsNodeCellMove(cell);
		}
		return false;
	}
	
	/// <summary>
	/// Hints apply to simple and wrap chips only, as does StopHint.
	/// </summary>
	public void PlayHint(){
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().PlayHint();
		}
		if(typeChip == TypeChip.ChipWrap){
			gameObject.GetComponent<ChipWrap>().PlayHint();
		}
	}
	
	public void StopHint(){
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().StopHint();
		}
		if(typeChip == TypeChip.ChipWrap){
			gameObject.GetComponent<ChipWrap>().StopHint();
		}
	}
	
	/// <summary>
	/// Movement speed of simple, wrap and surprise chips; 0 for the rest.
	/// </summary>
	public float Speed{
		get{
			if(typeChip == TypeChip.ChipSimple){
				return gameObject.GetComponent<ChipSimple>().speed;
			}
			if(typeChip == TypeChip.ChipWrap){
				return gameObject.GetComponent<ChipWrap>().speed;
			}
			if(typeChip == TypeChip.ChipSurprise){
				return gameObject.GetComponent<ChipSurprise>().speed;
			}
			return 0;
		}
	}

	/// <summary>
	/// Only wrap chips advance to a next chip; activatebonus is passed on unchanged.
	/// </summary>
	public void ChipNext(bool activatebonus){
		if(typeChip == TypeChip.ChipWrap){
			gameObject.GetComponent<ChipWrap>().ChipNext(activatebonus);
		}
	}
	
	/// <summary>
	/// Boosters reach simple, wrap and hard chips; other types ignore num_booster.
	/// </summary>
	public void ActivateBooster(int num_booster){
		if(typeChip == TypeChip.ChipSimple){
			gameObject.GetComponent<ChipSimple>().ActivateBooster(num_booster);
		}
		if(typeChip == TypeChip.ChipWrap){
			gameObject.GetComponent<ChipWrap>().ActivateBooster(num_booster);
		}
		if(typeChip == TypeChip.ChipHard){
			gameObject.GetComponent<ChipHard>().ActivateBooster(num_booster);
		}
	}
	
}
