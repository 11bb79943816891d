/*
 * Enums and constants that the game's classes share. AnimaType names are the Resources names of
 * the animator controllers; the first three are the troop kinds (0–2). LoopType is SceneAnima's
 * nLoopType.
 */

public enum AnimaType
{
	CavalryMarch = 0,
	BowMarch = 1,
	MangoneMarch = 2,
	FootMarch,
	ScoutMarch,
	CoachMarch,
	KingMarch,
}

public enum LoopType
{
	Center = 0,				// gather and repeat
	BackBack = 1,			// there and back
	RandomMi = 2,			// random
	EndLineNotRepeat = 3,	// straight line, once
}

// Game flow states; SetCurGameState takes 0–12 and Lua passes the numbers. 8 is the state
// NetworkManager.CompareIP sets after switching servers, so its branch must not compare again.
public enum GameState
{
	Game_CheckDB = 1,
	Game_Update = 2,
	Game_LoadLua = 3,
	Game_ConnectSever = 4,
	Game_ReciveDataAndLoad = 5,
	Game_StartGame = 6,
	Game_LogFail = 7,
	Game_ChangeSever = 8,
	Game_Playing = 9,
	GS_CITY = 10,
}

// The int game states the newbie guide sets.
public static class GAMESTATE
{
	public const int CITYANIMATION = 11;
	public const int GAMING = (int)GameState.Game_Playing;
}

// Boot steps in the order they are logged; Lua passes them as numbers.
public enum GameStartTimeNode
{
	Game_Start,
	Game_CheckDB,
	Game_RePlaceDB,
	Game_CheckDBOK,
	Game_LoadBaseLua,
	Game_LoadLUADll,
	Game_LoadPic_UI3,
	Game_GetLocalVersion,
	Game_ConnectGate,
	Game_DownLoadBundle,
	Game_DownLoadComplete,
	Game_DoFile,
	Game_LoadGameLua,
	Game_RequireLua,
	Game_UiPic_equip_material,
	Game_UiPic_uipic,
	Game_UiPic_item,
	Game_UiPic_mapback,
	Game_StartCreateCity,
	Game_AllLoadOk,
}

public enum Phone_Performance_Level
{
	LEVEL_512M = 1,
	LEVEL_1024M,
	LEVEL_2048M,
	LEVEL_MAX,
}

// The names are the PlayerPrefs keys.
public enum SettingType
{
	set_music,
	set_sound,
	set_item,
	set_phonelv,
	set_Lang,
	set_dbversion,
	set_gateip,
	set_cdn,
}

public enum DBCtrlType
{
	Type_Get,
	Type_Del,
	Type_Updata,
	Type_Open,
	Type_Close,
}

public enum MsgType
{
	None,
	Type_ReStart,
	Type_ConnectFail,
}

public enum AnimaDir
{
	Up,
	LeftUp,
	Left,
	LeftDown,
	Down,
}

// Server march codes; 2 (return) and 9 (resource return) are used as numbers.
public enum MarchType
{
	Attack = 1,
	Colonize = 3,
	Occupy = 4,
	Probe = 5,
	Redeploy = 6,
	Reassign = 7,
	AllianceDeploy = 8,
	MonsterAttack = 10,
	Monsterprobe = 11,
	OccupyMonster = 12,
	BecomeRuin = 13,
}

// Server occupy codes; 1 and 5 (void land) are used as numbers.
public enum LandType
{
	Capital = 2,
	AllianceCenter = 3,
}

public enum LineType
{
	Me = 0,
	AllianceMember = 1,
	NotMe = 2,
}

public enum ClickType
{
	Click_None,
	Click_ServerMap,
	Click_LandMap,
	Click_MapGround,
	Click_CityGround,
	Click_Build,
	Click_Town,
	Click_BuildUI,
	Click_GovernMent,
	Click_Soilder,
	Click_Repair,
	Click_Box,
	Click_HarvestIcon,
	Click_Wonder,
}

// Server resource codes of a world tile; 0 is none.
public enum ResType
{
	None = 0,
}

public enum WorldBuildType
{
	Type_City,
	Type_Res,
	Type_Land,
	Type_Fort,
	Type_Rebel,
	Type_Relic,
}

// The names are the research page objects and their image bundles.
public enum ResearchType
{
	Economy,
	Military,
	Defense,
	Resource,
	Building,
	Troop,
	Cavalry,
	Archer,
	Siege,
	March,
	Scout,
	Alliance,
	Hero,
	Wonder,
	Special,
}
