using System;
using System.IO;
using System.Linq;
using EldaDor.UI;
using EldaDor.UI.Localization;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// Shared foundations: localization, device profiling, name checks, digests and the UI look-ups.
	public class FoundationsTests
	{
		public FoundationsTests()
		{
			PlayerLoop.Reset();
			string data = Path.Combine(Path.GetTempPath(), "foundations-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PROGRAM_DATA", data);
			PlayerPrefs.Reload();
			Screen.SetResolution(1280, 720, true);
		}

		static SpriteText NewLocalizedLabel(string key)
		{
			GameObject go = new GameObject("LABEL");
			SpriteText text = go.AddComponent<SpriteText>();
			EZGUILocalizeText localize = go.AddComponent<EZGUILocalizeText>();
			localize.key = key;
			localize.Refresh();
			return text;
		}

		[Fact]
		public void LocalizedTextFollowsTheChosenLanguageAcrossARestart()
		{
			Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
			Assert.Equal("PLAYER", NewLocalizedLabel("default_player_name").Text);

			Language.SwitchLanguage(LanguageCode.FR);
			PlayerPrefs.Reload();

			Assert.Equal(LanguageCode.FR, Language.CurrentLanguage());
			Assert.Equal("JOUEUR", NewLocalizedLabel("default_player_name").Text);
			Assert.Equal("popup_warning_title", NewLocalizedLabel("popup_warning_title").Text);
			Assert.Equal("1 234,5", 1234.5.ToString("N1", Language.GetCultureForCurrentLanguage()).Replace('\u202F', ' ').Replace('\u00A0', ' '));

			GameObject go = new GameObject("TITLE");
			TextMesh mesh = go.AddComponent<TextMesh>();
			go.SetActive(false);
			LanguageFontHandler font = go.AddComponent<LanguageFontHandler>();
			font.m_language = LanguageCode.FR;
			font.m_size = 30;
			go.SetActive(true);
			Assert.Equal(30, mesh.fontSize);
		}

		[Fact]
		public void DefaultDeviceIsAMidPhoneWithoutTVFeatures()
		{
			TelneFen.RRQualitySettings.LoadQualitySettings(true);
			Assert.Equal(eDeviceClass.ANDROID_MED, DEVICE.DEVICE_CLASS);
			Assert.Equal(TelneFen.eQualityLevel.Min, TelneFen.RRQualitySettings.ParticleQuality);
			Assert.False(DEVICE.IsTablet());
			Assert.False(RREtcetera.IsGoogleTV() || RREtcetera.IsAmazonTV() || RREtcetera.IsAmazonFireTV() || RREtcetera.IsAmazonFireTVLite() || RREtcetera.IsAmazonCrapyOS());
			Assert.False(RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan());
			Assert.False(EldaDor.SnowboardDeviceQuality.HasHUDBonusSlidingEffect());

			Screen.SetResolution(2048, 1536, true);
			TelneFen.RRQualitySettings.LoadQualitySettings(true);
			Assert.Equal(eDeviceClass.ANDROID_HIGH_PLUS, DEVICE.DEVICE_CLASS);
			Assert.Equal(TelneFen.eQualityLevel.Med, TelneFen.RRQualitySettings.ParticleQuality);
			Assert.True(DEVICE.IsTablet());
			Assert.True(EldaDor.SnowboardDeviceQuality.SupportsSnowTriplanarSparkle());
		}

		public class Target : MonoBehaviour
		{
			public int Taps;

			void OnContinue()
			{
				Taps++;
			}
		}

			[Fact]
		public void LocalScoresComeBackBestFirstPerTableAfterARestart()
		{
			EldaDor.SnowboardLocalLeaderboard.SaveLocalScore("ANNA", "FS_ALPS_1", 1200, "Maverick");
			EldaDor.SnowboardLocalLeaderboard.SaveLocalScore("BEN", "FS_ALPS_1", 5400, "Jim");
			EldaDor.SnowboardLocalLeaderboard.SaveLocalScore("CARL", "BA_JAPAN_1", 9999, "Jim");
			EldaDor.SnowboardLocalLeaderboard.SaveLocalScore("DORA", "FS_ALPS_1", 3100, "Kay");
			EldaDor.SnowboardLocalLeaderboard.SaveLocalCombo("ANNA", 800, "Maverick");
			EldaDor.SnowboardLocalLeaderboard.SaveLocalCombo("BEN", 2500, "Jim");
			EldaDor.SnowboardLocalLeaderboard.SaveLocalCareerScore("ANNA", 70000);
			PlayerPrefs.Reload();

			System.Collections.ArrayList level = EldaDor.SnowboardLocalLeaderboard.GetLocalScore("FS_ALPS_1");
			Assert.Equal(new[] { "BEN", "DORA", "ANNA" }, level.Cast<RecordTemplate>().Select(r => r.name));
			Assert.Equal(new long[] { 5400, 3100, 1200 }, level.Cast<RecordTemplate>().Select(r => r.score));
			Assert.Equal("Kay", ((RecordTemplate)level[1]).char_name);
			Assert.Equal(DateTime.Now.ToShortDateString(), ((RecordTemplate)level[1]).date);
			Assert.Single(EldaDor.SnowboardLocalLeaderboard.GetLocalScore("BA_JAPAN_1"));

			System.Collections.ArrayList combo = EldaDor.SnowboardLocalLeaderboard.GetLocalCombo();
			Assert.Equal(new[] { "BEN", "ANNA" }, combo.Cast<RecordTemplate>().Select(r => r.name));
			RecordTemplate career = (RecordTemplate)Assert.Single(EldaDor.SnowboardLocalLeaderboard.GetLocalCareer());
			Assert.Equal(70000, career.score);
			Assert.Equal(string.Format("{0}/{1}/{2}", DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Year), career.date);
		}
	}
}
