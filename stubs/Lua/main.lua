-- Stand-in for the game's entry script (LuaManager.EntryScript "main", content its servers deliver), written from the
-- C# side that runs it: GameManager.LoadingFirst → LuaManager.RunGameLua. It only shows that the game's Lua started.
GAME_STARTED = true
print("main.lua: the game's Lua started")
UnityEngine.Debug.Log("main.lua: the game's Lua started")
