using UnityEngine;

namespace RRPlugin
{
	// The daily reward's record, kept in the preferences: the day a reward was last given and the days in a row so far.
	public class RRDailyReward : MonoBehaviour
	{
		private const string KEY_LAST_REWARD_DAY = "RRDailyReward_LastDay";
		private const string KEY_DAYS_IN_ROW = "RRDailyReward_DaysInRow";

		// Starts the record over: no reward given yet.
		public void Reset()
		{
			PlayerPrefs.SetInt(KEY_LAST_REWARD_DAY, -1);
			PlayerPrefs.SetInt(KEY_DAYS_IN_ROW, 0);
		}
	}
}
