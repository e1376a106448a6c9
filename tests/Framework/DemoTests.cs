/*
 * Drives the framework's demo components through the stub engine. Each test builds a demo with
 * Make, sets the pointer or the demo's fields, runs frames with Frames, and checks the transforms,
 * texts or values the demo wrote. The expected numbers follow from the default frame time of 0.1
 * seconds, unless a test passes its own.
 */
using System.Collections.Generic;
using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
using Xunit;
using CloneObject = UnityObjectExtensionDemo.CloneObject;
using LayerObject = UnityObjectExtensionDemo.LayerObject;

namespace Tests.Framework
{
    // F9 the framework's demo scripts, driven by frames and the pointer.
    public class DemoTests : FrameworkTest
    {
        /// <summary>
        /// Builds a bare object at (x, y, 0) and returns its transform, which the tests use as
        /// pivots, indicators and remap end points.
        /// </summary>
        static Transform Point(float x, float y)
        {
            var go = new GameObject("Point");
            go.transform.position = new Vector3(x, y, 0);
            return go.transform;
        }

        [Fact]
        public void PointerDemosTurnTowardsThePointer()
        {
            var camera = new GameObject("Camera").AddComponent<Camera>();
            AngleExtensionDemo angle = Make<AngleExtensionDemo>(d =>
            {
                d.UseCamera = camera;
                d.InstantPivot = Point(0, 0);
                d.SmoothPivot = Point(0, 0);
                d.OffsetIndicator = Point(0, 2);
                d.SmoothLerpSpeed = 5f;
            });
            HomingMissileDemo missile = Make<HomingMissileDemo>(d => { d.UseCamera = camera; d.TurnSpeed = 90f; d.ForwardSpeed = 1f; });
            // The pointer sits far along the positive x axis.
            Input.mousePosition = new Vector3(1000, 0, 0);

            // the pivot points at once, the smooth one and the missile turn the short way, through 360
            Frames(1);
            // The instant pivot points right, which is 270, at once. The smooth pivot lerps at
            // speed 5 over 0.1 seconds, so it covers half the short way from 0 (360) to 270,
            // giving 315. The missile turns at 90 degrees a second, so it turns 9 degrees in the
            // frame: 360 minus 9 is 351.
            Assert.Equal(270f, angle.InstantPivot.eulerAngles.z, 3);
            Assert.Equal(315f, angle.SmoothPivot.eulerAngles.z, 3);
            Assert.Equal(351f, missile.transform.eulerAngles.z, 3);
            Frames(20);
            // The offset indicator started at (0, 2) and is now expected at (2, 0), which is that
            // offset turned by 270 degrees.
            Assert.True(new Vector3(2, 0, 0) == angle.OffsetIndicator.position);
            // The missile's angle, passed through CorrectAngle, should have settled within a
            // degree of 270. Its forward speed has carried it to the right.
            Assert.InRange(missile.transform.eulerAngles.z.CorrectAngle(), 269f, 271f);
            Assert.True(missile.transform.position.x > 0.5f);
        }

        [Fact]
        public void NumericalDemoShowsTheTimeAndRemapsThePointer()
        {
            UnityNumericalExtensionDemo demo = Make<UnityNumericalExtensionDemo>(d =>
            {
                d.UseCamera = d.gameObject.AddComponent<Camera>();
                d.TimeText = new GameObject("Time").AddComponent<TextMesh>();
                d.PercentageText = new GameObject("Percent").AddComponent<TextMesh>();
                d.PointA = Point(0, 0);
                d.PointB = Point(4, 0);
                d.FeedbackIndicator = Point(0, 7);
                d.PointFeedbackA = Point(10, 0);
                d.PointFeedbackB = Point(20, 0);
                d.Timer = 59.5f;
            });
            Input.mousePosition = new Vector3(1, 3, 0);

            // One frame lasting a full second moves the timer from 59.5 to 60.5, which is shown as
            // "1:00".
            Frames(1, 1f);

            Assert.Equal("1:00", demo.TimeText.text);
            // The pointer is at x 1, between PointA at 0 and PointB at 4, so the fraction is 0.25,
            // shown as 25%. The same fraction from PointFeedbackA at 10 to PointFeedbackB at 20
            // gives 12.5, while the indicator keeps its y of 7.
            Assert.Equal("25%", demo.PercentageText.text);
            Assert.True(new Vector3(12.5f, 7, 0) == demo.FeedbackIndicator.position);
        }

