/*
 * Value helpers that their owner must step by calling Update with a time delta. There are random
 * ranges, a timer that counts up or down, and smoothed floats, vectors and quaternions that ease
 * Value toward ValueTarget through a shared LerpMoveValue. MorphingValue and OverGrowValue
 * subclass SmoothValue and keep moving its target, and SinusValue drives a sine wave from two
 * SmoothValues.
 */
using UnityEngine;

namespace GARDEREL.Utility.GeneralUtility {
	public static class RandomUtility{

		public static float PositiveRandom(float min, float max){
			// An empty or inverted range collapses to min, so PositiveRandom(5, 5) and
			// PositiveRandom(5, 2) both return 5.
			if(max <= min)return min;
			return Random.Range(min, max);
		}

		public static int PositiveRandom(int min, int max){
			// Unity's integer Range excludes max, so PositiveRandom(1, 4) returns 1, 2 or 3.
			if(max <= min)return min;
			return Random.Range(min, max);
		}
	}

	public class CountDownValue : TimerValue {

		protected override bool CountingDown(){
			return true;
		}
	}

	[System.Serializable]
	public class LerpMoveValue {
		
		public float LerpSpeed;
		public float MoveSpeed;
		
		public void Copy(LerpMoveValue target){
			LerpSpeed = target.LerpSpeed;
			MoveSpeed = target.MoveSpeed;
		}
		
		public float Move(float v, float t, float dt){
			// The lerp slows as it nears the target, and the fixed MoveTowards step that follows
			// lets it land exactly. A speed of zero or less turns that stage off.
			if(LerpSpeed > 0f){
				v = Mathf.Lerp(v, t, LerpSpeed * dt);
			}
			if(MoveSpeed > 0f){
				v = Mathf.MoveTowards(v, t, MoveSpeed * dt);
			}
			return v;
		}
		
		public Vector3 Move(Vector3 v, Vector3 t, float dt){
			if(LerpSpeed > 0f){
				v = Vector3.Lerp(v, t, LerpSpeed * dt);
			}
			if(MoveSpeed > 0f){
				v = Vector3.MoveTowards(v, t, MoveSpeed * dt);
			}
			return v;
		}
		
		public Vector2 Move(Vector2 v, Vector2 t, float dt){
			if(LerpSpeed > 0f){
				v = Vector2.Lerp(v, t, LerpSpeed * dt);
			}
			if(MoveSpeed > 0f){
				v = Vector2.MoveTowards(v, t, MoveSpeed * dt);
			}
			return v;
		}
		
		public Quaternion Move(Quaternion r, Quaternion t, float dt){
			if(LerpSpeed > 0f){
				r = Quaternion.Lerp(r, t, LerpSpeed * dt);
			}
			if(MoveSpeed > 0f){
				r = Quaternion.RotateTowards(r, t, MoveSpeed * dt);
			}
			return r;
		}
	}

	public class MorphingValue : SmoothValue {

		public RandomFloat RandomTarget;
		public RandomFloat RandomTime;
		public float Timer;
		
		public void ResetTarget(){
			// A new target and a new wait are drawn together, and Value is clamped into the target
			// range so it does not start outside it.
			ValueTarget = RandomTarget.Randomize();
			Timer = RandomTime.Randomize();
			Value = Mathf.Clamp(Value, RandomTarget.Minimum, RandomTarget.Maximum);
		}
		
		public override void Update(float time){
			if(!Active) return;
			base.Update(time);
			// When the timer runs out, a fresh target and wait are chosen.
			Timer -= time;
			if(Timer <= 0f){
				ResetTarget();
			}
		}
		
		public override void Copy(SmoothValue target){
			base.Copy(target);
			MorphingValue newTarget = (MorphingValue)target;
			RandomTarget.Copy(newTarget.RandomTarget);
			RandomTime.Copy(newTarget.RandomTime);
		}
	}

	[System.Serializable]
	public class OverGrowValue : SmoothValue {

