using System;
using UnityEngine;
namespace GARDEREL.Utility.GeneralUtility
{
	public static class UnityObjectExtensionMethods
	{
		/// <summary>
		/// Looks on this object, then up its parents, whether they are active or not.
		/// </summary>
		public static T GetComponentInParentInactive<T>(this GameObject gameObject) where T : Component
		{
			Transform current = gameObject.transform;
			while (current != null)
			{
				T component = current.GetComponent<T>();
				if (component != null) return component;
				current = current.parent;
			}
			return null;
		}

		/// <summary>
		/// True when the object's layer is one of the mask's layers.
		/// </summary>
		public static bool IsInLayerMask(this GameObject gameObject, LayerMask mask)
		{
			return (mask.value & (1 << gameObject.layer)) != 0;
		}

		/// <summary>
		/// True when the object is of the given type or a subclass of it.
		/// </summary>
		public static bool IsOfType(this object item, Type type)
		{
			return type.IsInstanceOfType(item);
		}

		/// <summary>
		/// Copies the object through the serializer, so nested lists and objects are copies too.
		/// </summary>
		public static T DeepClone<T>(this T source)
		{
			return (T)JsonUtility.FromJson(JsonUtility.ToJson(source), source.GetType());
		}
	}
}