        [Fact]
        public void RandomDemosRollWithinTheirRanges()
        {
            RandomUtilityDemo roller = Make<RandomUtilityDemo>(d =>
            {
                d.MinValueFloat = -2f;
                d.MaxValueFloat = 2f;
                d.MinValueInt = 7;
                d.MaxValueInt = 8;
                d.Randomize = true;
            });
            MinMaxDemo minMax = Make<MinMaxDemo>(d =>
            {
                d.RandomFloatDemo = new RandomFloat { Minimum = 1f, Maximum = 2f };
                d.RandomIntDemo = new RandomInt { Minimum = 5, Maximum = 6 };
                d.Sinus.Frequency.Value = d.Sinus.Frequency.ValueTarget = 1f;
                d.Sinus.Strength.Value = d.Sinus.Strength.ValueTarget = 2f;
            });

            Frames(1);
            Assert.False(roller.Randomize);
            Assert.InRange(roller.ValueFloat, -2f, 2f);
            // The integer range 7 to 8 yields only 7 here, and the MinMax range 5 to 6 only 5, so
            // the upper bound is never reached.
            Assert.Equal(7, roller.ValueInt);
            roller.ValueInt = 99;
            Frames(4);
            // The 99 written over the value is back to 7 after four frames, even though Randomize
            // is now off.
            Assert.Equal(7, roller.ValueInt);

            Assert.InRange(minMax.ResultFloat, 1f, 2f);
            Assert.Equal(5, minMax.ResultInt);
            // Frequency 1 and strength 2 are written to both Value and ValueTarget. The expected
            // result is Mathf.Sin(0.5) scaled by that strength of 2.
            Assert.Equal(Mathf.Sin(0.5f) * 2f, minMax.Sinus.Value, 4);
        }

        [Fact]
        public void ObjectExtensionDemoChecksLayersTypesAndClones()
        {
            var inLayer = new GameObject("Water") { layer = 4 };
            var outLayer = new GameObject("Ground") { layer = 0 };
            var original = new UnityObjectExtensionDemo.ListedCloneObject
            {
                Integer = 3,
                String = "root",
                ObjectList = new List<CloneObject> { new CloneObject { Float = 1.5f } },
            };
            UnityObjectExtensionDemo demo = Make<UnityObjectExtensionDemo>(d =>
            {
                d.LayerObjects.Add(new LayerObject { CheckObject = inLayer });
                d.LayerObjects.Add(new LayerObject { CheckObject = outLayer });
                // The mask 1 << 4 is 16, the bit for layer 4, so Water is inside it and Ground on
                // layer 0 is not.
                d.CheckLayer = 1 << 4;
                d.CheckClassMonoBehaviour = d;
                // The second type check is handed a MultiScale component, so it is expected to
                // fail, while the demo itself passes as a MonoBehaviour.
                d.CheckClassUnityObjectExtensionDemo = d.gameObject.AddComponent<MultiScale>();
                d.OriginalObject = original;
                // Setting Clone asks for one copy of the original. The flag is expected to be
                // cleared again after the frame.
                d.Clone = true;
            });

            Frames(1);

            Assert.True(demo.LayerObjects[0].IsWithinLayer);
            Assert.False(demo.LayerObjects[1].IsWithinLayer);
            Assert.True(demo.IsMonoBehaviour);
            Assert.False(demo.IsUnityObjectExtensionDemo);
            Assert.False(demo.Clone);
            Assert.NotSame(original, demo.ClonedObject);
            // The copy is deep: the root object and the element inside its list are both new
            // objects, and they carry the same values.
            Assert.NotSame(original.ObjectList[0], demo.ClonedObject.ObjectList[0]);
            Assert.Equal((3, "root", 1.5f), (demo.ClonedObject.Integer, demo.ClonedObject.String, demo.ClonedObject.ObjectList[0].Float));
        }

        [Fact]
        public void AnimationHelpersMoveThroughTheirLocationsAndReportDone()
        {
            var box = new GameObject("Box");
            MoveAnimatedObject mover = Make<MoveAnimatedObject>(m =>
            {
                m.MoveObject = box;
                m.MoveLocations.Add(new Vector3(1, 0, 0));
                m.MoveLocations.Add(new Vector3(1, 2, 0));
            });
            // Each call moves the box to the next listed position, first (1, 0, 0) and then (1, 2,
            // 0).
            mover.MoveToNextLocation();
            Assert.True(new Vector3(1, 0, 0) == box.transform.localPosition);
            mover.MoveToNextLocation();
            Assert.True(new Vector3(1, 2, 0) == box.transform.localPosition);

            string logged = null;
            Application.LogCallback log = (text, stack, type) => logged = text;
            Application.logMessageReceived += log;
            Make<DoneExample>(d => { }).CallWhenDone();
            Application.logMessageReceived -= log;
            Assert.Equal("Animation is done!", logged);
        }
    }
}