		public bool Grow = true;
		public float Overgrow;
		public float OvergrowRegain;

		public void Reset(){
			Value = 0f;
			ValueTarget = Overgrow;
		}

		public override void Update(float time){
			if(!Active) return;
			if(Grow){
				// While Value is at or below 1 it is pulled toward Overgrow. Once it passes 1, the
				// target itself slides back to 1 at OvergrowRegain per unit of time. With Overgrow
				// 1.2 the value overshoots and then settles at 1, and the branch stops once both
				// are exactly 1.
				if(Value != 1f || ValueTarget != 1f){
					if(Value <= 1f){
						ValueTarget = Overgrow;
					}
					base.Update(time);
					if(Value > 1f && ValueTarget > 1f){
						ValueTarget = Mathf.MoveTowards(ValueTarget, 1f, OvergrowRegain * time);
					}
				}
			} else if(Value > 0f){
				ValueTarget = 0;
				base.Update(time);
				if(Value <= 0f){
					Reset();
				}
			}
		}

		public override void Copy(SmoothValue target){
			base.Copy(target);
			OverGrowValue newTarget = (OverGrowValue)target;
			Overgrow = newTarget.Overgrow;
			OvergrowRegain = newTarget.OvergrowRegain;
			Grow = newTarget.Grow;
		}
	}

	[System.Serializable]
	public class RandomFloat {

		public float Minimum;
		public float Maximum;
		public float Value;

		public float Randomize(){
			Value = RandomUtility.PositiveRandom(Minimum, Maximum);
			return Value;
		}
		
		public void Copy(RandomFloat target){
			Minimum = target.Minimum;
			Maximum = target.Maximum;
			Value = target.Value;
		}
	}

	[System.Serializable]
	public class RandomInt {

		public int Minimum;
		public int Maximum;
		public int Value;

		public int Randomize(){
			Value = RandomUtility.PositiveRandom(Minimum, Maximum);
			return Value;
		}
		
		public void Copy(RandomInt target){
			Minimum = target.Minimum;
			Maximum = target.Maximum;
			Value = target.Value;
		}
	}

	[System.Serializable]
	public class SinusValue {

		public float X;
		public float Value;
		public SmoothValue Frequency = new SmoothValue();
		public SmoothValue Strength = new SmoothValue();

		public void Reset(){
			X = 0f;
		}

		public void RandomReset(){
			X = Random.Range(0f, Mathf.PI * 2f);
		}

		public void Update(float time){
			// The old values are kept so that a change made this frame still takes effect. For
			// example, when Strength fades to zero, one final Value of 0 is written before updates
			// stop.
			float f = Frequency.Value;
			float s = Strength.Value;
			Frequency.Update(time);
			Strength.Update(time);
			if(f != Frequency.Value || Frequency.Value > 0f){
				X += Frequency.Value * time;
			}
			if(s != Strength.Value || Strength.Value > 0f){
				// X advances by Frequency per unit of time, in radians, so a Frequency of π gives
				// one cycle every 2 units.
				Value = Mathf.Sin(X) * Strength.Value;
			}
		}

		public void Copy(SinusValue target){
			Frequency.Copy(target.Frequency);
			Strength.Copy(target.Strength);
			X = target.X;
			Value = target.Value;
		}
	}

	[System.Serializable]
	public class SmoothQuaternion {

		public bool Active = true;
		public Quaternion Value;
		public Quaternion ValueTarget;
		public LerpMoveValue Speed;

		public virtual void Update(float time){
			if(!Active) return;
			if(Value != ValueTarget){
				Value = Speed.Move(Value, ValueTarget, time);
			}
		}

		public virtual void Copy(SmoothQuaternion target){
			Value = target.Value;
			ValueTarget = target.ValueTarget;
			Speed.Copy(target.Speed);
		}
	}

	[System.Serializable]
	public class SmoothValue {

