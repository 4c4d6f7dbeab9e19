/*
 * Create<T> always returns null, and IsBuildingPlayer always reports false.
 */
namespace PrefabEvolution {
	public static class Utils {

		public static T Create<T>() where T : class, new() {

			return null;
		}


		public static bool IsBuildingPlayer { get { return false; } }
	}

}
