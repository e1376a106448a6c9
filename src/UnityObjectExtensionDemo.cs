using GARDEREL.Utility.GeneralUtility;
using System;
using System.Collections.Generic;
using UnityEngine;

// The following is just some custom classes used for this demo
// They are only included and used for this demo
public class UnityObjectExtensionDemo : MonoBehaviour
{
	[Header("Layer Checking")]
	public List<LayerObject> LayerObjects;
	public LayerMask CheckLayer;

	[Header("Class & Subclass Checking")]

	// How Inheritance Check Works:
	public MonoBehaviour CheckClassMonoBehaviour; // Inherits from UnityObject which inherits from System.Object
												  // So when you have item that is of type MonoBehaviour, it will yield a true from
												  // itemAuthorized against types MonoBehaviour, UnityObject and System.Object

	// BUT
	// It will not be correct for all Inheritance Check
	// As casting system objects for instance can be tricky, for that reason,
	// it is advised to compare with types to check for more advanced types
	public MonoBehaviour CheckClassUnityObjectExtensionDemo;

	// Booleans to Check
	public bool IsMonoBehaviour;
	public bool IsUnityObjectExtensionDemo;

	[Header("Deep Clone")]
	public bool Clone;
	/// <summary>
	/// Holds CloneObject items inside a list, so DeepClone has nested objects to copy.
	/// </summary>
	public ListedCloneObject OriginalObject;
	public ListedCloneObject ClonedObject;


	/// <summary>
	/// All three demos are recomputed every frame, so inspector changes show immediately.
	/// </summary>
	void Update()
	{
		/// Demo X: Check Layer

		// Updating for each layer
		for (int i = 0; i < LayerObjects.Count; i++)
		{
			// LayerObject is a class, so this writes into the list element itself.
			LayerObjects[i].IsWithinLayer = LayerObjects[i].CheckObject.IsInLayerMask(CheckLayer);
		}

		/// Demo Y: Class & Subclass Checking

		// Short way:
		IsMonoBehaviour = CheckClassMonoBehaviour.IsOfType(typeof(MonoBehaviour));
		// The check is against the declared type given, which is why the base MonoBehaviour
		// reference can test for this subclass.
		IsUnityObjectExtensionDemo = CheckClassUnityObjectExtensionDemo.IsOfType(typeof(UnityObjectExtensionDemo));

		/// Demo Z: Deep Cloning

		if (Clone)
		{
			// Making sure we only do this once as to not overwrite it
			Clone = false;

			// Short way:
			ClonedObject = OriginalObject.DeepClone();
		}
	}


	[Serializable]
	public class LayerObject
	{
		public GameObject CheckObject;
		public bool IsWithinLayer;
	}

	[Serializable]
	public class CloneObject
	{
		public int Integer;
		public float Float;
		public string String;
	}

	[Serializable]
	public class ListedCloneObject : CloneObject // We are inheriting from the above
	{
		/// <summary>
		/// Items are typed as the base CloneObject.
		/// </summary>
		public List<CloneObject> ObjectList;
	}
}
