using System;
using System.IO;
using System.Reflection;
using EldaDor;
using EldaDor.UI;
using Host;
using PlatformServices;
using TelneFen;
using TelneFen.Support;
using UnityEngine;
using Xunit;

using static Program.Tests.FreshGame;

namespace Program.Tests
{
	// Track selection, the shop and the upgrade screen, reached as the player reaches them.
	public class ShopAndTracksTests : IDisposable
	{
		readonly TextWriter m_console = Console.Out;
		readonly StringWriter m_log = new StringWriter();

		public ShopAndTracksTests()
		{
			FreshGame.Start("shoptracks");
			Screen.SetResolution(1280, 720, true);
			GameNetworkService.Player = "Rider";
			SnowboardConst.NEXT_LEVEL = SnowboardConst.MAIN_MENU;
			Console.SetOut(m_log);
			Scenes.Register();
		}

		public void Dispose()
		{
			Console.SetOut(m_console);
			GameNetworkService.Player = null;
			StoreService.ListForTests("full_game", null);
			SnowboardConst.NEXT_LEVEL = SnowboardConst.MAIN_MENU;
		}

		static string PopupText(string popup)
		{
			return Text(popup + "/TITLE_TEXT") + "|" + Text(popup + "/BODY_TEXT").Trim();
		}

		// Boots to the main menu, closes the daily reward and opens a screen as the game opens it.
		static void BootTo(string scene)
		{
			PlayerLoop.LoadScene(Scenes.First);
			Assert.True(RunUntil(() => Application.loadedLevelName == SnowboardConst.MAIN_MENU));
			Host.Program.Run("frames 90");
			Host.Program.Run("tap POPUP_LARGE/BTN_CLOSE");
			if (scene != SnowboardConst.MAIN_MENU)
				LoadScene(scene);
		}

		static void LoadScene(string scene)
		{
			Host.Program.Run("scene " + scene);
			Assert.True(RunUntil(() => Application.loadedLevelName == scene));
			Host.Program.Run("frames 60");
		}

		// The freestyle track selection, as the character room hands over to it after the main menu's FREESTYLE.
		static void OpenFreestyleTracks()
		{
			BootTo(SnowboardConst.MAIN_MENU);
			Tap("BUTTONS/FREESTYLE");
			WaitFor(SnowboardConst.CHARA_MOD);
			LoadScene(SnowboardConst.LEVEL_SELECTION);
		}

		const string Track = "TRACK_SELECTION_1280(Clone)/TRACK_INFO/UI_COMPO/";

		[Fact]
		public void TrackSelectionBrowsesTheModesTracksAndOffersTheTutorialOnTheFirstVisitOnly()
		{
			OpenFreestyleTracks();
			Assert.Equal("popup_tutorial_title|popup_tutorial_start_text", PopupText("POPUP_LARGE"));
			Tap("BUTTONS/BTN_NO");
			Assert.Contains("TrackSelectionGoToTutorial=No", m_log.ToString());

			Assert.Equal("track_select_fs_rockies_1_title", Text(Track + "TITLE_TEXT"));
			Assert.True(Shown("TRACK_INFO/LOCATIONS/DB_LEVEL_FS_ROCKIES_1"));
			Assert.True(Shown("BUTTONS/BTN_CONTINUE"));
			Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_RIGHT_ARROW");
			Assert.Equal("track_select_fs_rockies_2_title", Text(Track + "TITLE_TEXT"));
			Assert.True(Shown(Track + "LOCKED/BTN_UNLOCK"));
			Assert.True(Shown("BUTTONS/BTN_PURCHASE"));
			Assert.False(Shown("BUTTONS/BTN_CONTINUE"));
			// Two freestyle tracks: the next one wraps round to the first; the locked one is not kept as current.
			Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_RIGHT_ARROW");
			Assert.Equal("track_select_fs_rockies_1_title", Text(Track + "TITLE_TEXT"));
			Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_LEFT_ARROW");
			Assert.Equal("track_select_fs_rockies_2_title", Text(Track + "TITLE_TEXT"));

			LoadScene(SnowboardConst.LEVEL_SELECTION);
			Assert.False(PopUpController.GetInstance().IsPopupActive());
		}

