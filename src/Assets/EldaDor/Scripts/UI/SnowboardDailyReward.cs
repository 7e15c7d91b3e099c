using System;
using System.Collections.Generic;
using RRPlugin;
using UnityEngine;

namespace EldaDor.UI
{
	// The once-a-day reward: the first session result of a day gives the EXP of DailyRewardsPoints for the days in a row
	// the reward has been taken (the last entry from then on); the main menu announces it once that day.
	// Kept in the preferences under the keys RRDailyReward.Reset starts over.
	public static class SnowboardDailyReward
	{
		private const string KEY_LAST_REWARD_DAY = "RRDailyReward_LastDay";
		private const string KEY_DAYS_IN_ROW = "RRDailyReward_DaysInRow";
		private const string KEY_LAST_POPUP_DAY = "SnowboardDailyReward_LastPopupDay";

		// Shows the popup announcing today's reward, the first time today; onDone is called on callBackMono when it closes.
		public static bool TryShowDailyRewardPopup(MonoBehaviour callBackMono, string onDone)
		{
			int today = Today();
			long reward = PendingReward(today);
			if (reward <= 0 || PlayerPrefs.GetInt(KEY_LAST_POPUP_DAY, -1) == today)
			{
				return false;
			}

			PlayerPrefs.SetInt(KEY_LAST_POPUP_DAY, today);
			PlayerPrefs.Save();
			PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("daily_reward_popup_text"), Language.Get("text_reward"), callBackMono, onDone, reward);
			return true;
		}

		// Takes today's reward if it is still due: records it, shows the popup (onDone is called on callBackMono when it
		// closes) and returns the EXP, which the caller adds to the profile. 0 when there is nothing due (no popup).
		public static long TryConsumeReward(MonoBehaviour callBackMono, string onDone)
		{
			int today = Today();
			long reward = PendingReward(today);
			if (reward <= 0)
			{
				return 0;
			}

			int daysInRow = DaysInRow(today);
			PlayerPrefs.SetInt(KEY_DAYS_IN_ROW, daysInRow);
			PlayerPrefs.SetInt(KEY_LAST_REWARD_DAY, today);
			PlayerPrefs.Save();

			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("DaysInRow", daysInRow.ToString());
			RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.DailyReward.ToString(), data);
			SnowboardAnalyticsHelper.LogResourceEvent(reward, SnowboardAnalyticsHelper.eResourceEventItemType.Reward, "DailyReward");

			PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), reward.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("text_reward"), callBackMono, onDone);
			return reward;
		}

		// The EXP due today, 0 when today's reward was taken or no reward is defined.
		private static long PendingReward(int today)
		{
			if (PlayerPrefs.GetInt(KEY_LAST_REWARD_DAY, -1) >= today)
			{
				return 0;
			}

			int[] points = SnowboardGameDatabase.Instance.ScoringDefinition.DailyRewardsPoints;
			if (points == null || points.Length == 0)
			{
				return 0;
			}
			return points[Mathf.Min(DaysInRow(today), points.Length) - 1];
		}

		// The days in a row counting today: one more than before when the last reward was taken yesterday, else 1.
		private static int DaysInRow(int today)
		{
			if (PlayerPrefs.GetInt(KEY_LAST_REWARD_DAY, -1) == today - 1)
			{
				return PlayerPrefs.GetInt(KEY_DAYS_IN_ROW, 0) + 1;
			}
			return 1;
		}

		private static int Today()
		{
			return (int)(DateTime.Now.Date - new DateTime(2000, 1, 1)).TotalDays;
		}
	}
}
