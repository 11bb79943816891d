/*
 * Enums that the game's classes share. AnimaType names are the Resources names of the animator
 * controllers; the first three are the troop kinds (0–2). LoopType is SceneAnima's nLoopType.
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
