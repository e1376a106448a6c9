// ScreenDialog names ISingleton with only the Singleton.Old namespace imported, so this
// namespace is imported for every script.
global using GARDEREL.Utility.Interface;

namespace GARDEREL.Utility.Interface {

	/// <summary>
	/// Marks a class whose one instance is kept by the singleton helpers.
	/// </summary>
	public interface ISingleton {
	}
}
