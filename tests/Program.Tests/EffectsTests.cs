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

		[Fact]
		public void BankedComboCountsUpToTheScoreWhileALowerScoreShowsAtOnce()
		{
			GameObject hud = new GameObject("HUD");
			Transform top = new GameObject("TOP").transform;
			top.parent = hud.transform;
			Transform score = new GameObject("SCORE").transform;
			score.parent = top;
			SpriteText scoreText = NewText(score, "SCORE_TEXT");
			SpriteText comboText = NewText(score, "COMBO_TEXT");
			PointsRoller roller = hud.AddComponent<PointsRoller>();
			roller.Initialize(hud.transform);
			roller.SetCurrentCombo(0, 0);

			// A trick in progress shows its points beside the score
			roller.SetCurrentCombo(1500, 0);
			Assert.Equal(Points(0), scoreText.Text);
			Assert.Equal("+" + Points(1500), comboText.Text);

			// Landed: the combo goes into the score, which counts up to it over a second
			roller.Roll();
			Assert.Equal("", comboText.Text);
			RunFrames(roller, 30);
			Assert.NotEqual(Points(0), scoreText.Text);
			Assert.NotEqual(Points(1500), scoreText.Text);
			RunFrames(roller, 31);
			Assert.Equal(Points(1500), scoreText.Text);

			// Updates of the same score during the next trick don't hold the count back
			roller.SetCurrentCombo(100, 1500);
			roller.Roll();
			for (int i = 0; i < 61; i++)
			{
				roller.SetCurrentCombo(0, 1600);
				RunFrames(roller, 1);
			}
			Assert.Equal(Points(1600), scoreText.Text);

			roller.SetCurrentCombo(0, 900);
			Assert.Equal(Points(900), scoreText.Text);

			roller.ClearScore();
			Assert.Equal(Points(0), scoreText.Text);
			Assert.Equal("", comboText.Text);
		}

		[Fact]
		public void FeetStayWhereTheyWereDressedUntilTheIKLetsGoOverItsTime()
		{
			GameObject pawn = new GameObject("PAWN");
			pawn.transform.position = new Vector3(10f, 0f, 0f);
			Transform[] bones = new Transform[4];
			for (int i = 0; i < bones.Length; i++)
			{
				bones[i] = new GameObject("BONE" + i).transform;
				bones[i].parent = pawn.transform;
				bones[i].localPosition = new Vector3(i * 0.2f, 0.1f, 0f);
			}
			SnowboardFeetIK feetIK = pawn.AddComponent<SnowboardFeetIK>();
			feetIK.Initialize(bones[0], bones[1], bones[2], bones[3]);
			Vector3 dressed = bones[0].position;
			Vector3 tucked = dressed + Vector3.up;

			// On the ground the foot is held on the board whatever the animation does
			bones[0].position = tucked;
			PlayerLoop.Frame();
			Assert.True(Vector3.Distance(dressed, bones[0].position) < 0.001f);

			// In the air the IK lets go over 0.2 s
			feetIK.TransitionToIKWeight(0f, 0.2f);
			PlayerLoop.Wait(0.25f);
			bones[0].position = tucked;
			PlayerLoop.Frame();
			Assert.Equal(tucked, bones[0].position);

			// Landing brings the foot back gradually
			feetIK.TransitionToIKWeight(1f, 0.2f);
			PlayerLoop.Frame();
			Assert.InRange(bones[0].position.y, dressed.y + 0.01f, tucked.y - 0.01f);
			PlayerLoop.Wait(0.25f);
			Assert.True(Vector3.Distance(dressed, bones[0].position) < 0.001f);
		}
	}
}
