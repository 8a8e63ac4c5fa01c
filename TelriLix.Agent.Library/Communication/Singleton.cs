/*
 * Holds one instance of T per type, made by its parameterless constructor when first used.
 */
namespace TelriLix.Agent.Library.Communication
{
	public static class Singleton<T> where T : new()
	{
		public static T Instance { get; } = new T();
	}
}
