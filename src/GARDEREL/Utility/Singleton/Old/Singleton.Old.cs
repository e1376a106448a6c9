/*
 * Keeps one registered instance per MonoBehaviour type in a static dictionary keyed by type. Get
 * returns the cached entry or searches the scene for one, and KeepAlive claims a type's slot or
 * destroys the newcomer. SingletonBehaviour keeps its own static instance, which SingletonSetup
 * uses to spawn its prefab list only once.
 */
using UnityEngine;
using System.Collections.Generic;
using GARDEREL.Utility.Interface;

namespace GARDEREL.Utility.Singleton.Old {
	public class Singleton {
		
		protected static Dictionary<System.Type, ISingleton> _singletons;
		public static Dictionary<System.Type, ISingleton> Singletons{
			get{
				if(_singletons == null){
					_singletons = new Dictionary<System.Type, ISingleton>();
				}
				return _singletons;
			}
		}
		
		public static T Get<T>() where T : MonoBehaviour, ISingleton{
			return Get<T>(false);
		}
		
		/// <summary>
		/// Checks the cache, then active objects, then inactive ones under root objects, and
		/// creates one only when asked; a miss is not cached, and a destroyed entry is looked up again.
		/// </summary>
		public static T Get<T>(bool create) where T : MonoBehaviour, ISingleton{
			System.Type t = typeof(T);
			if(Singletons.ContainsKey(t) && (T)Singletons[t] != null){
				return (T)Singletons[t];
			} else {
				T singleInstance = GameObject.FindObjectOfType<T>();
				if(singleInstance == null){
					Transform[] transforms = GameObject.FindObjectsOfType<Transform>();
					for(int i = 0; i < transforms.Length; i ++){
						if(transforms[i].parent == null){
							singleInstance = transforms[i].GetComponentInChildren<T>(true);
							if(singleInstance != null){
								break;
							}
						}
					}
				}
				if(singleInstance == null){
					if(create) singleInstance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				if(singleInstance != null) Singletons[t] = singleInstance;
				return singleInstance;
			}
		}
		
		public static bool KeepAlive<T>(T keep) where T : MonoBehaviour, ISingleton{
			System.Type t = typeof(T);
			// The slot is taken when it is empty or already holds keep; any other object of that
			// type is destroyed and false is returned. Only root objects are made persistent.
			if(!Singletons.ContainsKey(t) || (T)Singletons[t] == keep){
				if(keep.transform.parent == null) GameObject.DontDestroyOnLoad(keep.gameObject);
				Singletons[t] = keep;
				return true;
			} else {
				GameObject.Destroy(keep.gameObject);
				return false;
			}
		}
	}
	
	public class SingletonBehaviour<T> : MonoBehaviour, ISingleton where T : MonoBehaviour, ISingleton {
		
		protected static T _instance;
		public static T Instance{
			get{
				// This falls back to Get without create, so Instance is null when no object of
				// type T exists in the scene.
				if(_instance == null || _instance.gameObject == null){
					_instance = Singleton.Get<T>();
				}
				return _instance;
			}
		}
		
		protected void StayAlive(){
			// StayAlive sets only this class's field, not the shared dictionary; the first caller
			// wins and later ones destroy their own GameObject.
			if(_instance == null || _instance == this){
				_instance = this as T;
				if(transform.parent == null) DontDestroyOnLoad(gameObject);
			} else {
				Destroy(gameObject);
			}
		}
	}
	
	public class SingletonSetup : SingletonBehaviour<SingletonSetup>{
		
		public bool ParentToSelf;
		public List<GameObject> InitializeObjects;
		
		void Awake(){
			StayAlive();
			// A duplicate fails this check, so its prefabs are not spawned a second time. The
			// copies keep the prefab's name, without Unity's "(Clone)" suffix.
			if(this == Instance){
				for(int i = 0; i < InitializeObjects.Count; i ++){
					if(InitializeObjects[i] != null){
						GameObject newObj = GameObject.Instantiate(InitializeObjects[i]);
						newObj.name = InitializeObjects[i].name;
						if(ParentToSelf){
							newObj.transform.parent = transform;
						}
					}
				}
			}
		}
	}
}
