/*
 * Shortcuts to the managers for components that do not derive from Base.
 */
namespace LuaFramework
{
	public static class LuaHelper
	{
		public static GameManager GetGameManager()
		{
			return AppFacade.Instance.GetManager<GameManager>(ManagerName.Game);
		}

		public static ImageManger GetImageManager()
		{
			return AppFacade.Instance.GetManager<ImageManger>("ImageManager");
		}

		public static DBManager GetDBManager()
		{
			return AppFacade.Instance.GetManager<DBManager>("DBManager");
		}
	}
}
