using System;
using RR_Timers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
	// The first commit's timers and fades, run by the player loop.
	public class LoopTests
	{
		public LoopTests()
		{
			PlayerLoop.Reset();
		}

		[Fact]
		public void TimerFiresOnTimeAndLoopsItsCount()
		{
			int fired = 0;
			new RRTimer(0.5f, () => fired++, 1);
			PlayerLoop.Wait(0.4f);
			Assert.Equal(0, fired);
			PlayerLoop.Wait(0.2f);
			Assert.Equal(1, fired);
			PlayerLoop.Wait(0.6f);
			Assert.Equal(2, fired);
			PlayerLoop.Wait(1f);
			Assert.Equal(2, fired);
		}

		[Fact]
		public void PausedTimerWaits()
		{
			int fired = 0;
			RRTimer timer = new RRTimer(0.2f, () => fired++);
			timer.Pause();
			PlayerLoop.Wait(0.5f);
			Assert.Equal(0, fired);
			timer.Start();
			PlayerLoop.Wait(0.3f);
			Assert.Equal(1, fired);
		}

		class Listener : MonoBehaviour
		{
			public int calls;

			void FadeDone()
			{
				calls++;
			}
		}

		[Fact]
		public void FadeInWaitsItsDelayFadesThenCallsBackAndGoes()
		{
			Listener listener = new GameObject("listener").AddComponent<Listener>();
			GameObject go = new GameObject("splash", typeof(UIButton));
			EldaDor.UI.FadeIn fade = go.AddComponent<EldaDor.UI.FadeIn>();
			fade.fadeDelay = 0.5f;
			fade.fadeDuration = 1f;
			fade.callBackScript = listener;
			fade.callBackFunction = "FadeDone";
			PlayerLoop.Frame();
			Assert.Equal(0f, go.GetComponent<UIButton>().color.a);
			PlayerLoop.Wait(1f);
			Assert.InRange(go.GetComponent<UIButton>().color.a, 0.1f, 0.9f);
			Assert.Equal(0, listener.calls);
			PlayerLoop.Wait(0.6f);
			Assert.Equal(1, listener.calls);
			Assert.True(go == null);
		}
	}
}