		// Sets the price of the second freestyle track (the database's own is the session's).
		static void SetPrice(int price)
		{
			SnowboardLevelDefinition level = SnowboardGameDatabase.Instance.GetLevelDefinition("DB_LEVEL_FS_ROCKIES_2");
			typeof(SnowboardLevelDefinition).GetField("price", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(level, price);
		}

		[Fact]
		public void ALockedTrackIsBoughtWithExpWhenTheProfileHasEnoughElseTheShopIsOffered()
		{
			OpenFreestyleTracks();
			Tap("BUTTONS/BTN_NO");
			int price = 0;
			try
			{
				price = (int)(Profile.profileEXP + 1);
				SetPrice(price);
				Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_RIGHT_ARROW");
				Assert.Equal("char_selection_cost_text " + price.ToString("N0") + " EXP", Text(Track + "LOCKED/COST_TEXT"));
				Tap(Track + "LOCKED/BTN_UNLOCK");
				Assert.True(PopUpController.GetInstance().IsPopupActive());
				Tap("BUTTONS/BTN_YES");
				Assert.Contains("TrackSelectionGoToShopWhenOutOfMoney=Yes", m_log.ToString());
				WaitFor(SnowboardConst.SKATE_SHOP);
				Assert.Equal("DB_LEVEL_FS_ROCKIES_2", SnowboardMenuHelper.Instance.TrackSelectionHandlerHelper.lastTrackID);

				Tap("SKATE_SHOP_1280(Clone)/BUTTONS/BTN_BACK");
				WaitFor(SnowboardConst.LEVEL_SELECTION);
				Profile.AddEXP(1);
				long exp = Profile.profileEXP;
				// Back from the shop on the locked track it was opened from.
				Assert.Equal("track_select_fs_rockies_2_title", Text(Track + "TITLE_TEXT"));
				Tap(Track + "LOCKED/BTN_UNLOCK");
				Assert.Equal("text_speed_pass|text_speed_pass_body", PopupText("POPUP_LARGE"));
				Tap("BUTTONS/BTN_YES");
				Assert.Equal(exp - price, Profile.profileEXP);
				Assert.True(Profile.GetCurrentLevelDefinition().IsUnlocked(Profile));
				Assert.Equal("DB_LEVEL_FS_ROCKIES_2", Profile.GetCurrentTrack());
				Assert.True(Shown("BUTTONS/BTN_CONTINUE"));
				Assert.True(Shown(Track + "UNLOCKED/ACHIEVEMENTS_COUNT"));
			}
			finally
			{
				SetPrice(0);
			}
		}

		[Fact]
		public void ContinueSetsThePendingGameAndLoadsTheTrack()
		{
			OpenFreestyleTracks();
			Tap("BUTTONS/BTN_NO");
			Tap("TRACK_SELECTION_1280(Clone)/BUTTONS/BTN_CONTINUE");
			SoltaTroStartInfo pending = RRWorldInfo.Instance.GetPendingGame();
			Assert.NotNull(pending);
			Assert.Equal(Profile.GetCurrentLevelDefinition().GameModePrefab, pending.GameModePrefab);
			// The lite product ends the session on the upgrade screen.
			Assert.Equal(SnowboardConst.UPGRADE_LITE, pending.GameOverScene);
			Assert.Equal(SnowboardConst.UPGRADE_LITE, pending.GameQuitScene);
			Assert.Equal("Level1", LoadingScreenHandler.LevelToLoad);
			WaitFor("Level1");
		}

		[Fact]
		public void EachShopBundleAndItemGoesToTheStoreAndComesBackUnpaid()
		{
			BootTo(SnowboardConst.SKATE_SHOP);
			Assert.Equal("popup_tips_title|popup_shop_doubleexp_tip", PopupText("POPUP_SMALL"));
			Tap("POPUP_SMALL/BTN_CLOSE");
			long exp = Profile.profileEXP;
			string[][] products =
			{
				new[] { "BTN_AMATEUR", "exp_1000" }, new[] { "BTN_SEMI_PRO", null }, new[] { "BTN_PRO", null },
				new[] { "BTN_LEGEND", null }, new[] { "BTN_HALL_OF_FAME", null }, new[] { "BTN_QUAD_BOOST", null }
			};
			foreach (string[] product in products)
			{
				int before = Count(m_log.ToString(), "failed, not paid");
				Tap("SKATE_SHOP_1280(Clone)/PAGE_EXP/" + product[0]);
				Host.Program.Run("frames 30");
				Assert.Equal(before + 1, Count(m_log.ToString(), "failed, not paid"));
				Assert.Equal("popup_failed_title|popup_inapp_error_text", PopupText("POPUP_SMALL"));
				Tap("POPUP_SMALL/BTN_CLOSE");
			}
			Assert.Contains("Store: purchase exp_1000 x1 failed, not paid", m_log.ToString());
			// The single rider and board are already unlocked: those items are greyed and go nowhere.
			int stores = Count(m_log.ToString(), "Store: purchase");
			Tap("SKATE_SHOP_1280(Clone)/PAGE_EXP/BTN_ALL_RIDERS");
			Tap("SKATE_SHOP_1280(Clone)/PAGE_EXP/BTN_ALL_BOARDS");
			Assert.Equal(stores, Count(m_log.ToString(), "Store: purchase"));
			Assert.Equal(exp, Profile.profileEXP);
			Assert.False(Profile.HasPurchasedFirstBundle);
		}

		static int Count(string text, string part)
		{
			int count = 0;
			for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
				count++;
			return count;
		}

		[Fact]
		public void MoreExpByVideoOrOfferWallFindsNoAd()
		{
			BootTo(SnowboardConst.SKATE_SHOP);
			Tap("POPUP_SMALL/BTN_CLOSE");
			Tap("SKATE_SHOP_1280(Clone)/BUTTONS/BTN_OFFER");
			Tap("POPUP_REWARD/BTN_GET_EXP");
			Host.Program.Run("frames 400");
			Assert.Equal("reward_popup_sessionresults_title|reward_video_player_novideo", PopupText("POPUP_SMALL"));
			Tap("POPUP_SMALL/BTN_CLOSE");

			Tap("SKATE_SHOP_1280(Clone)/BUTTONS/BTN_OFFER");
			Tap("POPUP_REWARD/BTN_GET_OFFER");
			Host.Program.Run("frames 60");
			Assert.Equal("popup_failed_title|popup_inapp_error_text", PopupText("POPUP_SMALL"));
		}

		[Fact]
		public void UpgradePurchaseAsksForConfirmationAndComesBackUnpaid()
		{
			StoreService.ListForTests("full_game", "$4.99");
			BootTo(SnowboardConst.UPGRADE_LITE);
			Tap("UPGRADE_1280(Clone)/BUTTONS/BTN_PURCHASE");
			Assert.DoesNotContain("Store: purchase", m_log.ToString());
			Assert.Equal("track_select_btn_purchase|Buy in_app_popop_upgrade_item_7 for $4.99?", PopupText("POPUP_SMALL"));
			Tap("BUTTONS/BTN_SMALL_CONFIRM");
			Host.Program.Run("frames 30");
			Assert.Contains("Store: purchase full_game x1 failed, not paid", m_log.ToString());
			Assert.Equal("popup_failed_title|popup_inapp_error_text", PopupText("POPUP_SMALL"));
			Assert.Equal(AppType.lite, SnowboardConst.APP_TYPE);
		}

		[Fact]
		public void UpgradeBackAndContinueGoWhereTheScreenWasOpenedFrom()
		{
			BootTo(SnowboardConst.UPGRADE_LITE);
			Assert.False(Shown("UPGRADE_1280(Clone)/BUTTONS/BTN_CONTINUE"));
			Tap("UPGRADE_1280(Clone)/BUTTONS/BTN_BACK");
			WaitFor(SnowboardConst.MAIN_MENU);

			// After a session quit to track selection, the screen continues there and has no back.
			SnowboardConst.NEXT_LEVEL = SnowboardConst.LEVEL_SELECTION;
			LoadScene(SnowboardConst.UPGRADE_LITE);
			Assert.False(Shown("UPGRADE_1280(Clone)/BUTTONS/BTN_BACK"));
			Tap("UPGRADE_1280(Clone)/BUTTONS/BTN_CONTINUE");
			WaitFor(SnowboardConst.LEVEL_SELECTION);
		}

		[Fact]
		public void ShopBackReturnsToTheSceneBefore()
		{
			BootTo(SnowboardConst.UPGRADE_LITE);
			Tap("UPGRADE_1280(Clone)/BUTTONS/BTN_BUY_PTS");
			WaitFor(SnowboardConst.SKATE_SHOP);
			Tap("POPUP_SMALL/BTN_CLOSE");
			Tap("SKATE_SHOP_1280(Clone)/BUTTONS/BTN_BACK");
			WaitFor(SnowboardConst.UPGRADE_LITE);
		}
	}
}
