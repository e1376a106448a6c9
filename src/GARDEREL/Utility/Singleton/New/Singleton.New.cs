using UnityEngine;

namespace GARDEREL.Utility.Singleton.New {
	/// <summary>
	/// This is a simple singleton class.  Any class that inherits from Singleton will have only 1 instance active at once.  Additionally, you can target the instance using Singleton[ClassName].Instance E.G: Singleton[Manager].Instance
	/// 
	/// When a Singleton script awakes, if another object already has the same type, then it will destroy itself
	/// </summary>
	public abstract class Singleton<I> : MonoBehaviour where I : Singleton<I> {
		
		[Tooltip("If this Singleton should be DontDestroyOnLoad")]
		public bool DontDestroyOnLoad;
		
		const string singletonObjName = "Singletons";
		static GameObject singletonObj;
		
		private static I _instance;
		public static I Instance{
			get{
				// Logs and returns null until some instance has awoken.
				if(_instance == null || _instance.gameObject == null){
					Debug.LogError("You seem to want to access a Singleton Before it has been Created.  Type: {  " + typeof(I).ToString() + "  }");
					return null;
				}
				return _instance;
			}
		}
		
		protected virtual void Setup(){}
		
		void Awake(){
			// setup before doing anything else
			Setup();
			
			if(_instance == null) _instance = this as I;
			
			// The first instance wins; a later one destroys its whole GameObject.
			if(Instance != this as I){
				Destroy(gameObject);
			}
			
			if(DontDestroyOnLoad){
				// Applies to the surviving instance, so a duplicate with the flag set marks the
				// first one.
				DontDestroyOnLoad(_instance);
			}
		}
	}

	public abstract class Singleton<I, C> : Singleton<I> where I : Singleton<I, C> where C : SingletonConfig<C> {

		public C config {get; private set;}

		protected override void Setup(){
			config = SingletonConfig<C>.instance;
		}
	}

	public abstract class SingletonConfig<C> : ScriptableObject where C : SingletonConfig<C> {

		/// <summary>
		/// Loads the asset named after the type from Resources on each access; when absent, every
		/// access creates a separate default.
		/// </summary>
		public static C instance{
			get{
				string configName = typeof(C).Name;
				C config = Resources.Load<C>(configName);
				if(config == null){
					config = ScriptableObject.CreateInstance<C>();
				}
				return config;
			}
		}

		protected static void OpenConfigFile(){
		}
	}
}
