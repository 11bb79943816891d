/*
 * The names managers are registered under in AppFacade.
 */
namespace LuaFramework
{
	public static class ManagerName
	{
		public const string Game = "GameManager";
	}
}
