/*
 * Draws one random float and int at Awake and copies them to inspector fields, then advances a
 * sine value each frame by the frame's elapsed time.
 */
using UnityEngine;
using GARDEREL.Utility.GeneralUtility;

namespace GARDEREL.Utility.GeneralUtility
{

	public class MinMaxDemo : MonoBehaviour
	{
		public RandomFloat RandomFloatDemo;
		public RandomInt RandomIntDemo;
		public float ResultFloat;
		public int ResultInt;

		public SinusValue Sinus;

		void Awake()
		{
			RandomFloatDemo.Randomize();
			RandomIntDemo.Randomize();

			ResultFloat = RandomFloatDemo.Value;
			ResultInt = RandomIntDemo.Value;
		}

		void Update()
		{
			Sinus.Update(Time.deltaTime);
		}
	}
}