		public bool Active = true;
		public float Value;
		public float ValueTarget;
		public LerpMoveValue Speed;

		public virtual void Update(float time){
			if(!Active) return;
			if(Value != ValueTarget){
				Value = Speed.Move(Value, ValueTarget, time);
			}
		}

		public virtual void Copy(SmoothValue target){
			Value = target.Value;
			ValueTarget = target.ValueTarget;
			Speed.Copy(target.Speed);
		}
	}

	[System.Serializable]
	public class SmoothVector2 {

		public bool Active = true;
		public Vector2 Value;
		public Vector2 ValueTarget;
		public LerpMoveValue Speed;

		public virtual void Update(float time){
			if(!Active) return;
			if(Value != ValueTarget){
				Value = Speed.Move(Value, ValueTarget, time);
			}
		}

		public virtual void Copy(SmoothVector2 target){
			Value = target.Value;
			ValueTarget = target.ValueTarget;
			Speed.Copy(target.Speed);
		}
	}

	[System.Serializable]
	public class SmoothVector3 {

		public bool Active = true;
		public Vector3 Value;
		public Vector3 ValueTarget;
		public LerpMoveValue Speed;

		public virtual void Update(float time){
			if(!Active) return;
			if(Value != ValueTarget){
				Value = Speed.Move(Value, ValueTarget, time);
			}
		}

		public virtual void Copy(SmoothVector3 target){
			Value = target.Value;
			ValueTarget = target.ValueTarget;
			Speed.Copy(target.Speed);
		}
	}

	[System.Serializable]
	public class TimerValue {
		
		public float Time = 2f;
		public float Speed = 1f;
		public bool Loop;
		
		private float timer;
		private bool initd;
		
		public event System.Action OnTimerCompleted = delegate{};

		public float Percent{
			get{
				// Percent is the elapsed fraction for a count-up timer but the fraction left for a
				// countdown, and it reads 0 once the timer is not running. A countdown with Time 2
				// and 0.5 left gives 0.25.
				return IsRunning ? timer / Time : 0f;
			}
		}

		public float PercentInverted {
			get{
				return 1f - Percent;
			}
		}

		public bool IsRunning{
			get{
				return IsCountDown ? timer > 0f : timer < Time;
			}
		}

		public bool IsCountDown{
			get{
				return CountingDown();
			}
		}

		protected virtual bool CountingDown(){
			return false;
		}

		public void RunNew(){
			RunNew(Time);
		}

		public void RunNew(float useTime){
			// A running timer is left alone, whereas Run restarts it and overwrites Time.
			if(IsRunning)return;
			Run(useTime);
		}

		public void Run(){
			Run(Time);
		}

		public void Run(float useTime){
			Time = useTime;
			timer = IsCountDown ? Time : 0f;
			initd = true;
		}

		public void Stop(){
			timer = IsCountDown ? 0f : Time;
			initd = true;
		}

		public void Update(float deltaTime){
			// An untouched timer is first put into its stopped state; a count-up timer starts at
			// 0, which would otherwise count as running.
			if(!initd){
				Stop();
			}
			if(IsCountDown && timer > 0f){
				timer -= deltaTime * Speed;
				if(timer <= 0f){
					// The timer is clamped before the event fires, so handlers see it finished.
					// With Loop it restarts at once, and any overshoot is dropped.
					timer = 0f;
					OnTimerCompleted();
					if(Loop){
						Run();
					}
				}
			}else if(!IsCountDown && timer < Time){
				timer += deltaTime * Speed;
				if(timer >= Time){
					timer = Time;
					OnTimerCompleted();
					if(Loop){
						Run();
					}
				}
			}
		}

		public void Copy(TimerValue target){
			Time = target.Time;
			Speed = target.Speed;
			Loop = target.Loop;
			// The copy shares the target's event handlers and ends stopped instead of carrying
			// over progress.
			OnTimerCompleted = target.OnTimerCompleted;
			Stop();
		}
	}
}
