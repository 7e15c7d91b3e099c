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

		[Fact]
		public void TypedNamesAreCleanedThenCheckedAsTheNamePromptExpects()
		{
			Assert.Equal("ANNA LEE", Utils.ValidateName("  anna \t lee ").ToUpper());
			Assert.True(Utils.IsValidPlayerName("ANNA LEE"));
			Assert.True(Utils.IsValidPlayerName(string.Empty));
			Assert.False(Utils.IsValidPlayerName("A#B"));
			Assert.False(Utils.IsValidPlayerName(new string('W', EldaDor.SnowboardConst.MAX_PLAYER_NAME_LENGTH + 1)));
			Assert.True(Utils.IsValidPlayerName("JOUEUR"));
			Assert.False(Utils.ContainsOnlyASCIICharacter("NOM D'AMÏ"));
		}

		[Fact]
		public void ScoreHashIsTheMd5HexDigest()
		{
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Encription.Md5Sum("abc"));
			Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Encription.Md5Sum(string.Empty));
		}

		[Fact]
		public void InstallIdIsKeptAcrossARestart()
		{
			string uuid = GameUtil.GetUUID();
			PlayerPrefs.Reload();
			Assert.Equal(uuid, GameUtil.GetUUID());
			Assert.True(GameUtil.IsValidEmail("rider@example.com"));
			Assert.False(GameUtil.IsValidEmail("rider@example"));
		}

		[Fact]
		public void SecuredAmountStartsAtZeroAndKeepsWhatIsSet()
		{
			SecuredInt amount = default(SecuredInt);
			Assert.Equal(0, amount.Data);
			amount.Data = 1500;
			Assert.Equal(1500, amount.Data);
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
		public void QuickButtonSetupWiresAHiddenNestedButtonToItsMethod()
		{
			GameObject root = new GameObject("PREFAB");
			GameObject panel = new GameObject("PANEL");
			panel.transform.parent = root.transform;
			GameObject buttonGO = new GameObject("BTN_CONTINUE");
			buttonGO.transform.parent = panel.transform;
			buttonGO.AddComponent<UIButton>();
			panel.SetActive(false);
			Target target = root.AddComponent<Target>();

			UIButton button = Utils.QuickButtonSetup(root, "BTN_CONTINUE", target, "OnContinue", new Vector3(2.5f, 2f, 1f));
			Assert.Same(buttonGO, Utils.FindChildByName(root, "BTN_CONTINUE"));
			Assert.Null(Utils.FindChildByName(root, "BTN_CONTINUE", false));
			Assert.Null(Utils.QuickButtonSetup(root, "BTN_MISSING", target, "OnContinue"));

			panel.SetActive(true);
			Assert.True(button.Tap());
			Assert.Equal(1, target.Taps);
			Assert.Equal(new Vector3(2.5f, 2f, 1f), button.touchScaleFactor);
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
