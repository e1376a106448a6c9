/*
 * An inspector toggle draws new float and int values from the set ranges once per tick; the drawn
 * values are then shown through the public fields.
 */
using UnityEngine;
using GARDEREL.Utility.GeneralUtility;

public class RandomUtilityDemo : MonoBehaviour
{
	public bool Randomize;
	[Header("PositiveRandom")]
	public float ValueFloat;
	protected float valueFloat;
	[Range(-10, 10)]
	public float MinValueFloat;
	[Range(-10, 10)]
	public float MaxValueFloat;

	public int ValueInt;
	protected int valueInt;
	[Range(-10, 10)]
	public int MinValueInt;
	[Range(-10, 10)]
	public int MaxValueInt;

	void Update()
	{
		if (Randomize)
		{
			Randomize = false;

			valueFloat = RandomUtility.PositiveRandom(MinValueFloat, MaxValueFloat);
			valueInt = RandomUtility.PositiveRandom(MinValueInt, MaxValueInt);
		}

		// Copying every frame overwrites any edit made to the public fields in the inspector.
		ValueFloat = valueFloat;
		ValueInt = valueInt;
	}
}
