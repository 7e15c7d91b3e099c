using EldaDor.UI;
using TelneFen;
using UnityEngine;

namespace EldaDor
{
	// The part of SnowboardConst that reads the player's profile and the game database.
	public static partial class SnowboardConst
	{
		// Makes the main local player once a run: his profile is read back from the key the encrypt key names (the key
		// the screens save it under), or is a new one when none was saved yet.
		static void LoadMainPlayer()
		{
			if (DraroVia.Instance == null || DraroVia.Instance.GetMainPlayer() != null)
			{
				return;
			}
			string key = PlayerPrefs.GetString(encryptKey);
			if (key == string.Empty)
			{
				key = "PROFILE_" + System.Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(encryptKey, key);
			}
			string xml = PlayerPrefs.GetString(key);
			SnowboardPlayerProfile profile = xml != string.Empty ? TelneFen.Support.RRXMLSerialization.FromXML<SnowboardPlayerProfile>(xml) : new SnowboardPlayerProfile(key);
			new SnowboardPlayerInfo(profile.GetPlayerName(), false, false, false, profile);
		}

		// The main player's sensitivity, steering and sound settings into the globals the controls and sounds read.
		static partial void ApplyProfileSettings()
		{
			RRPlayerInfo player = DraroVia.Instance != null ? DraroVia.Instance.GetMainPlayer() : null;
			SnowboardPlayerProfile profile = player != null ? player.SavedProfile as SnowboardPlayerProfile : null;
			if (profile == null)
			{
				return;
			}
			int sensitivity = (int)profile.GetSensitivityLevel();
			STEERING_VALUE = TIGHTNESS_FACTOR[sensitivity];
			INTERP_VALUE = INTERP_FACTOR[sensitivity];
			ACCEL_VALUE = ACCELE_SENSITIVITY_FACTOR[sensitivity];
			STERRING_TYPE = profile.GetSteeringSystem();
			GLOBAL_SFX_VOLUME = SOUNDFX_FACTOR[(int)profile.GetSfxLevel()];
		}

		// A metric amount (m, km, km/h, cm or kg) in the profile's units, formatted for the current language, with the unit
		// symbol if asked, rounded to a multiple of 5 if asked (as the objectives' round figures are).
		public static string GetMeasurementValue(float aMetricValue, eMeasurementType aType, SnowboardPlayerProfile aProfile, string aFormat, bool aShowUnit = false, bool aRoundToFive = false)
		{
			bool imperial = aProfile != null && aProfile.GetUnitType() == eUnitType.IMPERIAL;
			float value = aMetricValue;
			string unit;
			switch (aType)
			{
				case eMeasurementType.MetersOrFeet:
					value = imperial ? aMetricValue * 3.28084f : aMetricValue;
					unit = imperial ? "ft" : "m";
					break;
				case eMeasurementType.KilometersOrMiles:
					value = imperial ? aMetricValue * 0.621371f : aMetricValue;
					unit = imperial ? "mi" : "km";
					break;
				case eMeasurementType.KilometersOrMilesPerHour:
					value = imperial ? aMetricValue * 0.621371f : aMetricValue;
					unit = imperial ? "mph" : "km/h";
					break;
				case eMeasurementType.CentimetersOrInches:
					value = imperial ? aMetricValue * 0.393701f : aMetricValue;
					unit = imperial ? "in" : "cm";
					break;
				default:
					value = imperial ? aMetricValue * 2.20462f : aMetricValue;
					unit = imperial ? "lbs" : "kg";
					break;
			}
			if (aRoundToFive)
			{
				value = Mathf.Round(value / 5f) * 5f;
			}
			string text = value.ToString(aFormat, Language.GetCultureForCurrentLanguage());
			return aShowUnit ? text + " " + unit : text;
		}

		// The analytics name of the level played in this scene (the scene name if the database has no such level).
		public static string GetLocalyticNameForScene(string aSceneName)
		{
			SnowboardLevelDefinition level = SnowboardGameDatabase.Instance.GetLevelDefinationBySceneName(aSceneName);
			if (level == null || string.IsNullOrEmpty(level.LocalyticName))
			{
				return aSceneName;
			}
			return level.LocalyticName;
		}

		// Unlocks, in the profile, each level of the mode whose previous level now has enough objectives done (as the
		// database says), once per level; a level so unlocked becomes the track selection's new track for this session.
		public static void NextLevelUnlock(SnowboardPlayerProfile aProfile, eSnowboardGameMode aMode)
		{
			if (aProfile == null)
			{
				return;
			}
			SnowboardGameDatabase database = SnowboardGameDatabase.Instance;
			int levelCount = database.GetModeLevelCount(aMode);
			for (int i = 1; i < levelCount; i++)
			{
				SnowboardLevelDefinition level = database.GetOrderedLevelDefinition(i, aMode);
				SnowboardLevelDefinition previous = database.GetOrderedLevelDefinition(i - 1, aMode);
				if (level == null || previous == null || level.UnlockType != SnowboardLevelDefinition.eUnlockType.progress_or_purchased)
				{
					continue;
				}
				if (aProfile.GetLevelProgress(level.ID).hasCheckedNextLevelConditions
					|| previous.GetAchievementUnlockedCount(aProfile) < level.PreviousLevelAchievementCountToUnlock)
				{
					continue;
				}
				aProfile.SetLevelProgressConditionsMet(level.ID, true);
				if (aProfile.LevelIsPurchased(level.ID))
				{
					continue;
				}
				TrackSelectionHandlerHelper helper = SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper;
				eSnowboardGameMode currentMode = GAME_MODE;
				GAME_MODE = aMode;
				helper.NEW_UNLOCKED_TRACK = level.ID;
				GAME_MODE = currentMode;
				helper.SESSION_HAS_NEW_TRACK = true;
			}
		}
	}
}
