/*
 * Pins down the general utility extensions and value helpers with exact inputs and outputs. It
 * covers MultiScale, the angle, string, colour, remap and time extensions, the random ranges, the
 * smoothed, timer and countdown values, the inspector button attribute and the component type
 * check. Apart from MultiScale, the tests call Update with explicit time steps rather than running
 * frames, so every expected number can be traced by hand.
 */
using System.Reflection;
using DG.Tweening;
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.GeneralUtility;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    // F8 utilities and F11 InspectorButtonAttribute / IsSameOrSubclassOf.
    public class UtilityTests : FrameworkTest
    {
        /// <summary>
        /// ToString formatting reads both the Name property and the Score field, so both kinds of
        /// member are covered.
        /// </summary>
        class Player
        {
            public string Name { get; set; } = "Ann";
            public int Score = 7;
        }

        [Fact]
        public void MultiScaleScalesByTheProductOfItsSizes()
        {
            var go = new GameObject("Badge");
            go.transform.localScale = Vector3.one * 2f;
            MultiScale scale = go.AddComponent<MultiScale>();
            MultiScaleSize pulse = scale.AddNewScaleSize(0.5f);
            scale.AddNewScaleSize(1.5f);
            Frames(1);
            // The starting scale of 2 is kept as a base and multiplied by every size: 2 × 0.5 ×
            // 1.5 = 1.5.
            Assert.Equal(Vector3.one * 1.5f, go.transform.localScale);

            scale.RemoveScaleSize(pulse);
            Frames(1);
            // With pulse removed, only the 1.5 size is left: 2 × 1.5 = 3.
            Assert.Equal(Vector3.one * 3f, go.transform.localScale);
        }

        [Fact]
        public void AnglesAreMeasuredFromUpAndWrapped()
        {
            // Angles run counter-clockwise from up, so right is 270 and down is 180.
            Assert.Equal(270f, new Vector2(1, 0).GetAngle(), 3);
            Assert.Equal(180f, new Vector2(0, -1).GetAngle(), 3);
            // Rotating by 90 turns right into up, counter-clockwise; the Vector3 overload keeps z
            // unchanged.
            Assert.True(new Vector2(0, 1) == new Vector2(1, 0).RotateVector(90));
            Assert.True(new Vector3(-1, 0, 5) == new Vector3(0, 1, 5).RotateVector(90));
            // CorrectAngle wraps values into 0 to 360: 370 becomes 10, and -30 becomes 330.
            Assert.Equal(10f, 370f.CorrectAngle());
            Assert.Equal(330f, (-30f).CorrectAngle());
            // ComparisonAngle shifts the first angle by 360 until it is within 180 of the second:
            // 350 becomes -10 against 10, and 10 becomes 370 against 350.
            Assert.Equal(-10f, 350f.ComparisonAngle(10f));
            Assert.Equal(370f, 10f.ComparisonAngle(350f));
        }

        [Fact]
        public void StringColourRemapAndTimeExtensions()
        {
            Assert.Equal("a really l", "a really long text".Truncate(10));
            // The D3 format pads 7 to 007, and a placeholder with no matching member is left as
            // written.
            Assert.Equal("Ann has 007 points {Missing}!", new Player().ToString("{Name} has {Score:D3} points {Missing}!"));
            // A null member is written as empty text.
            Assert.Equal("[] has 7", new Player { Name = null }.ToString("[{Name}] has {Score}"));
            Assert.Equal(new Color(1, 1, 1, 0.5f), Color.white.WithA(0.5f));
            // 5 is halfway through 0 to 10, so it maps to halfway through 100 to 200.
            Assert.Equal(150f, 5f.LinearRemap(0, 10, 100, 200));
            // The fraction is dropped and minutes are padded to two digits; passing false stops
            // the padding, and minutes do not roll over into hours.
            Assert.Equal("02:05", 125.7f.TimeString());
            Assert.Equal("1:05", 65f.TimeString(false));
            Assert.Equal("62:05", 3725f.TimeString());
        }

        [Fact]
        public void RandomValuesStayInTheirRanges()
        {
            Assert.Equal(5f, RandomUtility.PositiveRandom(5f, 2f));
            var dice = new RandomInt { Minimum = 3, Maximum = 5 };
            var weight = new RandomFloat { Minimum = -1f, Maximum = 1f };
            for (int i = 0; i < 50; i++)
            {
                // The integer maximum is exclusive, so 3 to 5 yields only 3 or 4, while the float
                // range reaches both ends.
                Assert.InRange(dice.Randomize(), 3, 4);
                Assert.InRange(weight.Randomize(), -1f, 1f);
            }
            // A chance of 1 always flips the sign.
            Assert.Equal(-3, 3.WithRandomSign(1f));
        }

        [Fact]
        public void SmoothValuesMoveToTheirTargets()
        {
            var smooth = new SmoothValue { Value = 0f, ValueTarget = 1f, Speed = new LerpMoveValue { LerpSpeed = 4f, MoveSpeed = 0.5f } };
            smooth.Update(0.1f);
            // The lerp closes 4 × 0.1 = 0.4 of the gap of 1, and the move adds 0.5 × 0.1 = 0.05,
            // giving 0.45; the next step stops at the target rather than passing it.
            Assert.Equal(0.45f, smooth.Value, 4);
            smooth.Update(1f);
            Assert.Equal(1f, smooth.Value);

            var slide = new SmoothVector3 { ValueTarget = new Vector3(3, 4, 0), Speed = new LerpMoveValue { MoveSpeed = 5f } };
            slide.Update(0.5f);
            // Moving at 5 for 0.5 s covers 2.5 of the 5-long path to (3, 4, 0), which is half of
            // it.
            Assert.True(new Vector3(1.5f, 2f, 0f) == slide.Value);

            var wave = new SinusValue();
            wave.Frequency.Value = wave.Frequency.ValueTarget = 2f;
            wave.Strength.Value = wave.Strength.ValueTarget = 3f;
            wave.Update(0.25f);
            // After 0.25 s at frequency 2 the phase is 0.5, scaled by strength 3.
            Assert.Equal(Mathf.Sin(0.5f) * 3f, wave.Value, 4);

            var pop = new OverGrowValue { Overgrow = 1.2f, OvergrowRegain = 1f, Speed = new LerpMoveValue { MoveSpeed = 5f } };
            pop.Reset();
            float highest = 0f;
            for (int i = 0; i < 20; i++)
            {
                pop.Update(0.1f);
                highest = System.Math.Max(highest, pop.Value);
            }
            // The value peaks at the overgrow of 1.2 and then settles back to 1.
            Assert.Equal(1.2f, highest, 4);
            Assert.Equal(1f, pop.Value);

            var morph = new MorphingValue
            {
                Speed = new LerpMoveValue(), Timer = 0.5f,
                RandomTarget = new RandomFloat { Minimum = 10f, Maximum = 20f },
                RandomTime = new RandomFloat { Minimum = 1f, Maximum = 1f },
            };
            morph.Update(0.6f);
            Assert.InRange(morph.ValueTarget, 10f, 20f);
            Assert.Equal(10f, morph.Value);
            // The timer runs out by 0.1 and is then reset to 1 from RandomTime, so the overshoot
            // is not carried into the new period.
            Assert.Equal(1f, morph.Timer);
        }

        [Fact]
        public void TimersCompleteOnceAndLoopWhenAsked()
        {
            var timer = new TimerValue();
            int done = 0;
            timer.OnTimerCompleted += () => done++;
            timer.Update(5f);
            // Before Run is called, updates never fire completion.
            Assert.Equal(0, done);

            timer.Run(1f);
            timer.Update(0.5f);
            Assert.Equal(0.5f, timer.Percent);
            timer.RunNew(3f);
            timer.Update(0.6f);
            Assert.Equal(1, done);
            Assert.False(timer.IsRunning);
            timer.Loop = true;
            // Run with no argument reuses the last duration; with Loop set, the timer completes
            // and keeps running.
            timer.Run();
            timer.Update(1f);
            Assert.Equal(2, done);
            Assert.True(timer.IsRunning);

            var countdown = new CountDownValue();
            countdown.Run(2f);
            countdown.Update(0.5f);
            // Of 2 seconds, 0.5 have passed, so 0.75 of the time remains.
            Assert.Equal(0.75f, countdown.Percent);
            Assert.Equal(0.25f, countdown.PercentInverted);
        }

        class Panel
        {
            [InspectorButton("Save")]
            public bool save;

            [InspectorButton("Load", ButtonWidth = 120)]
            public bool load;
        }

        [Fact]
        public void InspectorButtonWidthAndComponentTypeCheck()
        {
            InspectorButtonAttribute Button(string field)
            {
                return typeof(Panel).GetField(field).GetCustomAttribute<InspectorButtonAttribute>();
            }
            InspectorButtonAttribute save = Button("save");
            Assert.Equal("Save", save.MethodName);
            // 80 is the default width when none is given, and 120 is an explicit width that
            // overrides it.
            Assert.Equal(80f, save.ButtonWidth);
            Assert.Equal(120f, Button("load").ButtonWidth);
            InspectorButtonAttribute.kDefaultButtonWidth = 60;
            try
            {
                // Reflection builds a fresh attribute on each lookup, so only a new lookup sees
                // the changed default; the earlier instance keeps 80.
                Assert.Equal(60f, Button("save").ButtonWidth);
                Assert.Equal(80f, save.ButtonWidth);
            }
            finally
            {
                // The default is restored so other tests see 80 again.
                InspectorButtonAttribute.kDefaultButtonWidth = 80;
            }

            Component linker = new GameObject("Popup").AddComponent<ScreenLinker>();
            // ScreenLinker counts as a ScreenSwitchCatcher and as itself, but not as a ScreenBase.
            Assert.True(linker.IsSameOrSubclassOf<ScreenSwitchCatcher>());
            Assert.True(linker.IsSameOrSubclassOf<ScreenLinker>());
            Assert.False(linker.IsSameOrSubclassOf<ScreenBase>());
        }
    }
}
