/*
 * Runs one match-three round on a grid of cells. It lays out cell positions and backgrounds,
 * places preset objects and walls, and then drives play through a phase machine that Update
 * advances every frame through Base.GamePhase. Each cell holds up to three objects in
 * curObjLayers: index 1 holds the chip that is matched and falls, index 0 holds bonus objects
 * placed by boosters and mania time, and index 2 holds an object whose IsMovableChip can pin the
 * chip in place. A user swap or a booster leads to CombinationsSearch and RunCombinations, which
 * remove chips; FallAllChips and ChipFillField then queue paths on every chip, and most phases
 * wait until animdelay is empty and no chip has moves pending. After each settle the code chooses
 * a win, a failure, mania time, a reshuffle or the next user turn, and MatchesExists keeps the
 * list of possible swaps that the timed hint also draws from.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Round : MonoBehaviour
{
	/// <summary>
	/// Base cell pitch along X. cellWidthx() multiplies it by the object's lossy scale, and the
	/// layout code divides that by 100 to get the distance between cell centres in world units.
	/// </summary>
	public float cellWidthX;
	public float cellWidthY;
	/// <summary>
	/// Grid size. The layout loop writes countRows*countColumns entries of cells, indexed row by
	/// row from row 0, which is the lowest row in world Y.
	/// </summary>
	public int countRows;
	public int countColumns;
	public RoundType typround;
	/// <summary>
	/// Chip prefabs that new chips are drawn from uniformly at random, both for the starting layout
	/// and for refills at entry cells.
	/// </summary>
	public GameObject[] chips;
	public Grid grid;
	public Tasks[] tasks;
	public int moves;
	public Cell[] cells;
	public Wall[] walls;
	/// <summary>
	/// Lookup from [row, column] to an index in cells, filled by InitCellsCoordinates and read by
	/// every neighbour function.
	/// </summary>
	private int[,] tm;
	private float dx, dy;

	/// <summary>
	/// Centre X of each column and centre Y of each row, rebuilt by InitCellsCoordinates; Y grows
	/// with the row index.
	/// </summary>
	private System.Collections.Generic.List<float> tc = new System.Collections.Generic.List<float>();
	private System.Collections.Generic.List<float> tr = new System.Collections.Generic.List<float>();
	/// <summary>
	/// Cells picked for a user swap, with -1 meaning not picked yet. UserSwapCells sets them,
	/// SwapCells consumes them and ResetSwapTouch returns both to -1.
	/// </summary>
	private int cellTouch1 = -1;
	private int cellTouch2 = -1;
	/// <summary>
	/// Cell under the last touch-begin seen by CellTouch while a booster waits for its target, or
	/// -1 when the touch missed the grid.
	/// </summary>
	private int cellTouchBooster = -1;
	/// <summary>
	/// Chains found by CombinationsSearch and waiting for RunCombinations. The Combinations phase
	/// only advances after RunCombinations has cleared this list.
	/// </summary>
	private System.Collections.Generic.List<Combination> combinations = new System.Collections.Generic.List<Combination>();
	/// <summary>
	/// Scratch list of cells that sit in some line of three. CellGroupSeparate drains it while
	/// splitting those cells into connected combinations.
	/// </summary>
	private System.Collections.Generic.List<int> cellgroup = new System.Collections.Generic.List<int>();
	public GameObject[] boosters;

	/// <summary>
	/// Combination being built during one flood fill. CellGroupSeparate and AddCellToCombination
	/// add to it, so it must be assigned before the fill starts.
	/// </summary>
	private Combination combination;
	private CombinationMatch combinationmatch;

	private GameController gamecontroller;
	private HudRound hudround;

	/// <summary>
	/// Possible moves found by MatchesSearch. Each entry holds three cells that one allowed swap
	/// would line up; CheckHint picks from it.
	/// </summary>
	private System.Collections.Generic.List<CombinationMatch> combinationsmatch = new System.Collections.Generic.List<CombinationMatch>();
	private System.Collections.Generic.List<int> cellmatchgroup = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Objects whose animation must finish before the phase machine moves on. This class only reads
	/// the count, so other components add and remove entries.
	/// </summary>
	[System.NonSerialized]
	public System.Collections.Generic.List<GameObject> animdelay = new System.Collections.Generic.List<GameObject>();

	/// <summary>
	/// Seconds counted by CheckHint while the round waits for the user.
	/// </summary>
	private int hintcount;

	/// <summary>
	/// Chip prefabs chosen for the starting layout. Once assigned they are in cell order, and the
	/// final creation loop in ShuffleChipsInit consumes them from the front.
	/// </summary>
	private System.Collections.Generic.List<GameObject> cellsinit = new System.Collections.Generic.List<GameObject>();
	/// <summary>
	/// Chips currently playing the hint animation. StopHint and MatchesExists empty it, so the next
	/// hint is picked from fresh matches.
	/// </summary>
	private System.Collections.Generic.List<GameObject> hint = new System.Collections.Generic.List<GameObject>();

	/// <summary>
	/// Chips counted from task combinations during the current cascade. CharacterAction and
	/// CreateComboText read it, and CreateComboText resets it to zero.
	/// </summary>
	private int countcomboschips = 0;

	private bool countcombostext = false;

	/// <summary>
	/// Running counter written into each chip's MoveOrder by FallAllChips and ChipFillField; both
	/// reset it to zero.
	/// </summary>
	private int moveorder = 0;

	public BossThrow[] bossThrowsSet;
	public BossThrow[] bossThrowsRand;

	[System.NonSerialized]
	public bool maniatime=false;

	/// <summary>
	/// True in the frame a booster was cancelled or used, so the same touch does not also reselect
	/// a booster button. Reset at the end of every PhasesController call.
	/// </summary>
	private bool clearbooster = false;

	public GameObject tutorial;

	/// <summary>
	/// Limits the character's combo reaction to once per turn; it is cleared every frame in
	/// WaitUser.
	/// </summary>
	private bool comboeventcharacter=false;
	/// <summary>
	/// Set the first time CharacterAction runs in mania time; nothing in this class clears it.
	/// </summary>
	private bool maniatimeeventcharacter=false;

	/// <summary>
	/// Subscribes CheckHint to the once-per-second tick, and OnDisable removes it. A disabled round
	/// therefore neither counts hint time nor ends up subscribed twice.
	/// </summary>
	void OnEnable(){
		InterfaceController.OnEverySecond += CheckHint;
	}

	void OnDisable(){
		InterfaceController.OnEverySecond -= CheckHint;
	}

	/// <summary>
	/// Caches the controller and HUD and sets InitRound, so the first PhasesController call builds
	/// and fills the field.
	/// </summary>
	void Start ()
	{
		gamecontroller = Base.gameController ();
		hudround = Base.hudRound ();
		Base.GamePhase = Phases.InitRound;
	}

	void Update ()
	{
		PhasesController ();
	}

	/// <summary>
	/// Computes the centre of every cell so the grid is centred on this object, then writes each
	/// cell's coordinates, row and column. Both parity branches shift the first column by (n-1)/2
	/// pitches. With 4 columns and a pitch of 1, the columns sit at -1.5, -0.5, 0.5 and 1.5 from
	/// the centre; with 5 columns they run from -2 to 2.
	/// </summary>
	void InitCellsCoordinates ()
	{
		tc.Clear ();
		tr.Clear ();

		// tm is reallocated on every call. The fill loop below writes countRows*countColumns
		// entries of cells, so cells must be at least that long; BuildField sizes it exactly.
		tm = new int[countRows, countColumns];

		if (countRows > 0 && countColumns > 0) {
			float x;
			if (countColumns % 2 == 0) {
				x = gameObject.transform.position.x - ((float)countColumns / 2 - 0.5f) * (cellWidthx () / 100);
			} else {
				x = gameObject.transform.position.x - ((float)(countColumns - 1) / 2) * (cellWidthx () / 100);
			}

			float y;
			if (countRows % 2 == 0) {
				y = gameObject.transform.position.y - ((float)countRows / 2 - 0.5f) * (cellWidthy () / 100);
			} else {
				y = gameObject.transform.position.y - ((float)(countRows - 1) / 2) * (cellWidthy () / 100);
			}

			tc.Add (x);
			tr.Add (y);

			for (int i = 2; i <= countColumns; i++) {
				float newX = tc [0] + (i - 1) * cellWidthx () / 100;
				tc.Add (newX);
			}

			for(int i=2;i<=countRows;i++){
				float newY=tr[0]+(i-1)*cellWidthy()/100;
				tr.Add(newY);
			}
		}

		// Row-major fill, giving index = row*countColumns + column. With 8 columns, cell 10 is row
		// 1, column 2.
		int cur = 0;
		for (int i = 0; i < tr.Count; i++) {
			for (int col = 0; col < tc.Count; col++) {
				tm [i, col] = cur;
				cells [cur].cellx = tc [col];
				cells [cur].celly = tr [i];
				cells [cur].column = col;
				cells [cur].row = i;

				cur++;
			}
		}
	}

	/// <summary>
	/// Instantiates a background for each cell in a checkerboard of the two cellbacks prefabs and
	/// stores it in the cell's field; CellX and CellY later read positions from it. In play mode it
	/// adds a mask above each entry cell, and it hides the background of any cell that is not
	/// Active.
	/// </summary>
	void CreateFieldBack ()
	{
		// Looked up by name here rather than taken from Start, so this method does not depend on
		// Start having run.
		gamecontroller = GameObject.Find ("GameController").GetComponent<GameController> ();


		GameObject cell, chipMask;
		string cellname=string.Empty;
		for (int ind = 0; ind < cells.Length; ind++) {
			float x = cells[ind].cellx;
			float y = cells[ind].celly;
			int column = cells[ind].column;
			int row = cells[ind].row;

			Vector3 loc;
			loc = new Vector3 (x, y, 0.1f);

			// An even row+column picks cellbacks[0] and an odd one picks cellbacks[1]; row 0,
			// column 1 gives type 2.
			int celltype = 0;
			if (row % 2 == 0) {
				if (column % 2 == 0) {
					celltype = 1;
				} else {
					celltype = 2;
				}
			} else {
				if (column % 2 == 0) {
					celltype = 2;
				} else {
					celltype = 1;
				}
			}
			cell = Instantiate (gamecontroller.cellbacks[celltype-1], loc, Quaternion.identity) as GameObject;
			cell.transform.localScale = gameObject.transform.lossyScale;
			cell.transform.parent = gameObject.transform;
			cells[ind].field=cell;

			if (cells [ind].cellIn) {
				Vector3 loc2;
				// The mask sits one cell pitch above the entry cell, which is the same height at
				// which CreateChip spawns new chips.
				loc2 = new Vector3 (x, y + cellWidthy () / 100, Base.zLayer(2) - 0.05f);

				// When the field is built outside play mode, entry cells get no mask.
				if (UnityEngine.Application.isPlaying) {
					chipMask = Instantiate (GameObject.Find ("GameController").GetComponent<GameController> ().chipsMask, loc2, Quaternion.identity) as GameObject;
					chipMask.transform.localScale = gameObject.transform.lossyScale;
					chipMask.transform.parent = gameObject.transform;
				}

				// cellname is only used for the test-mode labels below.
				cellname = "CellIn";
			} else if (cells[ind].cellOut) {
				cellname = "CellOut";
			} else if (cells[ind].stateCell == Cell.fieldEnum.Block) {
				cellname = "Block";
			} else if (cells[ind].stateCell == Cell.fieldEnum.Clear) {
				cellname = "Clear";
			} else {
				cellname = string.Empty;
			}

			if (cells [ind].stateCell != Cell.fieldEnum.Active) {
				cell.GetComponent<SpriteRenderer> ().GetComponent<Renderer>().enabled = false;
				Base.getChildObjectByName (cell, "cell_back").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
				Base.getChildObjectByName (cell, "chipsMask").GetComponent<MeshRenderer>().GetComponent<Renderer>().enabled = false;
			}

			if (gamecontroller.testMode) {
				Base.getChildObjectByName (cell, "numcell").GetComponent<TextMesh> ().text = ind.ToString ();
				Base.getChildObjectByName (cell, "namecell").GetComponent<TextMesh> ().text = cellname;
			}
		}
	}

	/// <summary>
	/// DestroyImmediate also works outside play mode, so the field can be rebuilt from editor code.
	/// The field references stay set, but Unity compares destroyed objects as null.
	/// </summary>
	void DestroyFieldBack ()
	{
		for (int ind = 0; ind < cells.Length; ind++) {
			if (cells [ind].field != null) {
				DestroyImmediate (cells [ind].field);
			}
		}
	}

	/// <summary>
	/// Allocates a new cells array of countRows*countColumns, replacing the previous cell settings.
	/// Call it before FillField whenever the size changes.
	/// </summary>
	public void BuildField ()
	{
		cells = new Cell[countRows * countColumns];
	}

	/// <summary>
	/// Rebuilds the whole field in a fixed order. Old objects are cleared first, then coordinates
	/// are computed, then backgrounds are created (CellX and CellY depend on them). The preset
	/// objects of layers 0, 1 and 2 follow, and walls come last because they are placed from cell
	/// positions.
	/// </summary>
	public void FillField ()
	{

		ClearField ();
		ClearWalls ();
		InitCellsCoordinates ();
		CreateFieldBack ();

		FillLayer (0);
		FillLayer (1);
		FillLayer (2);

		FillWalls ();
	}

	/// <summary>
	/// Instantiates preset objects from setObjLayers. Layer 0 is placed on every cell that has one,
	/// while layers 1 and 2 are skipped on cells marked empty.
	/// </summary>
	void FillLayer(int layer){
		for (int cell=0;cell<cells.Length;cell++) {
			if (cells [cell].setObjLayers [layer] != null) {
				if (layer == 0) {
					CreateChipInCell (cells [cell].setObjLayers [layer], cell, layer, 0);
				} else {
					if (!cells [cell].empty) {
						CreateChipInCell (cells [cell].setObjLayers [layer], cell, layer, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Instantiates a prefab at the cell's background position, raised by h world units, at depth
	/// Base.zLayer(layer + 1). It records the instance in curObjLayers[layer] without destroying
	/// what was there. CreateChip passes one cell pitch as h, so new chips start one row above
	/// their target.
	/// </summary>
	public GameObject CreateChipInCell (GameObject chipprefab, int cell, int layer, float h)
	{
		Vector3 positionchip =
			new Vector3 (CellX (cell), CellY (cell) + h, Base.zLayer(layer+1));
		GameObject chip = Instantiate (chipprefab, positionchip, Quaternion.identity) as GameObject;
		chip.transform.localScale = gameObject.transform.lossyScale;
		chip.transform.parent = this.transform;
		cells [cell].curObjLayers [layer] = chip;

		return chip;
	}

	void clearLayer(int layer){
		for (int cell = 0; cell < cells.Length; cell++) {
			if (cells [cell].curObjLayers [layer] != null) {
				DestroyImmediate (cells [cell].curObjLayers [layer]);
			}
		}
	}

	public void ClearField ()
	{
		DestroyFieldBack ();
		clearLayer (0);
		clearLayer (1);
		clearLayer (2);
		ClearWalls ();
	}

	/// <summary>
	/// One step of the round's phase machine. The blocks run in order within a frame, so a phase
	/// set by an earlier block can be handled by a later one in the same call. For example,
	/// InitRound switches to ChipMove, and the ChipMove block then checks at once whether the fresh
	/// board holds a chain. Most transitions wait until animdelay is empty and, where it is
	/// checked, until ChipFinishMove reports that no chip has moves queued.
	/// </summary>
	private void PhasesController ()
	{
		if (Base.GamePhase == Phases.InitRound) {
			Base.videoround_count = 0;

			FillField ();
			hudround.SetBackground ();
			hudround.SetTasks ();
			hudround.SetMoves ();
			hudround.SetBoosters ();
			hudround.SetScores ();

			// Runs after the preset layers are placed, so cells with a preset chip keep it and
			// only the others get random chips.
			ShuffleChipsInit ();
			Base.GamePhase = Phases.ChipMove;

		}

		if (Base.GamePhase == Phases.WaitUser) {
			if (UserSwapCells ()) {
				StopHint ();
				SwapCells ();
				Base.GamePhase = Phases.SwapCells;
			}
			// Shows praise for the cascade that just ended; CreateComboText zeroes the count, so
			// it fires only once. It also re-arms the character's combo reaction for the next
			// turn.
			CreateComboText ();
			comboeventcharacter = false;
		}

		// SwapCells has already written the swap into cells, so this search sees the new board. A
		// swap with no chain was undone there, and the turn returns to WaitUser without costing a
		// move.
		if (Base.GamePhase == Phases.SwapCells && animdelay.Count == 0 && ChipFinishMove()) {
			CombinationsSearch ();
			if (combinations.Count > 0) {
				hudround.AddMoves (-1);

				// Exactly five moves left after this move shows the warning once.
				if (hudround.GetCountMoves () == 5) {
					CreateMovesLeftText ();
				}

				// Chips outside the new chains have their counters reset before the cascade
				// starts.
				ResetBonusesOutCombo();
				Base.GamePhase = Phases.Combinations;

				StartCoroutine (RunCombinations (true));
			} else {
				Base.GamePhase = Phases.WaitUser;
			}
		}

		// Refill after a chain or a booster. Every chip first drops as far as it can, then entry
		// cells feed new chips; mania time keeps its own phase line.
		if (Base.GamePhase == Phases.FillField || Base.GamePhase == Phases.ManiaTimeFillField) {
			if (animdelay.Count == 0) {
				FallAllChips ();
				ChipFillField ();

				if (Base.GamePhase == Phases.ManiaTimeFillField) {
					Base.GamePhase = Phases.ManiaTimeChipMove;
				} else {
					Base.GamePhase = Phases.ChipMove;
				}
			}
		}

		// Decides what follows a settled board. Tasks and moves are only checked when no chain is
		// left to clear.
		if (Base.GamePhase == Phases.ChipMove || Base.GamePhase == Phases.Nomatches) {
			if (animdelay.Count == 0 && !maniatime && ChipFinishMove ()) {
				if (CombinationsExits ()) {
					CombinationsSearch ();
					Base.GamePhase = Phases.Combinations;
					StartCoroutine (RunCombinations ( false));
				} else  if (hudround.IsTasksDone () && hudround.IsMovesDone ()) {
					Base.GamePhase = Phases.Complete;
					Base.sendMessageToObject ("InterfaceController", "OpenCatWin");
				} else if (hudround.IsTasksDone () && !hudround.IsMovesDone ()) {
					// Only rounds after round 6 enter mania time; earlier rounds are won at once.
					if (Base.curRound > 6) {
						Base.GamePhase = Phases.ManiaTimeStart;
						maniatime = true;
						CharacterAction ();
					} else {
						Base.GamePhase = Phases.Complete;
						Base.sendMessageToObject ("InterfaceController", "OpenCatWin");
					}
				}
				else if (!hudround.IsTasksDone () && hudround.IsMovesDone ()) {
					// With moves spent and tasks still open, a board with no possible swap is
					// shuffled and judged again instead of failing at once.
					if (!MatchesExists ()) {
						CreateNoMatchesText ();
						ShuffleChips ();
						Base.GamePhase = Phases.Nomatches;
					} else {
						Base.GamePhase = Phases.Failed;
						Base.sendMessageToObject ("InterfaceController", "OpenOutOfMoves");
					}
				} else {
					if (!MatchesExists ()) {
						CreateNoMatchesText ();
						ShuffleChips ();
						Base.GamePhase = Phases.Nomatches;
					} else {
						// Normal end of a turn. Cannon chips fire and the boss state is updated,
						// then BeforeWaitUser waits for their animations.
						ShotCannons ();
						hudround.CheckStateBoss ();
						Base.GamePhase = Phases.BeforeWaitUser;
					}
				}

			}
		}

		if (Base.GamePhase == Phases.BeforeWaitUser && animdelay.Count == 0) {
			// Refreshes combinationsmatch, and clears the hint, for the board the user is about to
			// play on.
			MatchesExists ();
			Base.GamePhase = Phases.WaitUser;
		}

		if (Base.GamePhase == Phases.Combinations || Base.GamePhase == Phases.ManiaTimeCombination) {
			// combinations only becomes empty when RunCombinations has finished, so this waits for
			// the whole cascade coroutine.
			if (animdelay.Count == 0 && combinations.Count == 0) {
				clearComboLabels ();
				if (Base.GamePhase == Phases.ManiaTimeCombination) {
					Base.GamePhase = Phases.ManiaTimeFillField;
				} else {
					Base.GamePhase = Phases.FillField;
				}
			}
		}

		if (maniatime) {
			if (Base.GamePhase == Phases.ManiaTimeStart && animdelay.Count == 0) {
				// Runs once per mania start, because both ManiaTimeActivateBonuses and the else
				// branch leave ManiaTimeStart.
				CreateManiaTimeText();        
				if (!ManiaTimeActivateBonuses ()) { 
					StartCoroutine (CreateBonusesRandomFromMoves ());
					Base.GamePhase = Phases.ManiaTimeActivateMovesStart;
				}
			}

			// Plus bonuses get their own phase, so all of them are spent before moves are turned
			// into bonuses. Once none are left, the remaining moves become bonuses or the round is
			// won.
			if (Base.GamePhase == Phases.ManiaTimeActivatePlus && animdelay.Count == 0 && !ManiaTimeActivateBonuses()) {
				if (!hudround.IsMovesDone ()) {
					StartCoroutine (CreateBonusesRandomFromMoves ());
					Base.GamePhase = Phases.ManiaTimeActivateMovesStart;
				} else {
					Base.GamePhase = Phases.Complete;
					Base.sendMessageToObject ("InterfaceController", "OpenCatWin");
				}
			}

			if (Base.GamePhase == Phases.ManiaTimeChipMove && animdelay.Count == 0 && ChipFinishMove ()) {
				if (CombinationsExits ()) {
					CombinationsSearch ();
					Base.GamePhase = Phases.ManiaTimeCombination;
					StartCoroutine (RunCombinations ( false));
				} else if (!ManiaTimeActivateBonuses ()) {
					if (!hudround.IsMovesDone ()) {
						StartCoroutine (CreateBonusesRandomFromMoves ());
						Base.GamePhase = Phases.ManiaTimeActivateMovesStart;
					} else {
						Base.GamePhase = Phases.Complete;
						Base.sendMessageToObject ("InterfaceController", "OpenCatWin");
					}
				}
			}

			// CreateBonusesRandomFromMoves sets this phase when it ends. The win waits until
			// ManiaTimeActivateBonuses finds no Plus, Rainbow or Cross bonus left.
			if (Base.GamePhase == Phases.ManiaTimeActivateMovesEnd && animdelay.Count == 0 && !ManiaTimeActivateBonuses()) {
				Base.GamePhase = Phases.Complete;
				Base.sendMessageToObject ("InterfaceController", "OpenCatWin");
			}
		}

		// Booster 1 on a touched Simple, Wrap or Hard chip triggers that chip and starts a refill.
		// Any other touch, including one off the grid, cancels the booster and returns to the
		// user.
		if (Base.GamePhase == Phases.Booster1 && CellTouch ()) {
			if (cellTouchBooster >= 0 && cells [cellTouchBooster].curObjLayers [1] != null) {
				TypeChip chiptype = cells [cellTouchBooster].curObjLayers [1].GetComponent<ChipBehaviour> ().typeChip;
				if (chiptype == TypeChip.ChipSimple || chiptype == TypeChip.ChipWrap || chiptype==TypeChip.ChipHard) {
					cells [cellTouchBooster].curObjLayers [1].GetComponent<ChipBehaviour> ().ActivateBooster (1);
					ClearBoosterTouch ();
					Base.GamePhase = Phases.FillField;
					hudround.UseBooster (1);
				    Base.playSound(GameObject.Find("sound_booster"));
				} else {
					ClearBoosterTouch ();
					Base.GamePhase = Phases.WaitUser;
				}
			} else {
				ClearBoosterTouch ();
				Base.GamePhase = Phases.WaitUser;
			}
		}

		// Booster 2 needs no target: it adds to every chip's counter and returns to the user in
		// the same frame.
		if (Base.GamePhase == Phases.Booster2) {
			AddAllChipsCount ();
			Base.GamePhase = Phases.WaitUser;
			hudround.UseBooster (2);
		    Base.playSound(GameObject.Find("sound_booster"));
		}

		// Booster 3 needs an empty layer 0 above a Simple, Wrap or Hard chip. It places
		// bonusLayer[2] there and then triggers the chip.
		if (Base.GamePhase == Phases.Booster3 && CellTouch ()) {
			if (cellTouchBooster >= 0 && cells [cellTouchBooster].curObjLayers [1] != null
				&& cells [cellTouchBooster].curObjLayers [0] == null) {
				TypeChip chiptype = cells [cellTouchBooster].curObjLayers [1].GetComponent<ChipBehaviour> ().typeChip;
				if (chiptype == TypeChip.ChipSimple || chiptype == TypeChip.ChipWrap || chiptype==TypeChip.ChipHard) {
					CreateChipInCell (gamecontroller.bonusLayer[2], cellTouchBooster, 0, 0);
					cells [cellTouchBooster].curObjLayers [1].GetComponent<ChipBehaviour> ().ActivateBooster(3);
					ClearBoosterTouch ();
					Base.GamePhase = Phases.FillField;
					hudround.UseBooster (3);
				} else {
					ClearBoosterTouch ();
					Base.GamePhase = Phases.WaitUser;
				}
			} else {
				ClearBoosterTouch ();
				Base.GamePhase = Phases.WaitUser;
			}
		}


		// Booster 4 needs a Simple chip with nothing on layers 0 and 2. It places bonusLayer[1] on
		// layer 0 and deletes the chip beneath it.
		if (Base.GamePhase == Phases.Booster4 && CellTouch ()) {
			if (cellTouchBooster >= 0 && cells [cellTouchBooster].curObjLayers [1] != null
				&& cells [cellTouchBooster].curObjLayers [0] == null && cells [cellTouchBooster].curObjLayers [2] == null) {
				TypeChip chiptype = cells [cellTouchBooster].curObjLayers [1].GetComponent<ChipBehaviour> ().typeChip;
				if (chiptype == TypeChip.ChipSimple) {
					CreateChipInCell (gamecontroller.bonusLayer[1], cellTouchBooster, 0, 0);
					cells [cellTouchBooster].curObjLayers [1].GetComponent<ChipBehaviour> ().DeleteChip(null);
					ClearBoosterTouch ();
					Base.GamePhase = Phases.FillField;
					hudround.UseBooster (4);
				} else {
					ClearBoosterTouch ();
					Base.GamePhase = Phases.WaitUser;
				}
			} else {
				ClearBoosterTouch ();
				Base.GamePhase = Phases.WaitUser;
			}
		}

		if (Base.GamePhase == Phases.Booster5) {
			UnwrapAll();
			Base.GamePhase = Phases.FillField;
			hudround.UseBooster (5);
		}

		// Booster 6 adds five moves and returns to the user at once.
		if (Base.GamePhase == Phases.Booster6) {
			hudround.AddMoves (5);
			Base.GamePhase = Phases.WaitUser;
			hudround.UseBooster (6);
		}
		// Booster 8 is only consumed if the boss is not already in the stars state.
		if (Base.GamePhase == Phases.Booster8) {
			if (!hudround.IsBossStars ()) {
				hudround.SetBossIsStars ();
				hudround.UseBooster (8);
			}
			Base.GamePhase = Phases.WaitUser;
		}

		// A booster button acts only in WaitUser and not in a frame where a booster was just
		// cleared. A used booster opens its panel through a message named OpenBooster plus its
		// number; an unused one is armed on the HUD.
		foreach (GameObject booster in hudround.boosterscur) {
			if (BaseController.touchEventBeganByObject (booster)) {
				if (Base.GamePhase == Phases.WaitUser && !clearbooster) {
					if (booster.GetComponent<Booster> ().IsUsed ()) {
						Base.sendMessageToObject ("InterfaceController", "OpenBooster" + booster.GetComponent<Booster> ().numbooster.ToString ());
					} else {
						hudround.BoosterTouch (booster.GetComponent<Booster> ().numbooster);
					}
				}
			}
		}
		clearbooster = false;
	}

	/// <summary>
	/// Activates all bonuses of one type per call, with priority Plus, then Rainbow, then Cross,
	/// and sets the phase that should follow. Returns false when none of the three types is on
	/// layer 0, which callers treat as the end of bonus activation.
	/// </summary>
	private bool ManiaTimeActivateBonuses ()
	{
		if (ExistBonusesType (TypeChip.ChipPlus)) {
			ActivateAllBonusesType (TypeChip.ChipPlus);
			Base.GamePhase = Phases.ManiaTimeActivatePlus;
			return true;
		}
		if (ExistBonusesType (TypeChip.ChipRainbow)) {
			ActivateAllBonusesType (TypeChip.ChipRainbow);
			Base.GamePhase = Phases.ManiaTimeFillField;
			return true;
		}
		if (ExistBonusesType (TypeChip.ChipCross)) {
			ActivateAllBonusesType (TypeChip.ChipCross);
			Base.GamePhase = Phases.ManiaTimeFillField;
			return true;
		}
		return false;
	}

	public void CheckNoMatches ()
	{
		if (!MatchesExists ()) {
			CreateNoMatchesText ();
			ShuffleChips ();
			Base.GamePhase = Phases.Nomatches;
		}
	}

	/// <summary>
	/// Finds every chain on the board. A Simple or Wrap chip joins cellgroup when it is at an end
	/// or in the middle of a vertical or horizontal line of three with the same subtype. Only the
	/// centre chip's type is checked; neighbours are compared by subtype alone. The loop below then
	/// splits cellgroup into connected groups, one Combination each.
	/// </summary>
	void CombinationsSearch ()
	{
		for (int cell = cells.Length-1; cell >=0; cell--) {
			GameObject gamechip = cells [cell].curObjLayers[1];

			if (gamechip != null) {
				TypeChip typechip = GetTypeChip (cell,1);
				int cellup, cellup2;
				int celldown, celldown2;
				int cellleft, cellleft2;
				int cellright, cellright2;
				int subtype;

				cellup = CellUp (cell);
				cellup2 = CellUp (cellup);

				celldown= CellDown (cell);
				celldown2= CellDown (celldown);

				cellleft = CellLeft (cell);
				cellleft2 = CellLeft (cellleft);

				cellright = CellRight (cell);
				cellright2 = CellRight (cellright);
			
				if (typechip == TypeChip.ChipSimple || typechip==TypeChip.ChipWrap) {
					subtype = GetSubTypeChip (cell, 1);
					// GetSubTypeChip returns -1 for an empty or off-grid neighbour, so each test
					// needs two real neighbours carrying the centre chip's subtype.
					if (subtype == GetSubTypeChip (cellup, 1) && subtype == GetSubTypeChip (cellup2, 1)
					    || subtype == GetSubTypeChip (cellup, 1) && subtype == GetSubTypeChip (celldown, 1)
					    || subtype == GetSubTypeChip (celldown, 1) && subtype == GetSubTypeChip (celldown2, 1)
					    || subtype == GetSubTypeChip (cellleft, 1) && subtype == GetSubTypeChip (cellleft2, 1)
					    || subtype == GetSubTypeChip (cellleft, 1) && subtype == GetSubTypeChip (cellright, 1)
					    || subtype == GetSubTypeChip (cellright, 1) && subtype == GetSubTypeChip (cellright2, 1)) {
						AddToCellGroup (cell);
						continue;
					}
				}
			}
		}

		// Each pass flood-fills from the first remaining cell, and the fill removes every cell it
		// reaches from cellgroup, so the loop ends. Because diagonals count as neighbours, a
		// vertical and a horizontal line that share a cell or touch at a corner become one
		// combination.
		while (cellgroup.Count > 0) {
			combination = new Combination ();
			CellGroupSeparate (cellgroup[0]);
			combinations.Add (combination);
		}
		cellgroup.Clear ();
	}

	/// <summary>
	/// Uses the same six line tests as CombinationsSearch, but stops at the first hit and changes
	/// nothing. It answers whether the board already holds a chain, which SwapCells and both
	/// shuffles rely on.
	/// </summary>
	bool CombinationsExits ()
	{
		for (short cell = 0; cell < cells.Length; cell++) {
			GameObject gamechip = cells[cell].curObjLayers[1];

			if (gamechip != null) {
				TypeChip typechip = GetTypeChip (cell,1);
				int cellup, cellup2;
				int celldown, celldown2;
				int cellleft, cellleft2;
				int cellright, cellright2;

				cellup = CellUp (cell);
				cellup2 = CellUp (cellup);

				celldown = CellDown (cell);
				celldown2 = CellDown (celldown);

				cellleft = CellLeft (cell);
				cellleft2 = CellLeft (cellleft);

				cellright = CellRight (cell);
				cellright2 = CellRight (cellright);

				if (typechip == TypeChip.ChipSimple || typechip==TypeChip.ChipWrap) {
					int subtype = GetSubTypeChip (cell,1);
				
					if (subtype == GetSubTypeChip (cellup, 1) && subtype == GetSubTypeChip (cellup2, 1)) {
						return true;
					}
					if (subtype == GetSubTypeChip (cellup, 1) && subtype == GetSubTypeChip (celldown, 1)) {
						return true;
					}
					if (subtype == GetSubTypeChip (celldown, 1) && subtype == GetSubTypeChip (celldown2, 1)) {
						return true;
					}
					if (subtype == GetSubTypeChip (cellleft, 1) && subtype == GetSubTypeChip (cellleft2, 1)) {
						return true;
					}
					if (subtype == GetSubTypeChip (cellleft, 1) && subtype == GetSubTypeChip (cellright, 1)) {
						return true;
					}
					if (subtype == GetSubTypeChip (cellright, 1) && subtype == GetSubTypeChip (cellright2, 1)) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Recursive flood fill. It adds the cell, with its chip's DateMove, to combination unless it
	/// is already there, then tries all eight neighbours through AddCellToCombination, which
	/// recurses into each same-subtype neighbour still in cellgroup.
	/// </summary>
	void CellGroupSeparate (int cell)
	{
		CellDate cellposition = new CellDate (cell, cellDateMove(cell));

		if (!combination.ComboCellContains (cell)) {
			combination.cells.Add (cellposition);
			cellgroup.Remove (cell);
		}

		AddCellToCombination (cell, CellDirect.CellUp);
		AddCellToCombination (cell, CellDirect.CellDown);
		AddCellToCombination (cell, CellDirect.CellLeft);
		AddCellToCombination (cell, CellDirect.CellRight);
		AddCellToCombination (cell, CellDirect.CellUpLeft);
		AddCellToCombination (cell, CellDirect.CellUpRight);
		AddCellToCombination (cell, CellDirect.CellDownLeft);
		AddCellToCombination (cell, CellDirect.CellDownRight);
	}

	/// <summary>
	/// Reads the layer-1 chip without a null check, so it is only called for cells known to hold a
	/// chip, such as members of cellgroup.
	/// </summary>
	float cellDateMove(int cell){
		return cells[cell].curObjLayers[1].GetComponent<ChipBehaviour>().DateMove;
	}

	void AddCellToCombination (int cell, CellDirect direct)
	{
		int subtype = GetSubTypeChip(cell, 1);
		int cellnext = -1;

		if (direct == CellDirect.CellUp) {
			cellnext = CellUp (cell);
		}

		if (direct == CellDirect.CellDown) {
			cellnext = CellDown (cell);
		}

		if (direct == CellDirect.CellLeft) {
			cellnext = CellLeft (cell);
		}

		if (direct == CellDirect.CellRight) {
			cellnext = CellRight (cell);
		}

		if (direct == CellDirect.CellUpLeft) {
			cellnext = CellUpLeft (cell);
		}

		if (direct == CellDirect.CellUpRight) {
			cellnext = CellUpRight (cell);
		}

		if (direct == CellDirect.CellDownLeft) {
			cellnext = CellDownLeft (cell);
		}

		if (direct == CellDirect.CellDownRight) {
			cellnext = CellDownRight (cell);
		}

		int subtypenext = GetSubTypeChip (cellnext,1);
		// A neighbour joins only if it is itself in cellgroup, so a same-subtype chip that touches
		// a chain without being in any line stays out. Removing it from cellgroup before recursing
		// prevents revisits.
		if (cellnext >= 0 && subtypenext == subtype && cellgroup.Contains (cellnext)) {

			CellDate cellposition = new CellDate (cellnext, cellDateMove(cellnext));

			if (!combination.ComboCellContains (cellnext)) {
				combination.cells.Add (cellposition);
				cellgroup.Remove (cellnext);
				CellGroupSeparate (cellnext);
			}
		}
	}

	void AddToCellGroup (int cell)
	{
		if (!cellgroup.Contains (cell)) {
			cellgroup.Add (cell);
		}
	}

	/// <summary>
	/// Coroutine that clears the found chains one by one, half a second apart. FillCombo receives
	/// the swap flag first. A task combination deletes its chips in a separate coroutine. A
	/// combination with a wrap cell hands its other cells to that chip's ChipWrap, and any other
	/// combination deletes its chips directly. Clearing combinations at the end is what lets
	/// PhasesController leave the Combinations phase.
	/// </summary>
	IEnumerator RunCombinations (bool swap)
	{
		foreach (Combination combo in combinations) {
			if (combo.cells.Count > 0) {
				combo.FillCombo (swap);
				if (combo.isInTask) {
					StartCoroutine (deleteChipTaskInCombo (combo));
				} else {
					if (combo.cellwrap >= 0) {
						GameObject chip = cells [combo.cellwrap].curObjLayers [1];
						foreach (CellDate cell in combo.cells) {
							if (cell.cell != combo.cellwrap) {
								chip.GetComponent<ChipWrap> ().chipswrap.Add(cell.cell);
							}
							// Every chip in the chain gets the combo reference; clearComboLabels
							// removes it again once the cascade ends.
							cells[cell.cell].curObjLayers[1].GetComponent<ChipBehaviour> ().combo = combo;
						}
						chip.GetComponent<ChipWrap> ().DoWrap ();
					} else {
						foreach (CellDate cell in combo.cells) {
							cells[cell.cell].curObjLayers[1].GetComponent<ChipBehaviour> ().combo = combo;
							DeleteChip (cell.cell, 1);
						}
					}
					combo.AddBonusesChips ();
				}
				Base.playSound (GameObject.Find ("sound_combo"));
				yield return new WaitForSeconds (0.5f);
			}
		}
		combinations.Clear ();
		CharacterAction ();
	}

	/// <summary>
	/// Deletes the task combination's chips from the end of cellssortnum to the start, 0.05 seconds
	/// apart, then creates the count chips and bonuses. Within this class, this is the only place
	/// countcomboschips grows, by the combination's countcombochips.
	/// </summary>
	IEnumerator deleteChipTaskInCombo(Combination combo){
		for (int cell = combo.cellssortnum.Count - 1; cell >= 0; cell--) {
			DeleteChip (combo.cellssortnum [cell], 1);
			yield return new WaitForSeconds (0.05f);
		}
		combo.CreateCountChips ();
		combo.AddBonusesChips ();
		countcomboschips += combo.countcombochips;
	}

	void DeleteChip (int cell, int layer)
	{
		GameObject chip = cells [cell].curObjLayers[layer];
		if (chip != null) {
			chip.GetComponent<ChipBehaviour> ().DeleteChip(null);
		}
	}


	public bool CombosCellContains (int cell)
	{
		foreach (Combination combo in combinations){
			if (combo.ComboCellContains (cell))
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// Drops the combo reference from layer 0 and layer 1 objects once a cascade has ended, so no
	/// object keeps pointing at a finished combination.
	/// </summary>
	void clearComboLabels ()
	{
		for (short ind = 0; ind < cells.Length; ind++) {
			GameObject chip=cells[ind].curObjLayers[0];

			if (chip != null) {
				chip.GetComponent<ChipBehaviour> ().combo = null;
			}

			chip=cells[ind].curObjLayers[1];

			if (chip != null) {
				chip.GetComponent<ChipBehaviour> ().combo = null;
			}
		}
	}

	/// <summary>
	/// Shows one praise text based on the chip count of the last cascade: 15 to 19 gives Great, 20
	/// to 34 Awesome, and 35 or more Fantastic, so a count of 22 shows Awesome. It runs every
	/// WaitUser frame and always zeroes the count, so the text appears only once per cascade.
	/// </summary>
	void CreateComboText ()
	{
		if (countcomboschips >= 15 && countcomboschips < 20) {
			Vector3 loc;
			loc = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, Base.zLayer(5));
			GameObject blast = (GameObject)Instantiate (gamecontroller.combo_text, loc, Quaternion.identity);
			blast.GetComponent<ComboText>().SetComboText("Great");
			blast.transform.parent = gameObject.transform;
		}
		if (countcomboschips >= 20 && countcomboschips < 35) {
			Vector3 loc;
			loc = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, Base.zLayer(5));
			GameObject blast = (GameObject)Instantiate (gamecontroller.combo_text, loc, Quaternion.identity);
			blast.GetComponent<ComboText>().SetComboText("Awesome");
			blast.transform.parent = gameObject.transform;
		}
		if (countcomboschips >= 35) {
			Vector3 loc;
			loc = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, Base.zLayer(5));
			GameObject blast = (GameObject)Instantiate (gamecontroller.combo_text, loc, Quaternion.identity);
			blast.GetComponent<ComboText>().SetComboText("Fantastic");
			blast.transform.parent = gameObject.transform;
		}
		countcomboschips = 0;
	}

	/// <summary>
	/// Outside mania time, a Simple or Claw round makes the character react once per turn when the
	/// cascade counted enough chips: at least 5 from round 2 on, at least 3 before that. In mania
	/// time, a Manual round runs CharacterGoodRun once.
	/// </summary>
	void CharacterAction(){
		if (!comboeventcharacter && !maniatime) {
			if (typround == RoundType.Simple || typround==RoundType.Claw) {
				if ((Base.curRound >= 2 && countcomboschips >= 5) || (Base.curRound < 2 && countcomboschips >= 3)) {
					hudround.SetStateCharactersGood (2);
					comboeventcharacter = true;
				}
			}
		}
		if (maniatime && !maniatimeeventcharacter) {
			if (typround == RoundType.Manual) {
				hudround.CharacterGoodRun ();
			}
			maniatimeeventcharacter = true;
		}
	}

	/// <summary>
	/// Chips that are not part of a found combination have their counters reset.
	/// </summary>
	void ResetBonusesOutCombo(){
		for (int cell = 0; cell < cells.Length; cell++) {
			GameObject chip = cells [cell].curObjLayers[1];
			if (chip != null && !CombosCellContains (cell)) {
				chip.GetComponent<ChipBehaviour> ().ResetCountChip ();
			}
		}
	}

	/// <summary>
	/// Coroutine that turns each remaining move into a bonus, half a second apart. It picks a free
	/// cell, sends a particle from the moves counter to it carrying a bonusLayer prefab, and takes
	/// one move. The first bonus is always bonusLayer[2]; later ones come from Base.RandomExcept
	/// with index 1 excluded. It stops early when no free cell is left and always ends in
	/// ManiaTimeActivateMovesEnd.
	/// </summary>
	IEnumerator CreateBonusesRandomFromMoves(){
		Vector3 posparticlestart=hudround.GetPositionTextMoves();
		int countmoves = hudround.GetCountMoves ();
		bool firstmove = true;
		while (countmoves > 0){
			if (!ExistFreeCellBonus ())
				break;
			int ind=0;
			if (firstmove){
				ind=2;
				firstmove=false;
			}else ind=Base.RandomExcept(0,3,new int[]{1});
			int cell=RandomCellBonus();
			try{
			// Putting the particle prefab into layer 0 marks the cell as taken, so RandomCellBonus
			// and ExistFreeCellBonus skip it on the next pass. Any exception in this block is
			// ignored, and the move is still spent.
			cells [cell].curObjLayers [0] = gamecontroller.movesparticle;
			GameObject particle = (GameObject)Instantiate (gamecontroller.movesparticle, posparticlestart, Quaternion.identity);
			particle.GetComponent<ChipMovesParticle>().cellmove = cell;
			particle.GetComponent<ChipMovesParticle>().bonus = gamecontroller.bonusLayer[ind];
			}catch {
			}
			hudround.AddMoves (-1);
			
			countmoves--;
			
			yield return new WaitForSeconds (0.5f);
		}
		Base.GamePhase = Phases.ManiaTimeActivateMovesEnd;
	}

	/// <summary>
	/// Samples cells at random until one has a movable chip on an Active cell with layer 0 empty,
	/// the same test as ExistFreeCellBonus. It does not end while no such cell exists, so callers
	/// check ExistFreeCellBonus first.
	/// </summary>
	public int RandomCellBonus(){
		int cell = Random.Range (0, cells.Length);
		Cell.fieldEnum state = cells [cell].stateCell;
		GameObject chip = cells [cell].curObjLayers [0];
		while (cells [cell].curObjLayers [1] == null || chip!=null || state != Cell.fieldEnum.Active || !isMovableChip(cell)) {
			cell = Random.Range (0, cells.Length);
			state = cells [cell].stateCell;
			chip = cells [cell].curObjLayers [0];
		}
		return cell;
	}

	/// <summary>
	/// Plus and Rainbow bonuses are activated with the chip beneath them. For any other type, the
	/// layer-1 chip under the bonus is deleted instead.
	/// </summary>
	void ActivateAllBonusesType(TypeChip type){
		for (int cell = 0; cell < cells.Length; cell++) {
			GameObject chip=cells [cell].curObjLayers [0];
			GameObject chipsimple = cells [cell].curObjLayers [1];
			if (chip != null && chip.GetComponent<ChipBehaviour> ().typeChip == type) {
				if (type == TypeChip.ChipPlus || type==TypeChip.ChipRainbow) {
					chip.GetComponent<ChipBehaviour> ().ActivateBonusChip (cells [cell].curObjLayers[1]);
				} else if (chipsimple != null) {
					chipsimple.GetComponent<ChipBehaviour> ().DeleteChip(null);
				}
			}
		}
	}

	/// <summary>
	/// An exception on one cell is ignored and the scan continues.
	/// </summary>
	bool ExistBonusesType (TypeChip type)
	{
		for (int cell = 0; cell < cells.Length; cell++) {
			GameObject chip=cells [cell].curObjLayers [0];
			try{
			if (chip != null && chip.GetComponent<ChipBehaviour> ().typeChip == type) {
				return true;
			}
			}catch {
			}
		}
		return false;
	}

	/// <summary>
	/// except lets a caller rule out cells it has already claimed; null rules out none.
	/// </summary>
	public bool ExistFreeCellBonus(List<int> except = null){
		for (int cell = 0; cell < cells.Length; cell++) {
			Cell.fieldEnum state = cells [cell].stateCell;
			if (cells[cell].curObjLayers[1] != null && state == Cell.fieldEnum.Active && cells[cell].curObjLayers[0]==null &&
				isMovableChip(cell) && (except == null || !except.Contains(cell))) {
				return true;
			}
		}
		return false;
	}

	void ClearBoosterTouch ()
	{
		hudround.ClearBoosterTouch ();
		clearbooster = true;
	}

	void AddAllChipsCount ()
	{
		for (int cell = 0; cell < cells.Length; cell++) {
			if (cells [cell].curObjLayers [1] != null) {
				cells [cell].curObjLayers[1].GetComponent<ChipBehaviour> ().AddCountChip ();
			}
		}
	}

	void UnwrapAll(){ 
		for (int cell = 0; cell < cells.Length; cell++) {
			GameObject chip = cells [cell].curObjLayers [1];
			if (chip != null && chip.GetComponent<ChipBehaviour>().typeChip== TypeChip.ChipWrap) {
				chip.GetComponent<ChipWrap>().ChipNext(false);
			}
		}
	}

	/// <summary>
	/// Rebuilds combinationsmatch and reports whether at least one swap would create a line of
	/// three. It also empties hint, so the next hint is drawn from the new list.
	/// </summary>
	public bool MatchesExists ()
	{
		hint.Clear ();
		MatchesSearch ();

		if (combinationsmatch.Count > 0) {
			return true;
		}
		return false;
	}

	void MatchesSearch ()
	{
		combinationsmatch.Clear ();
		cellmatchgroup.Clear ();

		for (int cell = 0; cell < cells.Length; cell++) {
			AddToMatches (cell, MatchMode.Search);
		}
	}

	/// <summary>
	/// Tests sixteen move patterns around a Simple or Wrap chip. Each call passes three cells that
	/// must share a subtype, followed by the two cells to swap. For example, (cell, up, up2right)
	/// with a swap of up2 and up2right means the chip to the right of up2 slides left into the
	/// column, completing cell, up, up2. The first four patterns move the chip at cell sideways
	/// into a line, and the next four move it one step toward two chips already in a row.
	/// </summary>
	bool AddToMatches (int cell, MatchMode mode)
	{
		GameObject gamechip = cells [cell].curObjLayers [1];

		if (gamechip != null) {
			TypeChip typechip = GetTypeChip (cell,1);

			if (typechip == TypeChip.ChipSimple || typechip==TypeChip.ChipWrap) {

				int cellup, cellup2, cellup3, cellupleft, cellupright, cellup2left, cellup2right;
				int celldown, celldown2, celldown3, celldownleft, celldownright, celldown2left, celldown2right;
				int cellright, cellright2, cellright3, cellright2up, cellright2down;
				int cellleft, cellleft2, cellleft3, cellleft2up, cellleft2down;

				cellup = CellUp (cell);
				cellup2 = CellUp (cellup);
				cellup3 = CellUp (cellup2);
				cellupleft = CellUpLeft (cell);
				cellupright = CellUpRight (cell);
				cellup2left = CellLeft (cellup2);
				cellup2right = CellRight (cellup2);
				celldown = CellDown (cell);
				celldown2 = CellDown (celldown);
				celldown3 = CellDown (celldown2);
				celldownleft = CellDownLeft (cell);
				celldownright = CellDownRight (cell);
				celldown2left = CellLeft (celldown2);
				celldown2right = CellRight (celldown2);
				cellright = CellRight (cell);
				cellright2 = CellRight (cellright);
				cellright3 = CellRight (cellright2);
				cellright2up = CellUpRight (cellright);
				cellright2down = CellDownRight (cellright);
				cellleft = CellLeft (cell);
				cellleft2 = CellLeft (cellleft);
				cellleft3 = CellLeft (cellleft2);
				cellleft2up = CellUpLeft (cellleft);
				cellleft2down = CellDownLeft (cellleft);

				AddToCellMatchGroup (cell, cellupleft, cellupright, mode, cell, cellup);
				AddToCellMatchGroup (cell, cellupright, celldownright, mode, cell, cellright);
				AddToCellMatchGroup (cell, celldownleft, celldownright, mode, cell, celldown);
				AddToCellMatchGroup (cell, cellupleft, celldownleft, mode, cell, cellleft);
				AddToCellMatchGroup (cell, cellup2, cellup3, mode, cell, cellup);
				AddToCellMatchGroup (cell, cellright2, cellright3, mode, cell, cellright);
				AddToCellMatchGroup (cell, celldown2, celldown3, mode, cell, celldown);
				AddToCellMatchGroup (cell, cellleft2, cellleft3, mode, cell, cellleft);
				AddToCellMatchGroup (cell, cellup, cellup2right, mode, cellup2, cellup2right);
				AddToCellMatchGroup (cell, cellup, cellup2left, mode, cellup2, cellup2left);
				AddToCellMatchGroup (cell, cellright, cellright2up, mode, cellright2, cellright2up);
				AddToCellMatchGroup (cell, cellright, cellright2down, mode, cellright2, cellright2down);
				AddToCellMatchGroup (cell, celldown, celldown2right, mode, celldown2, celldown2right);
				AddToCellMatchGroup (cell, celldown, celldown2left, mode, celldown2, celldown2left);
				AddToCellMatchGroup (cell, cellleft, cellleft2up, mode, cellleft2, cellleft2up);
				AddToCellMatchGroup (cell, cellleft, cellleft2down, mode, cellleft2, cellleft2down);
			}
		}

		return false;
	}

	
	/// <summary>
	/// Records the triple only if all three share a subtype, PossibleSwapCells allows the swap, and
	/// none of the three is already in a recorded match. The list therefore holds disjoint triples,
	/// and a chip appears in at most one hint.
	/// </summary>
	void AddToCellMatchGroup (int cell1, int cell2, int cell3, MatchMode mode, int cellpos1, int cellpos2)
	{
		if (mode == MatchMode.Search) {
			int subtype1 = GetSubTypeChip(cell1, 1);
			int subtype2 = GetSubTypeChip(cell2, 1);
			int subtype3 = GetSubTypeChip(cell3, 1);

			if (subtype1 == subtype2 && subtype1 == subtype3 && PossibleSwapCells (cellpos1, cellpos2) && !CellInCombinationsMatch (cell1)
				&& !CellInCombinationsMatch (cell2) && !CellInCombinationsMatch (cell3)) {
				combinationmatch = new CombinationMatch ();
				combinationmatch.cells.Add (cell1);
				combinationmatch.cells.Add (cell2);
				combinationmatch.cells.Add (cell3);
				combinationsmatch.Add (combinationmatch);
			}
		}
	}

	bool CellInCombinationsMatch (int cell)
	{
		foreach (CombinationMatch combo in combinationsmatch) {
			for (int i = 0; i < combo.cells.Count; i++) {
				if (combo.cells [i] == cell) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rearranges the movable layer-1 chips among the cells that already hold them; immovable chips
	/// and empty cells stay where they are. Only the cells array changes until an arrangement is
	/// accepted. Each chip then gets its new cell queued as a move so it animates there.
	/// </summary>
	void ShuffleChips(int tries = 0){
		List<GameObject> chipslist = new List<GameObject> ();
		List<GameObject> chipsshuffle = new List<GameObject> ();
		GameObject chip;

		for (int cell = 0; cell < cells.Length; cell++) {
			chip = cells [cell].curObjLayers [1];
			if (chip != null && chip.GetComponent<ChipBehaviour>().IsMovableChip) {
				chipslist.Add (chip);
			}
		}

		int rand = 0;
		while (chipslist.Count > 0) {
			rand = Random.Range (0, chipslist.Count);
			chipsshuffle.Add (chipslist [rand]);
			chipslist.RemoveAt (rand);
		}

		for (int cell = 0; cell < cells.Length; cell++) {
			chip = cells [cell].curObjLayers [1];
			if (chip != null && chip.GetComponent<ChipBehaviour> ().IsMovableChip) {
				// Cells are refilled in the same index order and with the same filter as the
				// collection loop, so every slot taken gets exactly one chip back.
				cells [cell].curObjLayers [1] = chipsshuffle [0];
				chipsshuffle.RemoveAt (0);
			}
		}

		// Reshuffles recursively until the board has at least one possible swap and no ready-made
		// match; a board where no arrangement satisfies both keeps its 100th one.
		if ((!this.MatchesExists ()||this.CombinationsExits()) && tries < 100) {
			this.ShuffleChips (tries + 1);
		} else {
			for (int cell = 0; cell < cells.Length; cell++) {
				chip= cells[cell].curObjLayers[1];
				if (chip != null && chip.GetComponent<ChipBehaviour>().IsMovableChip) {
					chip.GetComponent<ChipBehaviour> ().AddCellMove (cell);
				}
			}
		}
	}

	/// <summary>
	/// Spawns the message prefab at the field centre at depth Base.zLayer(5); the instance is
	/// neither kept nor parented.
	/// </summary>
	void CreateNoMatchesText ()
	{
		Vector3 loc;
		loc = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, Base.zLayer(5));
		GameObject blast = (GameObject)Instantiate (gamecontroller.nomatches_text, loc, Quaternion.identity);
	}

	public void CreateMovesLeftText ()
	{
		Vector3 loc;
		loc = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, Base.zLayer(5));
		GameObject blast = (GameObject)Instantiate (gamecontroller.movesleft_text, loc, Quaternion.identity);
	}

	void CreateManiaTimeText ()
	{
		Vector3 loc;
		loc = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, Base.zLayer(5));
		GameObject blast = (GameObject)Instantiate (gamecontroller.maniatime_text, loc, Quaternion.identity);
	}

	/// <summary>
	/// Allows a swap only between two orthogonally adjacent Active cells holding movable chips,
	/// with no wall between them and neither chip a ChipSurprise. The two coordinate checks first
	/// reject any pair that differs in both row and column, then any pair more than one step apart.
	/// Cells at (row 2, column 3) and (row 2, column 5) fail the second check.
	/// </summary>
	bool PossibleSwapCells (int cell1, int cell2)
	{
		if (cell1 < 0 || cell2 < 0)
			return false;

		if (cells [cell1].curObjLayers [1] == null || cells [cell2].curObjLayers [1] == null)
			return false;

		if (cells [cell1].stateCell != Cell.fieldEnum.Active || cells [cell2].stateCell != Cell.fieldEnum.Active)
			return false;

		if (!isMovableChip (cell1) || !isMovableChip (cell2))
			return false;

		if (cells [cell1].column != cells [cell2].column && cells [cell1].row != cells [cell2].row)
			return false;

		if (Mathf.Abs (cells [cell1].column - cells [cell2].column) > 1 || Mathf.Abs (cells [cell1].row - cells [cell2].row) > 1)
			return false;

		if (IsWallExists (cell1, cell2))
			return false;

		if (cells [cell1].curObjLayers [1].GetComponent<ChipBehaviour> ().typeChip == TypeChip.ChipSurprise
			|| cells [cell2].curObjLayers [1].GetComponent<ChipBehaviour> ().typeChip == TypeChip.ChipSurprise)
			return false;

		return true;
	}

	/// <summary>
	/// Reads a swap either as two taps or as a drag. On a touch-begin, the first tap picks
	/// cellTouch1. A second tap picks cellTouch2 and succeeds if the pair may swap; otherwise the
	/// selection resets and the same tap becomes the new first cell. On a move, the larger axis of
	/// the delta picks the neighbour: dx 0.3 with dy -0.1 picks the cell to the right, while a
	/// larger positive dy picks the row above.
	/// </summary>
	bool UserSwapCells ()
	{
		if (BaseController.touchEvent (PhasesTouch.Began)) {
			if (cellTouch1 >= 0 && cellTouch2 == -1) {
				cellTouch2 = CellXY (BaseController.getTouchPosition ());
				if (cellTouch2 >= 0 && PossibleSwapCells (cellTouch1, cellTouch2)) {
					return true;
				} else {
					ResetSwapTouch ();
				}
			}

			if (cellTouch1 == -1) {
				cellTouch1 = CellXY (BaseController.getTouchPosition ());
			}
		}

		if (BaseController.touchEvent (PhasesTouch.Moved)) {
			if (cellTouch1 == -1) {
				cellTouch1 = CellXY (BaseController.getTouchPosition ());
			}

			if (cellTouch1 >= 0 && cellTouch2 == -1) {
				dx = BaseController.getDeltaPositionX (2);
				dy = BaseController.getDeltaPositionY (2);

				if (dx != 0 || dy != 0) {
					if (Mathf.Abs (dx) > Mathf.Abs (dy)) {
						if (dx > 0) {
							cellTouch2 = CellRight (cellTouch1);
						} else {
							cellTouch2 = CellLeft (cellTouch1);
						}
					} else {
						if (dy > 0) {
							cellTouch2 = CellUp (cellTouch1);
						} else {
							cellTouch2 = CellDown (cellTouch1);
						}
					}
					if (cellTouch2 >= 0 && PossibleSwapCells (cellTouch1, cellTouch2)) {
						return true;
					} else {
						ResetSwapTouch ();
						return false;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Writes the swap into cells first, so CombinationsExits tests the swapped board. With a
	/// chain, each chip gets one move to the other cell. Without one, each chip gets a trip to the
	/// other cell and back, the array is restored and the wrong-move sound plays. clearPrev is
	/// false because this method manages both slots itself.
	/// </summary>
	void SwapCells ()
	{
		GameObject chip1, chip2;

		chip1 = cells [cellTouch1].curObjLayers [1];
		chip2 = cells [cellTouch2].curObjLayers [1];

		cells [cellTouch1].curObjLayers [1] = chip2;
		cells [cellTouch2].curObjLayers [1] = chip1;

		if (CombinationsExits ()) {
			MoveChipToCell (chip1, cellTouch2, false);
			MoveChipToCell (chip2, cellTouch1, false);
		} else {
			MoveChipToCell (chip1, cellTouch2, false);
			MoveChipToCell (chip1, cellTouch1, false);
			MoveChipToCell (chip2, cellTouch1, false);
			MoveChipToCell (chip2, cellTouch2, false);

			cells [cellTouch1].curObjLayers [1] = chip1;
			cells [cellTouch2].curObjLayers [1] = chip2;

			Base.playSound (GameObject.Find("sound_wrongmove"));
		}
		ResetSwapTouch ();
	}

	void ResetSwapTouch ()
	{
		cellTouch1 = -1;
		cellTouch2 = -1;
	}

	/// <summary>
	/// Returns the first cell whose background lies within half a pitch of the point in both X and
	/// Y, or -1. The bounds are strict, so a point exactly on the border between two cells hits
	/// neither.
	/// </summary>
	public int CellXY(Vector3 position){
		for (int cell = 0; cell < cells.Length; cell++) {
			if (position.x < CellX (cell) + cellWidthx () / 200 && position.x > CellX (cell) - cellWidthx () / 200 &&
				position.y < CellY (cell) + cellWidthy () / 200 && position.y > CellY (cell) - cellWidthy () / 200) {
				return cell;
			}
		}
		return -1;
	}

	/// <summary>
	/// Draws a random prefab for every Active, non-empty cell without a preset chip and shuffles
	/// the draws. It writes the prefabs themselves into curObjLayers[1], so MatchesExists and
	/// CombinationsExits can test the layout before anything is instantiated. Once a layout is
	/// accepted, CreateChip turns each prefab into an instance in the same cell order, replacing
	/// the prefab reference.
	/// </summary>
	void ShuffleChipsInit(int tries = 0){
		cellsinit.Clear ();
		List<GameObject> chipsshuffle = new List<GameObject> ();

		for (int cell = 0; cell < cells.Length; cell++) {
			if (cells[cell].stateCell == Cell.fieldEnum.Active && cells[cell].setObjLayers[1]==null
				 && !cells[cell].empty) {
				cellsinit.Add (chips [Random.Range (0, chips.Length)]);
			}
		}

		int rand = 0;
		while (cellsinit.Count > 0) {
			rand = Random.Range (0, cellsinit.Count);
			chipsshuffle.Add (cellsinit [rand]);
			cellsinit.RemoveAt (rand);
		}

		for (int cell = 0; cell < cells.Length; cell++) {
			if (cells[cell].stateCell == Cell.fieldEnum.Active && cells[cell].setObjLayers[1]==null
				&& !cells[cell].empty) {
				// cellsinit is refilled in cell order as prefabs are assigned, so the creation
				// loop below can take them from the front.
				cells [cell].curObjLayers [1] = chipsshuffle [0];
				cellsinit.Add (chipsshuffle [0]);
				chipsshuffle.RemoveAt (0);
			}
		}

		// Same retry rule as ShuffleChips: the starting layout must offer a move but contain no
		// match, otherwise the whole draw is repeated, at most 100 times.
		if ((!this.MatchesExists () || this.CombinationsExits ()) && tries < 100) {
			this.ShuffleChipsInit (tries + 1);
		} else {
			for (int cell = 0; cell < cells.Length; cell++) {
				if (cells[cell].stateCell == Cell.fieldEnum.Active && cells[cell].setObjLayers[1]==null
					&& !cells[cell].empty) {
					CreateChip(cell, cellsinit[0], cellWidthy() / 100);
					cellsinit.RemoveAt(0);
				}
			}
		}
	}

	/// <summary>
	/// For each entry cell, keeps creating random chips until one stays in the entry cell.
	/// CreateChip drops each new chip down at once, so the entry cell keeps freeing up until the
	/// column beneath it is full. Chips from one entry cell get rising MoveOrder values, and each
	/// is set to move after the one created before it; the first has no leader here.
	/// </summary>
	void ChipFillField ()
	{
		for (int cell = 0; cell < cells.Length; cell++) {
			if (cells [cell].cellIn) {
				GameObject activechip = null;
				GameObject firstchip = null;
				while (cells [cell].curObjLayers [1] == null) {
					moveorder++;
					activechip = CreateChip (cell, null, cellWidthy () / 100);
					activechip.GetComponent<ChipBehaviour> ().Cellin = cell;
					activechip.GetComponent<ChipBehaviour> ().MoveOrder = moveorder;

					if (firstchip != null) {
						SetChipMoveAfter (activechip, firstchip);
					}
					firstchip = activechip;
				}
			}
		}
		moveorder = 0;
	}

	/// <summary>
	/// Creates a layer-1 chip from the given prefab, or a random one when prefab is null, raised by
	/// h. It then queues the chip's path: straight down to the lowest free cell when there is one,
	/// otherwise the cell itself. FallChip finally adds any sideways slides.
	/// </summary>
	GameObject CreateChip (int cell, GameObject chipprefab, float h)
	{
		GameObject chip;
		if (chipprefab != null) {
			chip = CreateChipInCell (chipprefab, cell, 1, h);
		} else {
			int rand_chip = Random.Range (0, chips.Length);
			chip = CreateChipInCell (chips [rand_chip], cell, 1, h);
		}

		int cellmove=FreeCellDown(cell);
		if(cellmove<0)
			MoveChipToCell (chip, cell, true);
		else MoveChipToCell (chip, cellmove, true);
		FallChip (chip);
		return chip;
	}

	/// <summary>
	/// Settles every movable chip in three passes over ascending indices. Indices start at the
	/// bottom row, so lower chips move out first and free space for those above. The passes are
	/// straight drops, then diagonal falls, then linking each chip to the chip it follows.
	/// moveorder advances for every cell visited, so on a 64-cell board a chip handled at cell 10
	/// gets MoveOrder 10 in the first pass and, if handled at cell 3 in the second, 67.
	/// </summary>
	void FallAllChips ()
	{
		moveorder = 0;
		GameObject chip;
		for (short cell = 0; cell < cells.Length; cell++) {
			chip = cells [cell].curObjLayers [1];
			if (chip != null && isMovableChip(cell)) {
				FallChipDown(chip);
				chip.GetComponent<ChipBehaviour>().MoveOrder = moveorder;
			}
			moveorder++;
		}
		for (short cell = 0; cell < cells.Length; cell++) {
			chip = cells [cell].curObjLayers [1];
			if (chip != null && isMovableChip(cell)) {
				FallChip(chip);
				chip.GetComponent<ChipBehaviour>().MoveOrder = moveorder;
			}
			moveorder++;
		}
		for (short cell = 0; cell < cells.Length; cell++) {
			chip = cells [cell].curObjLayers [1];
			if (chip != null && isMovableChip(cell)) {
				SetChipMoveAfter(chip,null);
			}
		}
	}

	/// <summary>
	/// Straight drop only. The cells passed are recorded as full moves before the landing cell is
	/// queued.
	/// </summary>
	void FallChipDown(GameObject chip){
		List<int> cellmovedown;
		int cell = ChipInCell (chip);
		int cellfall = FreeCellDown (cell, out cellmovedown);
		if (cellfall >= 0) {
			AddMoveFull (cellmovedown, chip);
			MoveChipToCell (chip, cellfall, true);
		}
	}

	/// <summary>
	/// Moves a chip along a zigzag path until nothing is free. fall_step records the last move: -1
	/// for none yet, 0 for straight down, 1 for down-left, 2 for down-right. At the start it
	/// prefers straight down, then whichever single diagonal is open, and picks a diagonal at
	/// random when both are open. After a straight drop only diagonals are tried; after a diagonal,
	/// straight down comes first, otherwise only the opposite diagonal.
	/// </summary>
	void FallChip (GameObject chip)
	{
		List<int> cellmovedown, cellmoveleft, cellmoveright;
		int cellfalldown, cellfallleft, cellfallright;
		int fall_step=-1;
		int cell = ChipInCell (chip);

		if (cell < 0)
			return;

		while (true) {
			if (fall_step == -1) {
				cellfalldown = FreeCellDown (cell, out cellmovedown);
				cellfallleft = FreeCellLeft (cell, out cellmoveleft);
				cellfallright = FreeCellRight (cell, out cellmoveright);

				if (cellfalldown >= 0) {
					AddMoveFull (cellmovedown, chip);
					MoveChipToCell (chip, cellfalldown, true);
					fall_step = 0;
					continue;
				}
				if (cellfallleft >= 0 && cellfallright < 0) {
					AddMoveFull (cellmoveleft, chip);
					MoveChipToCell (chip, cellfallleft, true);
					fall_step = 1;
					continue;
				}
				if (cellfallleft < 0 && cellfallright >= 0) {
					AddMoveFull (cellmoveright, chip);
					MoveChipToCell (chip, cellfallright, true);
					fall_step = 2;
					continue;
				}
				if (cellfallleft >= 0 && cellfallright >= 0) {
					// Random.Range with int bounds excludes the upper bound, so this yields 1 or
					// 2.
					fall_step = Random.Range (1, 3);
					if (fall_step == 1) {
						AddMoveFull (cellmoveleft, chip);
						MoveChipToCell (chip, cellfallleft, true);
					} else {
						AddMoveFull (cellmoveright, chip);
						MoveChipToCell (chip, cellfallright, true);
					}
					continue;
				}
				if (cellfalldown < 0 && cellfallleft < 0 && cellfallright < 0)
					break;
			}

			if (fall_step == 0) {
				cell = ChipInCell (chip);
				cellfallleft = FreeCellLeft (cell, out cellmoveleft);
				cellfallright = FreeCellRight (cell, out cellmoveright);

				if (cellfallleft >= 0 && cellfallright < 0) {
					AddMoveFull (cellmoveleft, chip);
					MoveChipToCell (chip, cellfallleft, true);
					fall_step = 1;
					continue;
				}
				if (cellfallleft < 0 && cellfallright >= 0) {
					AddMoveFull (cellmoveright, chip);
					MoveChipToCell (chip, cellfallright, true);
					fall_step = 2;
					continue;
				}
				if (cellfallleft >= 0 && cellfallright >= 0) {
					fall_step = Random.Range (1, 3);
					if (fall_step == 1) {
						AddMoveFull (cellmoveleft, chip);
						MoveChipToCell (chip, cellfallleft, true);
					} else {
						AddMoveFull (cellmoveright, chip);
						MoveChipToCell (chip, cellfallright, true);
					}
					continue;
				}
				if (cellfallleft < 0 && cellfallright < 0)
					break;
			}

			if (fall_step == 1 || fall_step == 2) {
				cell = ChipInCell (chip);
				cellfalldown = FreeCellDown (cell, out cellmovedown);
				if (cellfalldown >= 0) {
					AddMoveFull (cellmovedown, chip);
					MoveChipToCell (chip, cellfalldown, true);
					fall_step = 0;
					continue;
				} 
				if (cellfalldown < 0) {
					if (fall_step == 1) {
						cellfallright = FreeCellRight (cell, out cellmoveright);
						if (cellfallright >= 0) {
							AddMoveFull (cellmoveright, chip);
							MoveChipToCell (chip, cellfallright, true); 
							fall_step = 2;
							continue;
						}
						break;
					} 
					if (fall_step == 2) {
						cellfallleft = FreeCellLeft (cell, out cellmoveleft);
						if (cellfallleft >= 0) {
							AddMoveFull (cellmoveleft, chip);
							MoveChipToCell (chip, cellfallleft, true);
							fall_step = 1;
							continue;
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Queues the cell on the chip's path and makes the cell own the chip. With clearPrev, the old
	/// slot is found by ChipInCell before the new slot is written, so the lookup still finds the
	/// previous position.
	/// </summary>
	void MoveChipToCell (GameObject chip, int cell, bool clearPrev)
	{
		chip.GetComponent<ChipBehaviour> ().AddCellMove (cell);
		if (clearPrev) {
			int cellprev = ChipInCell (chip);
			if (cellprev >= 0) {
				cells [cellprev].curObjLayers [1] = null;
			}
		}
		cells [cell].curObjLayers [1] = chip;
	}

	/// <summary>
	/// Walks down the column while cells are not Block, hold no chip, and have no wall to the cell
	/// above. Clear cells are passed through but cannot be a landing cell. Returns the lowest
	/// landing cell reached, or -1. Below a chip in row 5, with row 4 Clear, row 3 free and row 2
	/// holding a chip, it returns the row 3 cell.
	/// </summary>
	int FreeCellDown (int cell)
	{
		int cell_free = cell;
		int cell_new = cell;
		while (cell_new >= 0) {
			cell_new = CellDown (cell_new);
			if (cell_new < 0)
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Block || cells [cell_new].curObjLayers [1] != null
			         || !PossibleMoveWall(cell_new,CellDirect.CellUp))
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Clear) {
			} else {
				cell_free = cell_new;
			}
		}
		if (cell_free != cell)
			return cell_free;
		return -1;
	}

	/// <summary>
	/// Same walk, but it also collects the cells passed, Clear ones included, for AddMoveFull. The
	/// list is emptied when there is no landing cell.
	/// </summary>
	int FreeCellDown (int cell, out List<int> cellmovedown)
	{
		cellmovedown = new List<int>();
		int cell_free = cell;
		int cell_new = cell;
		while (cell_new >= 0) {
			cell_new = CellDown (cell_new);
			if (cell_new < 0)
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Block || cells [cell_new].curObjLayers [1] != null ||
				!PossibleMoveWall(cell_new,CellDirect.CellUp))
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Clear) {
				if(cell_new!=cell) cellmovedown.Add (cell_new);
			} else {
				cell_free = cell_new;
				if(cell_new!=cell)cellmovedown.Add (cell_new);
			}
		}
		if (cell_free != cell)
			return cell_free;
		cellmovedown.Clear ();
		return -1;
	}

	/// <summary>
	/// Walks the down-left diagonal. It stops at Block, Clear, occupied or entry cells, at a wall
	/// corner, and before any cell that PossibleFillUp says will be fed from above, so a sliding
	/// chip does not take a place a straight fall would fill. A diagonal cell with free space
	/// beneath it ends the walk there, leaving the rest of the fall to FreeCellDown.
	/// </summary>
	int FreeCellLeft (int cell)
	{
		int cell_free = cell;
		int cell_new = cell;
		while (cell_new >= 0) {
			cell_new = CellDownLeft (cell_new);
			if (cell_new < 0)
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Block || cells [cell_new].stateCell == Cell.fieldEnum.Clear ||
				cells [cell_new].curObjLayers [1] != null || !PossibleMoveWall(cell_new,CellDirect.CellUpRight) || cells[cell_new].cellIn)
				break;
			if (PossibleFillUp (cell_free, cell_new, CellDirect.CellDownLeft))
				break;

			if (FreeCellDown (cell_new) > 0) {
				cell_free = cell_new;
				break;
			} 
				cell_free = cell_new;
		}
		if (cell_free != cell)
			return cell_free;
		return -1;
	}

	/// <summary>
	/// Same walk, with the path recorded for AddMoveFull. Here the fed-from-above stop also
	/// requires the cell to be open to the cell above.
	/// </summary>
	int FreeCellLeft (int cell, out List<int> cellmoveleft)
	{
		cellmoveleft = new List<int>();
		int cell_free = cell;
		int cell_new = cell;
		while (cell_new >= 0) {
			cell_new = CellDownLeft (cell_new);
			if (cell_new < 0)
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Block || cells [cell_new].stateCell == Cell.fieldEnum.Clear ||
				cells [cell_new].curObjLayers [1] != null || !PossibleMoveWall(cell_new,CellDirect.CellUpRight) || cells[cell_new].cellIn)
				break;
			if (PossibleFillUp (cell_free, cell_new, CellDirect.CellDownLeft) && PossibleMoveWall(cell_new,CellDirect.CellUp))
				break;

			if (FreeCellDown (cell_new) > 0) {
				cell_free = cell_new;
				if(cell_new!=cell)cellmoveleft.Add (cell_new);
				break;
			} 
			cell_free = cell_new;
			if(cell_new!=cell) cellmoveleft.Add (cell_new);
		}
		if (cell_free != cell)
			return cell_free;
		cellmoveleft.Clear ();
		return -1;
	}

	/// <summary>
	/// Mirror of FreeCellLeft along the down-right diagonal, with the wall check taken toward the
	/// upper left.
	/// </summary>
	int FreeCellRight (int cell)
	{
		int cell_free = cell;
		int cell_new = cell;
		while (cell_new >= 0) {
			cell_new = CellDownRight (cell_new);
			if (cell_new < 0)
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Block || cells [cell_new].stateCell == Cell.fieldEnum.Clear ||
				cells [cell_new].curObjLayers [1] != null || !PossibleMoveWall(cell_new,CellDirect.CellUpLeft) || cells[cell_new].cellIn)
				break;
			if (PossibleFillUp (cell_free, cell_new, CellDirect.CellDownRight))
				break;

			if (FreeCellDown (cell_new) > 0) {
				cell_free = cell_new;
				break;
			} 
				cell_free = cell_new;
		}
		if (cell_free != cell)
			return cell_free;
		return -1;
	}

	int FreeCellRight (int cell, out List<int> cellmoveright)
	{
		cellmoveright = new List<int>();
		int cell_free = cell;
		int cell_new = cell;
		while (cell_new >= 0) {
			cell_new = CellDownRight (cell_new);
			if (cell_new < 0)
				break;
			if (cells [cell_new].stateCell == Cell.fieldEnum.Block || cells [cell_new].stateCell == Cell.fieldEnum.Clear ||
				cells [cell_new].curObjLayers [1] != null || !PossibleMoveWall(cell_new,CellDirect.CellUpLeft) || cells[cell_new].cellIn)
				break;
			if (PossibleFillUp (cell_free, cell_new, CellDirect.CellDownRight) && PossibleMoveWall(cell_new,CellDirect.CellUp))
				break;

			if (FreeCellDown (cell_new) > 0) {
				cell_free = cell_new;
				if(cell_new!=cell) cellmoveright.Add (cell_new);
				break;
			} 
			cell_free = cell_new;
			if(cell_new!=cell) cellmoveright.Add (cell_new);
		}
		if (cell_free != cell)
			return cell_free;
		cellmoveright.Clear ();
		return -1;
	}

	void AddMoveFull(List<int> cellmovefull, GameObject chip){
		foreach (int cell in cellmovefull) {
			if (cell >= 0 && chip != null)
				chip.GetComponent<ChipBehaviour>().AddCellMoveFull (cell);
		}
	}

	bool ExistsChip (int cell)
	{
		if (cell >= 0 && cells [cell].curObjLayers [1] != null)
			return true;
		return false;
	}

	/// <summary>
	/// A chip in cell can leave it in direct when it is movable and no wall blocks that way.
	/// </summary>
	bool PossibleFill (int cell, CellDirect direct)
	{
		if (isMovableChip(cell) && PossibleMoveWall(cell,direct))
			return true;
		return false;
	}

	/// <summary>
	/// Answers whether cell will be fed from above, so FreeCellLeft and FreeCellRight leave it
	/// alone. A chip directly above decides at once, by whether it can move down, and an empty
	/// entry cell above with no wall feeds the cell. Otherwise, when nothing feeds the column, a
	/// down-left slide checks the chip up-left of the cell for a down-right move, and a down-right
	/// slide checks the mirror case. Finally, any chip that can reach the cell above straight or
	/// diagonally counts.
	/// </summary>
	bool PossibleFillUp (int cellstart, int cell, CellDirect direct)
	{
		int cellup = CellUp (cell);

		if (ExistsChip (cellup) && !PossibleFill (cellup, CellDirect.CellDown))
			return false;
		if (ExistsChip (cellup) && PossibleFill (cellup, CellDirect.CellDown)) {
			return true;
		}
		if (!ExistsChip (cellup) && cellup >= 0 && cells [cellup].cellIn && PossibleMoveWall(cellup,CellDirect.CellDown)) {
			return true;
		}

		int cellupleft = CellUpLeft (cell);
		if (!ExistsChip (cellup) && !PossibleFillDirect(cell,CellDirect.CellDown) && direct == CellDirect.CellDownLeft) {
			// This shortcut applies only from column 5 onward; its mirror for down-right slides
			// applies only to columns below 5.
			if (ExistsChip (cellupleft) && PossibleFill (cellupleft, CellDirect.CellDownRight) && cells [cell].column >= 5) {
				return true;
			}

			if (cellupleft >= 0 && cells[cellupleft].stateCell != Cell.fieldEnum.Active)
				return false;

			if (cells[cellup].stateCell == Cell.fieldEnum.Active && !PossibleFillDirect(cellup,CellDirect.CellDownLeft) && !PossibleFillDirect(cell,CellDirect.CellDownRight)) {
				return false;
			}
			if (ExistsChip (cellupleft) && !PossibleFill (cellupleft, CellDirect.CellDownRight) || !ExistsChip (cellupleft))
			{
				return false;
			}
		}

		int cellupright = CellUpRight (cell);
		if (!ExistsChip (cellup) && !PossibleFillDirect(cell,CellDirect.CellDown) && direct == CellDirect.CellDownRight) {
			if (ExistsChip (cellupright) && PossibleFill (cellupright, CellDirect.CellDownLeft) && cells [cell].column < 5) {
				return true;
			}

			if (cellupright >= 0 && cells[cellupright].stateCell != Cell.fieldEnum.Active)
				return false;

			if (cells[cellup].stateCell == Cell.fieldEnum.Active && !PossibleFillDirect(cell,CellDirect.CellDownLeft) && !PossibleFillDirect(cellup,CellDirect.CellDownRight)) {
				return false;
			}
			if (ExistsChip (cellupright) && !PossibleFill (cellupright, CellDirect.CellDownLeft) || !ExistsChip (cellupright))
			{
				return false;
			}
		}

		if (cells [cellup].stateCell == Cell.fieldEnum.Active) {
			if (PossibleFillDirect(cellup,CellDirect.CellDown) || PossibleFillDirect(cellup,CellDirect.CellDownLeft) || PossibleFillDirect(cellup,CellDirect.CellDownRight)) {
				return true;
			}

		}

		return false;
	}

	/// <summary>
	/// Walks up from cell to find what could arrive in direct. For straight down it looks at the
	/// cell above at each step, for down-left at the cell up and to the right, and for down-right
	/// at the cell up and to the left. The first chip decides: movable and not walled means true.
	/// An open empty entry cell means true, and a Block or a wall means false. A Clear cell hands
	/// the question to a straight search above it, and running off the top gives false.
	/// </summary>
	bool PossibleFillDirect(int cell,CellDirect direct){
		int cellup = CellUp (cell);
		int cell_checked = -1;
		if (direct == CellDirect.CellDown)
			cell_checked = cellup;
		if(direct == CellDirect.CellDownLeft)
			cell_checked = CellRight(cellup);
		if(direct == CellDirect.CellDownRight)
			cell_checked = CellLeft(cellup);
		while (cellup >= 0) {
			if (ExistsChip (cell_checked) && PossibleFill (cell_checked, direct)) {
				return true;
			}
			if (ExistsChip (cell_checked) && !PossibleFill (cell_checked, direct)) {
				return false;
			}
			if (!ExistsChip (cell_checked)) {
				if (cell_checked >= 0 && cells [cell_checked].cellIn && PossibleMoveWall(cell_checked,direct)) {
					return true;
				}
				if (cell_checked>=0 && cells[cell_checked].stateCell == Cell.fieldEnum.Block || !PossibleMoveWall(cell_checked,direct)) {
					return false;
				}
				if (cell_checked>=0 && cells[cell_checked].stateCell == Cell.fieldEnum.Clear) {
					return PossibleFillDirect(CellUp(cell_checked),CellDirect.CellDown);
				}
			}
			cell = cellup;
			cellup = CellUp (cell);
			if (direct == CellDirect.CellDown) {
				cell_checked = cellup;
			}
			if(direct == CellDirect.CellDownLeft)
			cell_checked = CellRight(cellup);
			if(direct == CellDirect.CellDownRight)
			cell_checked = CellLeft(cellup);
		}
		return false;
	}

	/// <summary>
	/// Neighbour lookups return -1 for an out-of-range input and at the grid edge, so chained calls
	/// such as CellUp(CellUp(c)) stay at -1 once they leave the grid. Down means row - 1. With 8
	/// columns, cell 10 (row 1, column 2) has CellDown 2, CellUp 18 and CellDownLeft 1.
	/// </summary>
	public int CellDown (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;
			if (row >= 1)
				result = tm [row - 1, column];
		}
		return result;
	}

	public int CellUp (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;

			if (row < countRows - 1)
				result = tm [row + 1, column];
		}
		return result;
	}

	public int CellLeft (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;

			if (column >= 1)
				result = tm [row, column - 1];
		}
		return result;
	}

	public int CellRight (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;

			if (column < countColumns - 1)
				result = tm [row, column + 1];
		}
		return result;
	}

	public int CellDownLeft (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;

			if (row >= 1 && column >= 1)
				result = tm [row - 1, column - 1];
		}
		return result;
	}

	public int CellDownRight (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;

			if (row >= 1 && column < countColumns - 1)
				result = tm [row - 1, column + 1];
		}

		return result;
	}

	public int CellUpLeft (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;

			if (row < countRows - 1 && column >= 1)
				result = tm [row + 1, column - 1];
		}
		return result;
	}

	public int CellUpRight (int cell)
	{
		int result = -1;
		if (cell >= 0 && cell < cells.Length) {
			int row = cells [cell].row;
			int column = cells [cell].column;

			if (row < countRows - 1 && column < countColumns - 1)
				result = tm [row + 1, column + 1];
		}
		return result;
	}

	/// <summary>
	/// Reports any touch-begin, even one off the grid, and stores the hit cell or -1; the booster
	/// handlers treat -1 as a cancel.
	/// </summary>
	bool CellTouch ()
	{
		if (BaseController.touchEvent (PhasesTouch.Began)) {
			cellTouchBooster = CellXY (BaseController.getTouchPosition ());
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the background object's position, so CreateFieldBack must have run first. Chips, walls
	/// and touch hit tests all take their positions from here.
	/// </summary>
	public float CellX (int cell)
	{
		return cells [cell].field.transform.position.x;
	}

	public float CellY (int cell)
	{
		return cells[cell].field.transform.position.y;
	}

	/// <summary>
	/// Passes the background's position through the main camera's TransformPoint and returns the
	/// resulting coordinate.
	/// </summary>
	public float CellWorldPosX (int cell)
	{
		return Camera.main.transform.TransformPoint (cells [cell].field.transform.position).x;
	}

	public float CellWorldPosY (int cell)
	{
		return Camera.main.transform.TransformPoint (cells [cell].field.transform.position).y;
	}

	/// <summary>
	/// Includes the lossy scale, so the grid pitch follows this object's scale.
	/// </summary>
	public float cellWidthx ()
	{
		return cellWidthX * gameObject.transform.lossyScale.x;
	}

	public float cellWidthy ()
	{
		return cellWidthY * gameObject.transform.lossyScale.y;
	}

	/// <summary>
	/// True once no layer-1 chip has queued moves left.
	/// </summary>
	bool ChipFinishMove ()
	{
		for (int cell=0;cell<cells.Length;cell++) {
			if (cells[cell].curObjLayers[1] != null && cells[cell].curObjLayers[1].GetComponent<ChipBehaviour>().MoveCount > 0) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A negative cell gives false. When a cell has both a layer-1 and a layer-2 object, both must
	/// report IsMovableChip; a lone chip decides for itself; a cell with no chip counts as movable.
	/// </summary>
	bool isMovableChip (int cell)
	{
		if (cell < 0)
			return false;
		GameObject chipmovable = cells [cell].curObjLayers [1];
		GameObject chipcover = cells [cell].curObjLayers [2];
		if (chipmovable != null && chipcover != null) {
			if (!chipmovable.GetComponent<ChipBehaviour> ().IsMovableChip || !chipcover.GetComponent<ChipBehaviour> ().IsMovableChip)
				return false;
		}
		if (chipmovable != null && chipcover == null && !chipmovable.GetComponent<ChipBehaviour> ().IsMovableChip)
			return false;
		return true;
	}

	/// <summary>
	/// Linear search of layer 1 by reference; returns -1 when the chip is in no cell.
	/// </summary>
	public int ChipInCell (GameObject chip)
	{
		int cell_result = -1;
		for (int ind = 0; ind < cells.Length; ind++) {
			if (cells [ind].curObjLayers [1] == chip) {
				cell_result = ind;
				break;
			}
		}
		return cell_result;
	}

	/// <summary>
	/// Finds a chip by where it is drawn right now, using CellXY on its transform. ChipInCellDeUre
	/// below instead returns the chip the array assigns to the cell, and during a fall the two can
	/// differ.
	/// </summary>
	public GameObject ChipInCellDeFacto (int cell)
	{
		GameObject chip;
		for (int i = 0; i < cells.Length; i++) {
			chip = cells [i].curObjLayers [1];
			if (chip != null && CellXY(chip.transform.position) == cell && cell >= 0) {
				return chip;
			}
		}
		return null;
	}

	public GameObject ChipInCellDeUre (int cell)
	{
		if (cell < 0)
			return null;

		return cells [cell].curObjLayers [1];
	}

	TypeChip GetTypeChip (int cell, int layer)
	{
		if (cell >= 0 && cells [cell].curObjLayers [layer] != null) {
			return cells [cell].curObjLayers [layer].GetComponent<ChipBehaviour> ().typeChip;
		}
		return TypeChip.None;
	}

	public int GetSubTypeChip (int cell, int layer)
	{
		if (cell >= 0 && cells [cell].curObjLayers [layer] != null) {
			return cells [cell].curObjLayers [layer].GetComponent<ChipBehaviour> ().SubtypeChip;
		}
		return -1;
	}
		
	/// <summary>
	/// Sets MoveAfter, the chip this one follows while falling; a given prevchip is used as is.
	/// Otherwise the chip's drawn cell decides. If the chip is off the grid, as when it spawns
	/// above an entry cell, it follows the chip drawn in its entry cell, or failing that the one
	/// drawn below its first path cell.
	/// </summary>
	public void SetChipMoveAfter (GameObject curchip, GameObject prevchip)	{
		if (prevchip == null) {
			int curcellparent = CellXY (curchip.transform.position);
	
			if (curcellparent < 0) {
				curchip.GetComponent<ChipBehaviour> ().MoveAfter = ChipInCellDeFacto (curchip.GetComponent<ChipBehaviour> ().Cellin);
				if (curchip.GetComponent<ChipBehaviour> ().MoveAfter == null) {
					curchip.GetComponent<ChipBehaviour> ().MoveAfter = ChipInCellDeFacto (CellDown (curchip.GetComponent<ChipBehaviour> ().FirstCellMove));
				}
			}
			else if (curchip.GetComponent<ChipBehaviour>().MoveAfter==null && curchip.GetComponent<ChipBehaviour> ().MoveCount > 0) {
				int firstcellmove = curchip.GetComponent<ChipBehaviour> ().FirstCellMove;
				// Comparing the columns tells whether the chip's path went straight, left or right.
				int columncurparent = cells [curcellparent].column;
				int columnfirstcellmove = cells [firstcellmove].column;

				// Straight path: follow the chip drawn below, or failing that the chip assigned
				// below the first path cell, but only if that chip is itself moving.
				if (columncurparent == columnfirstcellmove && curchip.GetComponent<ChipBehaviour>().MoveAfter==null) {
					GameObject chipparent = ChipInCellDeFacto (CellDown (curcellparent));
					if (chipparent == null)
						chipparent = ChipInCellDeUre (CellDown (firstcellmove));
				
					if (chipparent != null && chipparent.GetComponent<ChipBehaviour> ().MoveCount > 0) {
						curchip.GetComponent<ChipBehaviour> ().MoveAfter = chipparent;
					}
				}

				// The first path cell lies to the left, so the chip is heading down-left. It
				// follows the chip drawn down-left, unless the chip drawn directly to its left
				// also passes through that cell, in which case it follows that one.
				if (columncurparent > columnfirstcellmove && curchip.GetComponent<ChipBehaviour>().MoveAfter==null) {
					int cellafter = CellDownLeft (curcellparent);
					int cellafterright = CellLeft (curcellparent);
					GameObject chipafter = ChipInCellDeFacto (cellafter);
					GameObject chipafterright = ChipInCellDeFacto (cellafterright);

					if (chipafterright != null && chipafterright.GetComponent<ChipBehaviour> ().MoveContains (cellafter)) {
						curchip.GetComponent<ChipBehaviour> ().MoveAfter = chipafterright;
					} else {
						curchip.GetComponent<ChipBehaviour> ().MoveAfter = chipafter;
					}
				}

				// Mirror case for a chip heading down-right.
				if (columncurparent < columnfirstcellmove && curchip.GetComponent<ChipBehaviour>().MoveAfter==null) {
					int cellafter = CellDownRight (curcellparent);
					int cellafterleft = CellRight (curcellparent);
					GameObject chipafter = ChipInCellDeFacto (cellafter);
					GameObject chipafterleft = ChipInCellDeFacto (cellafterleft);

					if (chipafterleft != null && chipafterleft.GetComponent<ChipBehaviour> ().MoveContains (cellafter)) {
						curchip.GetComponent<ChipBehaviour> ().MoveAfter = chipafterleft;
					} else {
						curchip.GetComponent<ChipBehaviour> ().MoveAfter = chipafter;
					}
				}
			}
		}else
			curchip.GetComponent<ChipBehaviour> ().MoveAfter = prevchip;
	}

	/// <summary>
	/// Sets the chip that this chip moves after, using chips passing the same last cell.
	/// </summary>
	/// <param name="curchip">Curchip.</param>
	public void SetChipMoveAfterStartFall(GameObject curchip)
	{
			// Gathers every layer-1 chip whose path has a node at this chip's last target, orders
			// them with ChipFloatDesc's comparison, and links this chip to the first one in that
			// order with a lower MoveOrder. A chip with an equal or higher MoveOrder, this one
			// included, is never chosen.
			List<ChipFloatDesc> chipsonpath =new List<ChipFloatDesc>();
			if (curchip.GetComponent<ChipBehaviour> ().MoveCount > 0) {
				int lastmove = curchip.GetComponent<ChipBehaviour>().LastCellMove;
				for (int cell = 0; cell < cells.Length; cell++) {
					GameObject chip = cells [cell].curObjLayers [1];
					if (chip != null && chip.GetComponent<ChipBehaviour>().IsNodeCellMove (lastmove)) {
						chipsonpath.Add (new ChipFloatDesc (cell, chip.GetComponent<ChipBehaviour>().MoveOrder));
					}
				}
				chipsonpath.Sort();
				foreach (ChipFloatDesc chipdesc in chipsonpath) {
					int curord = curchip.GetComponent<ChipBehaviour> ().MoveOrder;
					int nextord = cells [chipdesc.cell].curObjLayers [1].GetComponent<ChipBehaviour>().MoveOrder;
					if (nextord<curord && curchip.GetComponent<ChipBehaviour> ().MoveAfter == null) {
						curchip.GetComponent<ChipBehaviour> ().MoveAfter = cells [chipdesc.cell].curObjLayers [1];
					}
				}
			}
	}

	/// <summary>
	/// Checks the round's own task list, whereas ChipInTasks checks the tasks shown on the HUD.
	/// </summary>
	public bool SubtypeInTasks (int subtype)
	{
		for (int i = 0; i < tasks.Length; i++) {
			if (subtype == tasks [i].task.GetComponent<ChipTask> ().subtypeChip) {
				return true;
			}
		}
		return false;
	}

	public bool ExistSimpleInTasks(){
		for (int i = 0; i < tasks.Length; i++) {
			if (tasks[i].task.GetComponent<ChipTask>().typeChip==TypeChip.ChipSimple) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the index of a HUD task with this type and subtype, preferring the first one that
	/// still needs chips. If no matching task is still open, it returns the last match, or -1 when
	/// nothing matches. If tasks 0 and 2 match and only task 2 has chips left, the result is 2; if
	/// both are complete, it is still 2.
	/// </summary>
	public int ChipInTasks(TypeChip type,int subtypeChip)
	{
		int ind = -1;
		for (int i = 0; i < hudround.tasks.Length; i++) {
			GameObject task = hudround.tasks [i];
			if (task != null && subtypeChip == task.GetComponent<ChipTask> ().subtypeChip && type==task.GetComponent<ChipTask>().typeChip) {
				ind = i;
				if (task.GetComponent<ChipTask>().GetCountChipDiff() > 0) break;
			}
		}
		return ind;
	}
	
	/// <summary>
	/// Places each wall prefab halfway between its two cells, at the same depth as the entry masks,
	/// and keeps the instance in wallcur, which IsWallExists requires.
	/// </summary>
	void FillWalls(){
		for (int wall = 0; wall < walls.Length; wall++) {
			if (walls [wall].wall != null) {
				float x = Base.GetMiddleCoord (CellX (walls [wall].cell1), CellX (walls [wall].cell2));
				float y = Base.GetMiddleCoord (CellY (walls [wall].cell1), CellY (walls [wall].cell2));
				Vector3 loc = new Vector3 (x, y, Base.zLayer(2) - 0.05f);
				walls [wall].wallcur = (GameObject)Instantiate (walls [wall].wall, loc, Quaternion.identity);
				walls [wall].wallcur.transform.localScale = gameObject.transform.lossyScale;
				walls [wall].wallcur.transform.parent = gameObject.transform;
			}
		}
	}

	/// <summary>
	/// The order of the two cells does not matter. A wall only counts while its instance exists, so
	/// setting wallcur to null removes its effect.
	/// </summary>
	bool IsWallExists (int cell1, int cell2)
	{
		for (int wall = 0; wall < walls.Length; wall++) {
			if ((walls [wall].cell1 == cell1 && walls [wall].cell2 == cell2) ||
				(walls [wall].cell1 == cell2 && walls [wall].cell2 == cell1)) {
				if(walls [wall].wallcur != null)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Straight up or down is blocked by a wall between the cell and that neighbour. A diagonal
	/// step from start S to corner D can go round either side cell: A beside S, or B above or below
	/// it. The step is blocked only when both routes are cut, meaning one of S-A or A-D and one of
	/// S-B or B-D carries a wall. The four pairs below are exactly those combinations.
	/// </summary>
	bool PossibleMoveWall(int cell_start,CellDirect direct){
		if (direct==CellDirect.CellDown && IsWallExists (cell_start, CellDown (cell_start)))
			return false;
		
		if (direct==CellDirect.CellUp && IsWallExists (cell_start, CellUp (cell_start)))
			return false;

		if (direct != CellDirect.CellDown && direct!=CellDirect.CellUp){
			int cell_checked = -1;
			int cell_checked_next = -1;
			int cell_checked_direct = -1;

			if (direct==CellDirect.CellDownLeft) {
				cell_checked=CellLeft (cell_start);
				cell_checked_next=CellDown(cell_start);
				cell_checked_direct=CellDownLeft(cell_start);
			}
			if (direct==CellDirect.CellUpLeft) {
				cell_checked=CellLeft (cell_start);
				cell_checked_next=CellUp(cell_start);
				cell_checked_direct=CellUpLeft(cell_start);
			}
			if (direct==CellDirect.CellDownRight) {
				cell_checked=CellRight (cell_start);
				cell_checked_next=CellDown(cell_start);
				cell_checked_direct=CellDownRight(cell_start);
			}
			if (direct==CellDirect.CellUpRight) {
				cell_checked=CellRight (cell_start);
				cell_checked_next=CellUp (cell_start);
				cell_checked_direct=CellUpRight(cell_start);
			}

			if (IsWallExists(cell_start,cell_checked_next) && IsWallExists(cell_start,cell_checked) ||
			    IsWallExists(cell_checked,cell_checked_direct) && IsWallExists(cell_checked_direct,cell_checked_next) ||
			    IsWallExists(cell_start,cell_checked) && IsWallExists(cell_checked_next,cell_checked_direct) ||
			    IsWallExists(cell_start,cell_checked_next) && IsWallExists(cell_checked,cell_checked_direct))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Returns the index of the wall whose current instance is wall, the last one if several match,
	/// or -1.
	/// </summary>
	public int GetNumWall(GameObject wall)
	{
		int ind = -1;
		for (int wall2 = 0; wall2 < walls.Length; wall2++) {
			if(walls[wall2].wallcur==wall)
			{
				ind=wall2;
			}
		}
		return ind;
	}

	/// <summary>
	/// Destroys every wall instance and sets wallcur to null, so IsWallExists stops reporting walls
	/// until FillWalls runs again.
	/// </summary>
	void ClearWalls(){
		for (int wall = 0; wall < walls.Length; wall++) {
			DestroyImmediate(walls[wall].wallcur);
			walls[wall].wallcur=null;
		}
	}

	/// <summary>
	/// Fires every cannon chip on layer 1; PhasesController calls it once per settled turn.
	/// </summary>
	void ShotCannons ()
	{
		for (int cell = 0; cell < cells.Length; cell++) {
			GameObject chip = cells [cell].curObjLayers [1];

			if (chip != null && chip.GetComponent<ChipBehaviour> ().typeChip == TypeChip.ChipCannon) {
				chip.GetComponent<ChipCannon> ().Shot ();
			}
		}
	}

	/// <summary>
	/// Called once a second. It counts seconds spent in WaitUser, and on a count of exactly 4, when
	/// a possible move is known, it plays the hint on that move's chips and restarts the count, so
	/// the hint repeats every four seconds. The triple is drawn at random once and reused until
	/// StopHint or MatchesExists empties hint.
	/// </summary>
	void CheckHint(){
		if (Base.GamePhase == Phases.WaitUser) {
			hintcount++;
		}
	    if (combinationsmatch.Count > 0 && hintcount == 4 && Base.GamePhase == Phases.WaitUser) {
			if (hint.Count == 0) {
				CombinationMatch combo = combinationsmatch [Random.Range(0,combinationsmatch.Count)];
				foreach (int cell in combo.cells) {
					hint.Add(cells[cell].curObjLayers[1]);
				}
			}
			foreach (GameObject chip in hint) {
				if (chip != null) {
					chip.GetComponent<ChipBehaviour>().PlayHint ();
				}
			}
			hintcount = 0;
		}
	}

	/// <summary>
	/// Called when the user swaps. It stops the animation on the hinted chips and restarts the hint
	/// timer.
	/// </summary>
	void StopHint()
	{
		foreach (GameObject chip in hint) {
			if (chip != null) {
				chip.GetComponent<ChipBehaviour>().StopHint ();
			}
		}
		hint.Clear ();
		hintcount = 0;
	}
}
