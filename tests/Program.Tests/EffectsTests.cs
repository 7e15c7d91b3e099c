using EldaDor;
using EldaDor.Effects;
using EldaDor.UI;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Program.Tests
{
	// Effects and visuals of a ride: the level's camera effects, the HUD's points roller and the riders' IK.
	public class EffectsTests
	{
		public EffectsTests()
		{
			PlayerLoop.Reset();
		}

		[Fact]
		public void LevelCameraEffectsGoOnTheCameraWithTheLevelsSettings()
		{
			Camera camera = new GameObject("CAMERA").AddComponent<Camera>();
			SnowboardEffectBloom bloom = new SnowboardEffectBloom();
			bloom.threshold = 0.6f;
			bloom.blurIterations = 3;
			bloom.blurType = BloomOptimized.BlurType.Sgx;
			SnowboardEffectSpeedBlur speedBlur = new SnowboardEffectSpeedBlur();
			speedBlur.extraBlur = true;
			speedBlur.maxBlurSpeed = 35.0f;

			bloom.ApplyEffect(camera);
			speedBlur.ApplyEffect(camera);

			BloomOptimized cameraBloom = camera.GetComponent<BloomOptimized>();
			Assert.Equal(0.6f, cameraBloom.threshold);
			Assert.Equal(3, cameraBloom.blurIterations);
			Assert.Equal(BloomOptimized.BlurType.Sgx, cameraBloom.blurType);
			SpeedBlur cameraBlur = camera.GetComponent<SpeedBlur>();
			Assert.True(cameraBlur.extraBlur);
			Assert.Equal(35.0f, cameraBlur.maxBlurSpeed);
			Assert.Equal(0.85f, cameraBlur.maxBlurAmount);
		}

		static SpriteText NewText(Transform aParent, string aName)
		{
			GameObject go = new GameObject(aName);
			go.transform.parent = aParent;
			return go.AddComponent<SpriteText>();
		}

		static string Points(long aPoints)
		{
			return aPoints.ToString("N0", Language.GetCultureForCurrentLanguage());
		}

		static void RunFrames(PointsRoller aRoller, int aFrames)
		{
			for (int i = 0; i < aFrames; i++)
			{
				PlayerLoop.Frame();
				aRoller.UpdatePoints();
			}
		}

	}
}
