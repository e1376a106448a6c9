using UnityEngine;
using System;

/// <summary>
/// An Attribute that will trigger a function in your unity inspector via a custom PropertyDrawer.
/// 
/// @NOTES:
/// - The target function must take no arguments and have a return type of void
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class InspectorButtonAttribute : PropertyAttribute {
	public readonly string MethodName;

	private float _buttonWidth = kDefaultButtonWidth;

	public InspectorButtonAttribute(string MethodName) {
		this.MethodName = MethodName;
	}

	public float ButtonWidth {
		get { return _buttonWidth; }
		set { _buttonWidth = value; }
	}

	/// <summary>
	/// Copied into each attribute when it is constructed, so changing it later affects only
	/// attributes built afterwards.
	/// </summary>
	public static float kDefaultButtonWidth = 80;
}
