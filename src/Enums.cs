/// <summary>
/// Game phases driven by GameController (map) and Round (board); menus set their own phase while open.
/// </summary>
public enum Phases {
	/// <summary>
	/// Members are numbered from 0 in the order listed (None 0, InitRound 1, WaitUser 2), so
	/// inserting a member anywhere shifts the value of every member after it.
	/// </summary>
	None, InitRound, WaitUser, BeforeWaitUser, SwapCells, Combinations, FillField, ChipMove, Nomatches,
	Complete, Failed, ManiaTimeStart, ManiaTimeFillField, ManiaTimeChipMove, ManiaTimeCombination,
	ManiaTimeActivatePlus, ManiaTimeActivateMovesStart, ManiaTimeActivateMovesEnd,
	Booster1, Booster2, Booster3, Booster4, Booster5, Booster6, Booster7, Booster8, BoosterMenu,
	MoveMap, OpenChestBooster, OpenNewLevel, OpenNewLocation, OpenFirstLevelLocation, NextLevel, Replay,
	OpenInviteOn, OpenSendLivesOn, OpenRateUsOn, AdsOur, Energy, EnergyAdded, FBAskFriends, FBConnected,
	FBDisconnected, FBInviteFriends, FBMail, FBSendLives, LevelDetails, MenuComplete, MenuEarned, MenuFailed,
	MenuGames, MenuInviteApprove, MenuLoading, MenuLocation, MenuOffer, MenuPurchaseComplete,
	MenuPurchaseFailed, MenuRateus, MenuSocNetwork, MenuTutorial, MenuVideoCoins, OutOfMoves, Pause,
	Settings, Store
}

public enum SubPhases { None, Start, Step1, Step2, Step3 }

public enum TypeChip { None, ChipSimple, ChipWrap, ChipHard, ChipIce, ChipCross, ChipPlus, ChipRainbow, ChipSurprise, ChipCannon }

/// <summary>
/// The four straight directions take the values 0 to 3 and the four diagonals take 4 to 7.
/// </summary>
public enum CellDirect { CellUp, CellDown, CellLeft, CellRight, CellUpLeft, CellUpRight, CellDownLeft, CellDownRight }

public enum MatchMode { Search }

/// <summary>Standart, Grid, Simple and Normal all name the ordinary round.</summary>
public enum RoundType { Standart, Grid = Standart, Simple = Standart, Normal = Standart, Manual, Claw, Boss }

/// <summary>GamePortrait is the portrait screen.</summary>
public enum GameOrient { Portrait, Landscape, GamePortrait = Portrait }

/// <summary>
/// NONE has the same value as None, so numbering carries on from None. That makes Facebook 1 and
/// Vkontakte 2, the same numbers that InterfaceController passes to SetSocNetState for Facebook and
/// VK sign-in. A value of 0 means signed out.
/// </summary>
public enum SocNet { None, NONE = None, Facebook, Vkontakte, Google, Offline, OK, MailRU }

public enum PhasesTouch { Began, Moved, Ended }
