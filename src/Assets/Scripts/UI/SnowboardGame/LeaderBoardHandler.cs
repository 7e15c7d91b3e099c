/*
 * Runs a leaderboard screen that steps through an ordered list of boards and shows up to 15 score
 * rows, read either from locally stored scores or from a score server. The boards are career
 * total, every level of four game modes, then best combo. Start builds the board list and picks
 * the starting board from the scene the player came from. It then wires up the profile panel,
 * buttons, info panel and row list, and calls SyncLB with the mode saved in the profile. Arrow
 * buttons, horizontal swipes and controller navigation move currentIndex with wraparound and
 * redraw through ShowOnlineLB or ShowLocalLB. Both of these reset headers in SyncWithIndex before
 * PopulateLB fills rows. An online reply is drawn only when its job id matches the latest request
 * and the screen is still in online mode.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

using EldaDor.LegacyInput;

namespace EldaDor.UI
{
	/// <summary>
	/// Works from the prefab instance held in prefabGO and the navigation list filled by
	/// AddNavButton, both used here without being declared in this class.
	/// </summary>
	public class LeaderBoardHandler : UIController
	{		
		/// <summary>
		/// Leaderboard name constants, currently the ones from the server.
		/// </summary>
		
		private const string LEADERBOARD_NAME_BEST_COMBO	= "BESTCOMBO";
		/// <summary>
		/// Career and best combo put the same string in both parallel lists, so the same value
		/// serves as board id and as board key.
		/// </summary>
		private const string LEADERBOARD_NAME_CAREER 		= "CAREER";
		
		/// <summary>
		/// NotDefine stands for no chosen mode; OnBack sets it, and IsCurrentLeaderboardStateTab
		/// treats it as neither tab being current.
		/// </summary>
		private enum LBState { Online, Local, NotDefine}
		
		/// <summary>
		/// Given in reference-resolution pixels and scaled once in Start by the screen ratios,
		/// because Update tests raw touch positions against it.
		/// </summary>
		Rect swipeArea = new Rect(32, 44, 413, 233);
		
		/// <summary>
		/// Parallel lists: entry i of both describes the same board, with career at index 0 and
		/// best combo last. The id list drives level lookups and local scores, and the key list
		/// supplies the track key sent to the server.
		/// </summary>
		private List<string> m_arLeaderboardIdList = new List<string>();
		private List<string> m_arLeaderboardKeyList = new List<string>();

		/// <summary>
		/// Set when a touch begins and cleared when it ends; swipe detection in Update uses each
		/// frame's movement delta instead.
		/// </summary>
		bool startedTouch;
		Vector2 touchStartPoint;
		Vector2 touchEndPoint;
		GameObject profileGO;
		
		GameObject buttonsGO;
		
		GameObject lbinfoGO;
		Vector3 lbinfoGOdefaultPos;
		
		GameObject scoresGO;
		GameObject riderTitleGO;
		GameObject highScoreTitleGO;
		GameObject highScoreShiftTitleGO;
		Vector3 scoresGOdefaultPos;
		
		UIStateToggleBtn localBTN;
		UIStateToggleBtn onlineBTN;
		
		SpriteText expText;
		
		int currentIndex;
		
		SnowboardPlayerProfile currentProfile;

		UIButton buyPtsBTN;
		
		/// <summary>
		/// World position of the level title, captured in ConfigLBInfo; online mode puts the title
		/// back here and local mode shifts it left.
		/// </summary>
		Vector3 titlePos = Vector3.zero;
		
		SpriteText lbTypeText;
		SpriteText worldRankText;
		SpriteText lbTitleText;
		SpriteText rankText;
		
		/// <summary>
		/// Rank string taken from the server reply and written into rankText at the end of
		/// PopulateLB.
		/// </summary>
		string userRank = "0";
		
		GameObject listGO;
		
		/// <summary>
		/// Duration in seconds of both slide-in tweens.
		/// </summary>
		float simulationTime = 0.35f;

		/// <summary>
		/// Id of the newest request; Callback compares it with each reply's job id to drop older
		/// replies.
		/// </summary>
		int m_lastJobId;
		/// <summary>
		/// Kept so the previous request's callback can be removed before a new request or when
		/// leaving the screen.
		/// </summary>
		ServerJob m_lastJob;
		
		static bool hadError;
		
		/// <summary>
		/// Static, so the mode is shared by every instance of this screen; Start always overwrites
		/// it through SyncLB.
		/// </summary>
		static LBState currentState = LBState.NotDefine;


#region LEADERBOARD_INDEX

		private int CareerIndex
		{
			get
			{
				// Is 0 once RefreshLeaderboardList has run, since career is added first, and -1
				// while the list is empty.
				return m_arLeaderboardIdList.IndexOf(LEADERBOARD_NAME_CAREER);
			}
		}

		private int BestComboIndex
		{
			get
			{
				// Always the last slot after a refresh. With 3 Freestyle, 2 BigAir, 2 Halfpipe and
				// 1 Boardercross level, levels sit at 1..8 and best combo at 9.
				return m_arLeaderboardIdList.IndexOf(LEADERBOARD_NAME_BEST_COMBO);
			}
		}
#endregion

		private LeaderBoardHandlerHelper CachedHelper
		{
			get
			{
				// Shared helper that holds LastIndex and the continue-button flag, so the chosen
				// board can be restored on a later visit.
				return SnowboardMenuHelper.Instance.LeaderBoardHandlerHelper;
			}
		}
		
		public override void Awake ()
		{
			// Both assignments happen before base.Awake runs.
			SnowboardConst.GAME_STATE = GameState.UI;
			prefabName = "LEADER_BOARD_";
			
			base.Awake ();
		}
		
		// Use this for initialization
		public override void Start ()
		{
			base.Start ();
			
			// The saved profile supplies the player name for server requests, the displayed points
			// and the saved leaderboard mode.
			currentProfile = (SnowboardPlayerProfile)TelneFen.RRWorldInfo.Instance.GetMainPlayer().SavedProfile;
			
			// All panel lookups must happen before the Config methods below, which read these
			// fields.
			profileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO");
			
			buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS");
			
			lbinfoGO = Utils.FindChildByName(prefabGO, "LB_INFO");
			
			scoresGO = Utils.FindChildByName(prefabGO, "SCORES");
			GameObject panelTitleGO = Utils.FindChildByName(scoresGO, "PANEL_SCORE");
			riderTitleGO = Utils.FindChildByName(panelTitleGO, "TEXT_CHAR_NAME");
			highScoreTitleGO = Utils.FindChildByName(panelTitleGO, "TEXT_HIGH_SCORES");
			highScoreShiftTitleGO = Utils.FindChildByName(panelTitleGO, "TEXT_HIGH_SCORES_SHIFT");

			// after load get the leaderboard ids
			RefreshLeaderboardList();
			
			// The previous scene decides which board opens first. A track or level id missing from
			// the list makes IndexOf give -1, which matches no title branch.
			string prevScene = SnowboardMenuHelper.Instance.KEY_PREV_SCENE;
			
			if(prevScene == SnowboardConst.SESSION_RESULT)
			{
				if(TelneFen.RRWorldInfo.Instance.previousGameResults.isMultiplayerGame)
				{
					currentIndex = m_arLeaderboardIdList.IndexOf(TelneFen.RRWorldInfo.Instance.previousGameResults.levelID);
					// Stored in the helper so a later return from another scene reopens the same
					// board.
					CachedHelper.LastIndex = currentIndex;
				}
				else
				{
					currentIndex = m_arLeaderboardIdList.IndexOf(currentProfile.GetCurrentTrack());
					CachedHelper.LastIndex = currentIndex;
				}
			}
			else if(prevScene == SnowboardConst.LEVEL_SELECTION)
			{
				currentIndex = m_arLeaderboardIdList.IndexOf(currentProfile.GetCurrentTrack());
				CachedHelper.LastIndex = currentIndex;
			}
			else if(prevScene == SnowboardConst.MAIN_MENU)
			{
				// Coming from the main menu always opens career and leaves the stored LastIndex
				// untouched.
				currentIndex = CareerIndex;
			}
			else
			{
				// From any other scene the board last stored in the helper is reopened.
				currentIndex = CachedHelper.LastIndex;
			}
			
			// Order matters: ConfigLBInfo and ConfigScores capture the text references, title
			// position and default panel positions that SyncLB and LeaderboardSlideIn use.
			ConfigProfile();
			ConfigButtons();
			ConfigLBInfo();
			ConfigScores();
			
			// Converts the reference rectangle to screen pixels; for example, x = 32 with a width
			// ratio of 2 becomes 64.
			swipeArea.x *= SnowboardConst.WIDTH_RATIO;
			swipeArea.y *= SnowboardConst.HEIGHT_RATIO;
			swipeArea.width *= SnowboardConst.WIDTH_RATIO;
			swipeArea.height *= SnowboardConst.HEIGHT_RATIO;
			
			Debug.Log(currentProfile.GetLeaderboardState());
			
			// A saved OFF opens local scores; any other value opens online scores.
			if(currentProfile.GetLeaderboardState() == ToggleValue.OFF)
			{
				SyncLB(LBState.Local);
			}
			else
			{
				SyncLB(LBState.Online);
			}
			
			// Runs after SyncLB so the panels animate in with their content already set.
			LeaderboardSlideIn();
			
			// Controller focus is picked 0.3 seconds later, by method name, only when a controller
			// is active.
			if (RRInput_Old.AnyActiveController())
			{
				Invoke("FindNextNav", 0.3f);
			}
			
			if(RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
			{
				// The buttons named in the first array are moved inside the overscan area of the
				// UI camera on both axes.
				Camera ui = GameObject.Find("UI_Camera").GetComponent<Camera>();
				
				// Move the buttons into the overscan, because they are placed at the edge of the screen.
				TelneFen.Support.RROverscanUtils.MoveRendererGroupInsideOverscan(ui, 
				                                                                               new string[]{
																								 "BUTTONS/TOGGLE_LOCAL", 
																								 "BUTTONS/TOGGLE_ONLINE", 
																								 "BUTTONS/BTN_GAME_CENTER"
				                                                                               }, new string[]{
																								 "BUTTONS/BTN_GAME_CENTER"
				                                                                               },
				                                                                               TelneFen.Support.eOverscanAxis.XY);
				
				AdaptTitleForTV();
				AdaptBottomBarForTV();
			}

			// Lite builds off TV with a valid mediation controller show a banner and hide the top
			// black bar and title text.
			if (SnowboardConst.APP_TYPE == AppType.lite && !isTV && RRMediation.RRMediationController.IsVaild())
			{
				// Fix Ad 
				RRMediation.RRMediationController.INSTANCE.ShowBannerAd();

				// The banner is shown first, then the two background pieces are switched off.
				prefabGO.transform.FindChild("BG_LAYER/BLACK_TOP").gameObject.SetActive(false);
				prefabGO.transform.FindChild("BG_LAYER/TITLE_TEXT").gameObject.SetActive(false);

			}
		}
		
		/// <summary>
		/// Rebuilds both lists from scratch. The order is career, then Freestyle, BigAir, Halfpipe
		/// and Boardercross levels in database order, then best combo. IsLevelIndex relies on this
		/// order.
		/// </summary>
		private void RefreshLeaderboardList()
		{
			m_arLeaderboardIdList.Clear();
			m_arLeaderboardKeyList.Clear();
			
			// Add Career
			m_arLeaderboardIdList.Add(LEADERBOARD_NAME_CAREER);
			m_arLeaderboardKeyList.Add(LEADERBOARD_NAME_CAREER);
			
			// Add Freestyle
			for(int i = 0; i < SnowboardGameDatabase.Instance.GetModeLevelCount(eSnowboardGameMode.Freestyle); i++)
			{
				// The same i in both lists keeps them aligned: the level ID goes to the id list
				// and its LocalizationKey to the key list.
				m_arLeaderboardIdList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.Freestyle, false).ID);
				m_arLeaderboardKeyList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.Freestyle, false).LocalizationKey);
			}
			
			// Add BigAir
			for(int i = 0; i < SnowboardGameDatabase.Instance.GetModeLevelCount(eSnowboardGameMode.BigAir); i++)
			{
				m_arLeaderboardIdList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.BigAir, false).ID);
				m_arLeaderboardKeyList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.BigAir, false).LocalizationKey);
			}
			
			// Add Halfpipe
			for(int i = 0; i < SnowboardGameDatabase.Instance.GetModeLevelCount(eSnowboardGameMode.Halfpipe); i++)
			{
				m_arLeaderboardIdList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.Halfpipe, false).ID);
				m_arLeaderboardKeyList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.Halfpipe, false).LocalizationKey);
			}
			
			// Add Boardercross
			for(int i = 0; i < SnowboardGameDatabase.Instance.GetModeLevelCount(eSnowboardGameMode.Boardercross); i++)
			{
				m_arLeaderboardIdList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.Boardercross, false).ID);
				m_arLeaderboardKeyList.Add(SnowboardGameDatabase.Instance.GetOrderedLevelDefinition(i, eSnowboardGameMode.Boardercross, false).LocalizationKey);
			}
			
			// Best Combo
			m_arLeaderboardIdList.Add(LEADERBOARD_NAME_BEST_COMBO);
			m_arLeaderboardKeyList.Add(LEADERBOARD_NAME_BEST_COMBO);
		}
		
		/// <summary>
		/// Snaps each panel to a local y of 20 and springs it back to the default y captured at
		/// setup, keeping x and z.
		/// </summary>
		private void LeaderboardSlideIn()
		{
			lbinfoGO.transform.localPosition = new Vector3(lbinfoGO.transform.localPosition.x, 20, lbinfoGO.transform.localPosition.z);
			iTween.MoveTo(lbinfoGO, iTween.Hash(
				"y", lbinfoGOdefaultPos.y,
				"islocal", true,
				"time", simulationTime,
				"easeType", "spring"));
			
			scoresGO.transform.localPosition = new Vector3(scoresGO.transform.localPosition.x, 20, scoresGO.transform.localPosition.z);
			iTween.MoveTo(scoresGO, iTween.Hash(
				"y", scoresGOdefaultPos.y,
				"islocal", true,
				"time", simulationTime,
				"easeType", "spring"));
		}
		
		/// <summary>
		/// Fills the name and points labels from the current profile and hides the EXP label.
		/// </summary>
		private void ConfigProfile()
		{
			GameObject go = null;
			SpriteText spriteText = null;
			
			/// NAME
			go = Utils.FindChildByName(profileGO, "NAME");
			spriteText = go.GetComponent<SpriteText>();
			spriteText.Text = string.Format(Language.Get("profile_name_text"), currentProfile.GetPlayerName());
			
			/// PTS
			go = Utils.FindChildByName(profileGO, "PTS");
			expText = go.GetComponent<SpriteText>();
			// N0 adds digit grouping with no decimals in the current language's culture; for
			// example, 12345 becomes 12,345 in English.
			expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
			
			/// EXP
			go = Utils.FindChildByName(profileGO, "EXP");
			spriteText = go.GetComponent<SpriteText>();
			spriteText.SendMessage("Hide", true);
		}		
			
		/// <summary>
		/// Redraws only the name label, using the name passed in instead of the profile's stored
		/// name.
		/// </summary>
		protected override void ChangeNameText(string nameText)
		{
			GameObject go = null;
			SpriteText spriteText = null;
			
			/// NAME
			go = Utils.FindChildByName(profileGO, "NAME");
			spriteText = go.GetComponent<SpriteText>();
			spriteText.Text = string.Format(Language.Get("profile_name_text"), nameText);
			
		}	

		/// <summary>
		/// The label is redrawn from the profile's current profileEXP; the exp argument appears
		/// only in the popup text.
		/// </summary>
		protected override void UpdateProfileExpInfo(int exp)
		{
			GameObject go = null;
			SpriteText spriteText = null;
			
			/// PTS
			go = Utils.FindChildByName(profileGO, "PTS");
			expText = go.GetComponent<SpriteText>();
			expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.profileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
			
			PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), exp.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, string.Empty, false);
		}
		
		/// <summary>
		/// Each button calls a method of this class by name, so the methodToInvoke strings must
		/// match the method names exactly. The same names are reused as navigation callbacks below.
		/// </summary>
		void ConfigButtons()
		{
			GameObject go = null;
			UIButton button = null;
			
			/// BACK
			go = Utils.FindChildByName(buttonsGO, "BTN_BACK");
			button = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "OnBack";
			button.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
			
			GameObject back = go;
			
			/// CONTINUE
			go = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE");
			button = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "OnContinue";
			// The continue button is hidden unless the helper says this visit should offer it.
			if(!CachedHelper.LeaderboardHasContinueBtn)
			{
				button.SendMessage("Hide", true);
			}
			button.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
			
			GameObject cont = go;
			
			/// LEFT ARROW
			go = Utils.FindChildByName(buttonsGO, "BTN_LEFT_ARROW");
			button = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "OnPrevStage";
			// Arrow touch areas are enlarged 2.5 times horizontally and twice vertically.
			button.touchScaleFactor = new Vector3(2.5f, 2, 1);
			
			GameObject prev = go;
			
			/// RIGHT ARROW
			go = Utils.FindChildByName(buttonsGO, "BTN_RIGHT_ARROW");
			button = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "OnNextStage";
			button.touchScaleFactor = new Vector3(2.5f, 2, 1);
			
			GameObject next = go;
			
			/// GAME CENTER
			go = Utils.FindChildByName(buttonsGO, "BTN_GAME_CENTER_AMAZON");
			// The alternate platform button is always switched off; only BTN_GAME_CENTER is wired.
			go.SetActive(false);

			go = Utils.FindChildByName(buttonsGO, "BTN_GAME_CENTER");
			button = go.GetComponent<UIButton>();
			button.scriptWithMethodToInvoke = this;
			button.methodToInvoke = "OnGameCenter";
			
			GameObject gc = go;
			
			/// ON - OFF
			go = Utils.FindChildByName(buttonsGO, "TOGGLE_ONLINE");
			onlineBTN = go.GetComponent<UIStateToggleBtn>();
			onlineBTN.scriptWithMethodToInvoke = this;
			onlineBTN.methodToInvoke = "OnOnline";
			
			GameObject ol = go;
			
			/// LOCAL - OFF
			go = Utils.FindChildByName(buttonsGO, "TOGGLE_LOCAL");
			localBTN = go.GetComponent<UIStateToggleBtn>();
			localBTN.scriptWithMethodToInvoke = this;
			localBTN.methodToInvoke = "OnLocal";
			
			GameObject loc = go;
			
			/// BUY PTS
			go = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");
			buyPtsBTN = go.GetComponent<UIButton>();
			buyPtsBTN.scriptWithMethodToInvoke = this;
			buyPtsBTN.methodToInvoke = "OnBuyPts";
			buyPtsBTN.touchScaleFactor = new Vector3(2f, 2, 1);
			
			GameObject buy = go;
			
			///					GOBJ,		UP, 								DOWN, 						LEFT,										RIGHT,										CALLBACK, 		HL_EVENT,						CLICKED_EVENT

			AddNavButton(back, 		null, 								new GameObject[]{buy}, 		new GameObject[]{prev}, 					null, 										"OnBack", 		NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(cont, 		new GameObject[]{buy}, 				null, 						new GameObject[]{next}, 					null, 										"OnContinue", 	NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(prev, 		null, 								new GameObject[]{next}, 	null,														new GameObject[]{back}, 					"OnPrevStage", 	NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(next, 		new GameObject[]{prev}, 			null, 						new GameObject[]{ ol }, 					new GameObject[]{buy}, 						"OnNextStage", 	NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(gc, 		new GameObject[]{ol, loc}, 			null, 						null, 										new GameObject[]{next},	 					"OnGameCenter", 	NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(ol, 		new GameObject[]{loc}, 				new GameObject[]{gc}, 		null, 										new GameObject[]{next},	 					"OnOnline", 	NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(loc, 		null, 								new GameObject[]{ol, gc}, 	null, 										new GameObject[]{next},	 					"OnLocal", 		NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(buy, 		new GameObject[]{back}, 			new GameObject[]{cont},		new GameObject[]{next},						null,	 									"OnBuyPts", 	NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			
		}		
		
		/// <summary>
		/// Caches the info-panel texts, clears the title, starts the rank at 0 and hides the
		/// world-rank label until online mode shows it.
		/// </summary>
		void ConfigLBInfo()
		{
			GameObject go = null;
			
			/// TEXT_LEVEL_TITLE
			go = Utils.FindChildByName(lbinfoGO, "TEXT_LEVEL_TITLE");
			lbTitleText = go.GetComponent<SpriteText>();
			lbTitleText.Text = string.Empty;
			
			// World position, because SyncLB later sets the title's world position from it.
			titlePos = go.transform.position;
			
			/// TEXT_RANK
			go = Utils.FindChildByName(lbinfoGO, "TEXT_RANK");
			rankText = go.GetComponent<SpriteText>();
			rankText.Text = "0";
			
			/// TYPE_TITLE_TEXT
			go = Utils.FindChildByName(lbinfoGO, "TYPE_TITLE_TEXT");
			lbTypeText = go.GetComponent<SpriteText>();
			
			/// RANK_TITLE_TEXT
			go = Utils.FindChildByName(lbinfoGO, "RANK_TITLE_TEXT");
			worldRankText = go.GetComponent<SpriteText>();
			worldRankText.Hide(true);
			
			
			// Captured before LeaderboardSlideIn moves the panel, so it holds the resting
			// position.
			lbinfoGOdefaultPos = lbinfoGO.transform.localPosition;
		}
		
		/// <summary>
		/// Hides every score row and records the panel's resting position for the slide-in.
		/// </summary>
		void ConfigScores()
		{
			listGO = Utils.FindChildByName(scoresGO, "TOP_LIST");
			listGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);

			scoresGOdefaultPos = scoresGO.transform.localPosition;
		}
		
		/// <summary>
		/// Rows are children of TOP_LIST named 1 to 15, so record i goes into row i+1. A null list
		/// leaves rows and rank unchanged. An empty list shows no rows but still writes userRank
		/// into rankText.
		/// </summary>
		void PopulateLB(ArrayList list)
		{
			GameObject entryGO = null;
			GameObject placeGO = null;
			GameObject nameGO = null;
			GameObject dateGO = null;
			GameObject scoreGO = null;
			GameObject comboGO = null;
			GameObject comboShiftGO = null;
			GameObject charGO = null;
			
			if(list != null)
			{
				int maxLength = list.Count;
				// create a listing of up to 15 scores
				maxLength = (maxLength > 15) ? 15 : maxLength;
				
				print("Length 0-> " + maxLength);
				
				for(int i = 0; i < maxLength; i++)
				{
					// Elements must be RecordTemplate; anything else throws on this cast.
					RecordTemplate rec = (RecordTemplate)list[i];
					entryGO = Utils.FindChildByName(listGO, (i+1).ToString());
					
					entryGO.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
					
					placeGO = Utils.FindChildByName(entryGO, "1_PLACE");
					nameGO = Utils.FindChildByName(entryGO, "2_NAME");
					scoreGO = Utils.FindChildByName(entryGO, "3_HIGH_SCORE");
					dateGO = Utils.FindChildByName(entryGO, "4_DATE");
					comboGO = Utils.FindChildByName(entryGO, "PTS_TEXT");
					comboShiftGO = Utils.FindChildByName(entryGO, "3_HIGH_SCORE_SHIFT");
					charGO = Utils.FindChildByName(entryGO, "PTS_TEXT_SHIFT");
					GameObject rider = Utils.FindChildByName(entryGO, "5_CHAR_NAME");
					
					/// populate Singtext with data
					SpriteText sText = null;
					
					sText = (SpriteText)placeGO.GetComponent("SpriteText");
					sText.Text = (i+1).ToString();
					
					
					sText = (SpriteText)nameGO.GetComponent("SpriteText");
					sText.Text = rec.name.ToString();

					sText = (SpriteText)dateGO.GetComponent("SpriteText");
					sText.Text = rec.date;
					
					// Career rows show the score in the plain score column and hide the shifted
					// score, the second points text and the rider name. Other boards show the
					// shifted score and rider name instead.
					if(currentIndex == CareerIndex)
					{
						sText = (SpriteText)scoreGO.GetComponent("SpriteText");
						sText.Text = rec.score.ToString("N0", Language.GetCultureForCurrentLanguage());
						
						sText = (SpriteText)charGO.GetComponent("SpriteText");
						sText.Hide(true);

						sText = (SpriteText)comboShiftGO.GetComponent("SpriteText");
						sText.Hide(true);
						
						sText = (SpriteText)rider.GetComponent("SpriteText");
						sText.Hide(true);
					}
					else
					{
						sText = (SpriteText)comboShiftGO.GetComponent("SpriteText");
						sText.Text = rec.score.ToString("N0", Language.GetCultureForCurrentLanguage());

						sText = (SpriteText)scoreGO.GetComponent("SpriteText");
						sText.Hide(true);

						sText = (SpriteText)comboGO.GetComponent("SpriteText");
						sText.Hide(true);
						
						sText = (SpriteText)rider.GetComponent("SpriteText");

						// An empty char_name leaves the rider blank. So does a localization result
						// containing MISSING, treated as no translation.
						if(rec.char_name != string.Empty)
						{
							if(Language.Get(rec.char_name).Contains("MISSING"))
							{
								sText.Text = string.Empty;
							}
							else
							{
								sText.Text = Language.Get(rec.char_name);
							}
						}
						else
						{
							sText.Text = string.Empty;
						}
					}
				}
				
				// Written after the rows; in local mode rankText has already been hidden by
				// SyncLB.
				rankText.Text = userRank.ToString();
			}
		}
		
		/// <summary>
		/// Removes the pending request's callback, resets the static mode, and returns to the scene
		/// stored in the helper.
		/// </summary>
		void OnBack()
		{			
			/// Cancel the last job
			if(m_lastJob != null)
				m_lastJob.RemoveCallBack();
			
			/// We do this so that we will know that we need to update
			/// the stuff when we get back here	
			currentState = LBState.NotDefine;
			
			PlaySoundById(UISound.BACK_SOUND);
			
			// If that scene is the congrats screen, the congrats helper's previous scene is loaded
			// instead.
			string sceneToLoad = CachedHelper.KEY_LEADERBOARD_LOADER;
			
			if(sceneToLoad == SnowboardConst.CONGRATS)
			{
				sceneToLoad = SnowboardMenuHelper.Instance.CongratsHandlerHelper.PREV_SCENE;
			}
			
			StartCoroutine(LoadLevelByName(sceneToLoad, true));
		}
		
		/// <summary>
		/// Goes back past the congrats screen when it was the previous scene; otherwise goes to
		/// level selection.
		/// </summary>
		void OnContinue()
		{
			PlaySoundById(UISound.CONTINUE_SOUND);
			
			string prevScene = SnowboardMenuHelper.Instance.KEY_PREV_SCENE;
			
			if(prevScene == SnowboardConst.CONGRATS)
			{
				prevScene = SnowboardMenuHelper.Instance.CongratsHandlerHelper.PREV_SCENE;
				StartCoroutine(LoadLevelByName(prevScene, true));
			}
			else
			{
				StartCoroutine(LoadLevelByName(SnowboardConst.LEVEL_SELECTION, true));
			}
		}

		void OnPrevStage()
		{
			PlaySoundById(UISound.CLICK_SOUND);

			// Adding Count keeps the remainder non-negative, since C# % keeps the sign of the left
			// operand. With 10 boards, index 0 moves to (0 - 1 + 10) % 10 = 9.
			currentIndex = (currentIndex-1+m_arLeaderboardIdList.Count)%m_arLeaderboardIdList.Count;
			CachedHelper.LastIndex = currentIndex;
			Debug.Log("OnPrevStage: " + currentIndex);
			
			if(currentState == LBState.Online)
			{
				ShowOnlineLB();	
			}
			else
			{
				ShowLocalLB();
			}
		}
		
		void OnNextStage()
		{
			PlaySoundById(UISound.CLICK_SOUND);
			// Wraps forward: with 10 boards, index 9 moves to 0.
			currentIndex = (currentIndex+1)%m_arLeaderboardIdList.Count;
			CachedHelper.LastIndex = currentIndex;
			Debug.Log("OnPrevStage: " + currentIndex);
			
			// Redraws in the current mode, either with a new server request or from local scores.
			if(currentState == LBState.Online)
			{
				ShowOnlineLB();
			}
			else
			{
				ShowLocalLB();
			}
		}
		
		/// <summary>
		/// Leaves the screen for the shop scene.
		/// </summary>
		void OnBuyPts()
		{
			PlaySoundById(UISound.CLICK_SOUND);
			
			StartCoroutine(LoadLevelByName(SnowboardConst.SKATE_SHOP, true));
		}
		
		/// <summary>
		/// Reads only the first touch. A move inside the swipe area whose per-frame horizontal
		/// delta exceeds LONG_SWIPE_DX steps the board: rightward to the previous board, leftward
		/// to the next. Each such frame steps once.
		/// </summary>
		public void Update()
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				if(touch.phase == TouchPhase.Began)
				{
					startedTouch = true;
					touchStartPoint = touch.position;
				}
				
				if(touch.phase == TouchPhase.Ended)
				{
					startedTouch = false;
				}
				
				if(touch.phase == TouchPhase.Moved)
				{
					if(swipeArea.Contains(touch.position))
					{
						if(Mathf.Abs(touch.deltaPosition.x) > SnowboardConst.LONG_SWIPE_DX)
						{
							if(touch.deltaPosition.x > 0)
							{
								SendMessage("OnPrevStage");
							}
							else
							{
								SendMessage("OnNextStage");
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Resolves the board id at currentIndex through the game database; GetTitle and GetGCIds
		/// use it only for level indices.
		/// </summary>
		private SnowboardLevelDefinition CurrentLevelDefinition
		{
			get
			{
				return SnowboardGameDatabase.Instance.GetLevelDefinition(m_arLeaderboardIdList[currentIndex]);
			}
		}
		
		bool IsLevelIndex(int index)
		{
			// True strictly between career and best combo. With career at 0 and best combo at 9,
			// indices 1 to 8 are levels.
			return index > CareerIndex && index < BestComboIndex;
		}
		
		/// <summary>
		/// Level boards use the level's leaderboard name, and the two fixed boards use localized
		/// texts. Any other index logs an error and gives an empty title.
		/// </summary>
		string GetTitle()
		{
			if(IsLevelIndex(currentIndex))
			{
				return CurrentLevelDefinition.LeaderboardName;
			}
			else if(currentIndex == BestComboIndex)
			{
				return Language.Get(EN_LANG.BEST_COMBO_TEXT);
			}
			else if(currentIndex == CareerIndex)
			{
				return Language.Get(EN_LANG.TOTAL_CAREER_TEXT);
			}
			
			Debug.LogError("INVALID LEADERBOARD INDEX"+currentIndex);

			return string.Empty;
		}
		
		/// <summary>
		/// Picks the id passed to the platform leaderboard view: the level's id for level boards,
		/// or fixed strings for the two fixed boards.
		/// </summary>
		string GetGCIds()
		{
			if(IsLevelIndex(currentIndex))
			{
				return CurrentLevelDefinition.LeaderboardGCId;
			}
			else if(currentIndex == BestComboIndex)
			{
				return "YOUR_BEST_COMBO_LEADERBOARD_ID";
			}
			else if(currentIndex == CareerIndex)
			{
				return "YOUR_CAREER_LEADERBOARD_ID";
			}
			
			Debug.LogError("INVALID LEADERBOARD INDEX"+currentIndex);
			return string.Empty;
		}
		
		/// <summary>
		/// Syncs only when switching modes, then sets both toggles from currentState, so a tap on
		/// the already active tab still leaves it showing ON.
		/// </summary>
		void OnOnline()
		{
			PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
			if(currentState != LBState.Online)
			{
				SyncLB(LBState.Online);
			}
			
			onlineBTN.SetToggleState(currentState == LBState.Online? "ON" : "OFF");
			localBTN.SetToggleState(currentState == LBState.Local? "ON" : "OFF");
		}
		
		/// <summary>
		/// Mirror of OnOnline for local mode.
		/// </summary>
		void OnLocal()
		{
			PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
			
			if(currentState != LBState.Local)
			{
				SyncLB(LBState.Local);
			}
			
			onlineBTN.SetToggleState(currentState == LBState.Online? "ON" : "OFF");
			localBTN.SetToggleState(currentState == LBState.Local? "ON" : "OFF");
		}
		
		/// <summary>
		/// Online mode shows both rank labels and puts the title at its stored position; local mode
		/// hides them and shifts the title 0.38 world units left. Each branch turns the other tab
		/// OFF. currentState changes only after the board is shown, so it still holds the old mode
		/// during ShowOnlineLB or ShowLocalLB.
		/// </summary>
		void SyncLB(LBState state)
		{
			if(state == LBState.Online)
			{
				rankText.Hide(false);
				worldRankText.Hide(false);
				
				lbTypeText.Text = Language.Get("leaderboards_type_online");
				localBTN.SetToggleState("OFF");
				
				lbTitleText.transform.position = titlePos;
				
				ShowOnlineLB();
			}
			else
			{
				rankText.Hide(true);
				worldRankText.Hide(true);
				
				lbTypeText.Text = Language.Get("leaderboards_type_local");
				onlineBTN.SetToggleState("OFF");
				
				lbTitleText.transform.position = new Vector3(titlePos.x - 0.38f, titlePos.y, titlePos.z);
				
				ShowLocalLB();
			}
			
			currentState = state;
		}
		
		/// <summary>
		/// Headers are reset and rows hidden first; rows appear only when Callback receives a
		/// matching reply.
		/// </summary>
		void ShowOnlineLB()
		{
			SyncWithIndex();
			
			PullServerData();
		}
		
		/// <summary>
		/// Chooses the local source by board kind. An index matching none of the kinds logs an
		/// error and passes an empty list, so no rows show.
		/// </summary>
		void ShowLocalLB()
		{
			SyncWithIndex();
			
			ArrayList objectList = new ArrayList();
			if(IsLevelIndex(currentIndex))
			{
				objectList = SnowboardLocalLeaderboard.GetLocalScore(m_arLeaderboardIdList[currentIndex]);
			}
			else if(currentIndex == BestComboIndex)
			{
				objectList = SnowboardLocalLeaderboard.GetLocalCombo();
			}
			else if(currentIndex == CareerIndex)
			{
				objectList = SnowboardLocalLeaderboard.GetLocalCareer();
			}
			else
			{
				Debug.LogError("INVALID LEADERBOARD INDEX");
			}
			
			PopulateLB(objectList);
		}
		
		/// <summary>
		/// Sets the title and hides all rows. It also switches the column headers: career shows the
		/// plain high-score header, and other boards show rider and shifted-score headers to match
		/// the columns PopulateLB fills.
		/// </summary>
		void SyncWithIndex()
		{
			lbTitleText.Text = GetTitle();
			
			listGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
			
			SpriteText spriteText = null;

			if(currentIndex == CareerIndex)
			{
				spriteText = (SpriteText)riderTitleGO.GetComponent("SpriteText");
				spriteText.Hide(true);

				spriteText = (SpriteText)highScoreShiftTitleGO.GetComponent("SpriteText");
				spriteText.Hide(true);

				spriteText = (SpriteText)highScoreTitleGO.GetComponent("SpriteText");
				spriteText.Hide(false);
			}
			else
			{
				spriteText = (SpriteText)riderTitleGO.GetComponent("SpriteText");
				spriteText.Hide(false);

				spriteText = (SpriteText)highScoreShiftTitleGO.GetComponent("SpriteText");
				spriteText.Hide(false);

				spriteText = (SpriteText)highScoreTitleGO.GetComponent("SpriteText");
				spriteText.Hide(true);
			}
		}
		
		/// <summary>
		/// Resets the rank to 0 and builds the request URL from the player name and the board.
		/// Track boards send the localization key from the key list, not the level id.
		/// </summary>
		void PullServerData()
		{
			rankText.Text = "0";
			
			string url = string.Empty;
			
			if(currentIndex == CareerIndex)
			{
				url = SCORE.FormattedGetDataForCareer(currentProfile.GetPlayerName());
			}
			else if(currentIndex == BestComboIndex)
			{
				url = SCORE.FormattedGetDataForCombo(currentProfile.GetPlayerName());
			}
			else
			{
				string currentTrackId = m_arLeaderboardKeyList[currentIndex];
				
				Debug.Log("Current track Index: " + currentIndex + " trackId: " + currentTrackId);
				
				url = SCORE.FormattedGetDataForTrack(currentProfile.GetPlayerName(), currentTrackId);			
			}

			// Without network access only a warning popup appears: no request is made and the rows
			// stay hidden.
			if(RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable)
			{
				PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_inapp_error_text"), Language.Get("popup_warning_title"), null, null, false);
			}
			else
			{
				// The earlier job's callback is removed so its late reply cannot reach Callback.
				if(m_lastJob != null)
					m_lastJob.RemoveCallBack();
				
				m_lastJob = ServerManager.INSTANCE.UpdateLeaderBoard(url, 
				                                                  Callback, 
				                                                  KEYS.SCORE_URL_LIVE, 
				                                                  "YOUR_SCORE_SERVER_KEY",
				                                                  "YOUR_SCORE_SERVER_PASSWORD");
				
				// Stored so Callback can match replies to this request.
				m_lastJobId = m_lastJob.JobId;
				
				// Calls UnlockUI after 3 seconds whether or not a reply has come; Callback also
				// calls it when a reply arrives.
				Invoke("UnlockUI", 3);
			}
		}
		
		/// <summary>
		/// Hands input control back to the UI manager.
		/// </summary>
		void UnlockUI()
		{
			UIManager.instance.UnlockInput(false);
		}
		
		/// <summary>
		/// A null reply or empty text sets hadError and logs the WWW error; any non-empty reply
		/// clears hadError, even one later dropped as stale.
		/// </summary>
		void Callback(sServerResponse serverResp)
		{
			UnlockUI();
			
			print(serverResp.m_responseTime);
			
			
			WWW response = serverResp.m_requestedWWW;
			if(response != null && !string.IsNullOrEmpty(response.text))
			{
				hadError = false;
				
				string responseString = response.text;
				
				print(responseString);

				// Replies are drawn only if they belong to the newest job and the screen is still
				// online; anything else is logged and dropped.
				if(m_lastJobId == serverResp.m_jobId && currentState == LBState.Online)
				{
					Hashtable jsonData = MiniJsonExtensions.hashtableFromJson(responseString);
					
					try
					{
						if(jsonData != null)
						{
						// Expects a JSON object with a string rank and a payload list of objects
						// holding name, score, date and an optional char_name. A non-string rank
						// or a missing or non-numeric score throws; the catch below logs it, and
						// no rows are drawn.
						userRank = (string)jsonData["rank"];
						
						IList myList = (IList)jsonData["payload"];
						RecordTemplate tempRecord;
						ArrayList temp = new ArrayList();
						
						foreach (IDictionary list in myList)
						{
							tempRecord = new RecordTemplate();
							tempRecord.name = list["name"] as string;
							// The score comes in as a string and is parsed to long, so for example
							// "150000" becomes 150000.
							tempRecord.score = long.Parse(list["score"] as string);
							tempRecord.date = list["date"].ToString();
							
							// A missing char_name is stored as empty, which PopulateLB shows as a
							// blank rider.
							if(list["char_name"] != null)//if exist work
							{
								tempRecord.char_name = list["char_name"].ToString();
							}
							else//case no exist
							{
								tempRecord.char_name = string.Empty;
							}
							
							temp.Add(tempRecord);
						}
						
						PopulateLB(temp);
												
						print("userRank->" + userRank);
						}
						else
						{
							Debug.Log("Bad data and Hashtable is null!");
						}
					}
					catch (Exception e)
					{
						Debug.Log(e.Message);
					}
				}
				else
				{
					Debug.LogWarning("Job id is different! ignoring the response. LastJod Id: " + m_lastJobId + " Repsonsed Job Id: "+ serverResp.m_jobId);
				}
			}
			else
			{
				hadError = true;
				
				Debug.Log("ERROR:\n------------------\n" + (response != null ? response.error : "no response"));
			}
		}
		
		
		/// <summary>
		/// Opens the platform's native leaderboard view for the id chosen by GetGCIds.
		/// </summary>
		void OnGameCenter()
		{
			Debug.Log("currentIndex: " + currentIndex + GetGCIds());
			
			RRPlugin.RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(GetGCIds());
		}
		
		/// <summary>
		/// Binds controller navigation, confirm, update, cancel and device-back handlers, and
		/// registers a cheat that fills rows with fake scores.
		/// </summary>
		protected override void OnEnableImpl ()
		{
			#region CONTROLLERS EVENTS
			
			RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
			RRInput_Old.Instance.BindOkEvent(OnItemSelect);
			RRInput_Old.Instance.BindUpdateEvent(OnXperiaUpdate);
			RRInput_Old.Instance.BindCancelEvent(OnControllerBack);
			RRInput_Old.Instance.BindDeviceBackEvent(OnControllerBack);

			#endregion
			
			/// CHEATS
			SnowboardCheat.AddCheat("PopulateFakeLeaderboards", PopulateFakeLeaderboards);
		}
		
		/// <summary>
		/// Unbinding is skipped while the application is quitting; the cheat is removed in every
		/// case.
		/// </summary>
		protected override void OnDisableImpl ()
		{
			if(!TelneFen.RRWorldInfo.ApplicationQuitting)
			{
				#region CONTROLLERS EVENTS
				
				RRInput_Old.Instance.UnbindNavigateEvent(OnChangeNavigation);
				RRInput_Old.Instance.UnbindOkEvent(OnItemSelect);
				RRInput_Old.Instance.UnbindUpdateEvent(OnXperiaUpdate);
				RRInput_Old.Instance.UnbindCancelEvent(OnControllerBack);
				RRInput_Old.Instance.UnbindDeviceBackEvent(OnControllerBack);

				#endregion
			}
			
			/// CHEATS
			SnowboardCheat.RemoveCheat("PopulateFakeLeaderboards");
		}
		
		/// <summary>
		/// Fills rows with fake scores for the board id at currentIndex, whatever the current mode.
		/// </summary>
		void PopulateFakeLeaderboards()
		{
			ArrayList objectList = new ArrayList();
			objectList = SnowboardLocalLeaderboard.GetFakeScore(m_arLeaderboardIdList[currentIndex]);
			PopulateLB(objectList);
		}
		
		void ResetNativepopup() 
		{
		}
		
		void playerFailedToAuthenticate(string error)
		{
		}
		
		
		#region CONTROLLERS BEHAVIOUR
		/// <summary>
		/// Acts only when the event is not marked dirty and the application has focus, then behaves
		/// like the back button.
		/// </summary>
		void OnControllerBack(ref eInputEvent evt)
		{
			if(evt.isDirty == false && IsApplicationFocused == true)
			{
				OnBack();
			}
		}
		
		/// <summary>
		/// When the focused item is a toggle tab, the base close behaviour is skipped.
		/// </summary>
		protected override void OnGamePadClose()
		{
			if(CanUseCaurrentNav)
			{
				UIStateToggleBtn togglebtn = currentNav.owner.GetComponent<UIStateToggleBtn>();
				
				if(togglebtn == null)
				{
					base.OnGamePadClose();
				}
			}
		}
		
		/// <summary>
		/// Sends the focused item's callback name to this object, the same name the matching button
		/// invokes on touch.
		/// </summary>
		void OnItemSelect(ref eInputEvent evt)
		{
			if(CanUseCaurrentNav && CanBeActiveNav() && IsApplicationFocused == true)
			{
				SendMessage(currentNav.CallBack);
			}
		}
		
		/// <summary>
		/// Tells whether the given object is the tab of the current mode; both tabs count as
		/// inactive while the mode is NotDefine.
		/// </summary>
		private bool IsCurrentLeaderboardStateTab(GameObject tabGO)
		{
			switch(currentState)
			{
			case LBState.Local:
				return (tabGO == localBTN.gameObject);
			
			case LBState.Online:
				return (tabGO == onlineBTN.gameObject);
			
			case LBState.NotDefine:
			default:
				return false;
			}
		}
		
		/// Overrided just because of the toggle buttons
		protected override void SetUIControlState(GameObject target, bool active)
		{
			// Builds the toggle state name from hover and mode. For example, the hovered online
			// tab while online gets HOVER followed by ON, and the unhovered local tab gets OFF.
			UIStateToggleBtn toggleButton = target.GetComponent<UIStateToggleBtn>();

			// check if the button is a toggle button
			if(toggleButton != null)
			{
				// if you are in the OFF state, and there is not active HOVER on it
				// you don't need update the state, cause is already in OFF state,
				// so in this case send an empty state
				string state = (active?eNavigationState.HOVER.ToString():string.Empty) +
					(IsCurrentLeaderboardStateTab(target)?"ON":"OFF");
				
				toggleButton.SetToggleState(state);
			}
			else
			{
				// if is not a toggle button execute the default behaviour
				base.SetUIControlState(target, active);
			}
		}
		
		/// <summary>
		/// Moves controller focus only when a current item exists, navigation is allowed, the
		/// button list is not empty and the application has focus.
		/// </summary>
		void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
		{
			if(CanUseCaurrentNav && CanBeActiveNav() && 
				navButtonList.Count > 0 && IsApplicationFocused == true)
			{
				// Specific behaviour for toggle and arrow because in the XML
				// setup, this icons would not return to the state buttons
				if((currentNav.CallBack == "OnPrevStage" || currentNav.CallBack == "OnNextStage") &&
					direction == RRInput_Old.eInputNavigation.Left)
				{
					// Moving left from either arrow skips the graph and jumps to the tab of the
					// current mode, clearing the arrow's highlight first.
					SetUIControlState(currentNav.owner, false);
					
					if(currentState == LBState.Local)
					{
						SetNavBy(localBTN.gameObject);
					}
					else
					{
						SetNavBy(onlineBTN.gameObject);
					}

					return;
				}

				
				// Otherwise the graph decides. With no neighbour that way, focus stays put and a
				// message is logged.
				UIButtonNavigation nav = GetNavigationObject(currentNav.owner, direction);
				
				if(nav != null)
				{
					SetUIControlState(currentNav.owner, false);
					
					currentNav = nav;
					
					SetUIControlState(currentNav.owner, true);
				}
				else
				{
					MonoBehaviour.print("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
				}
			}
		}
		
		#endregion
	}
}
