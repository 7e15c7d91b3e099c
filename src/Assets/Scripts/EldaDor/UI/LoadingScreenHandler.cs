/*
 * Shows a loading overlay that survives scene loads: it picks the next of several screen prefabs
 * in rotation, labels the level being loaded, shows a tip that does not repeat until all tips have
 * been seen, and adjusts the layout for overscan and screen resizing. Awake instantiates the
 * chosen prefab as a child, and Start then looks up named children inside it, so Awake must run
 * first. The tip pool, the level name and the removal flags are static, so every instance shares
 * them and they outlast each screen. ClearLoadingScreens destroys every instance at once.
 */
using TelneFen;
using TelneFen.Support;
using RR_LobbyScreen;
using EldaDor.UI.Localization;
using RRPlugin;
using System.Collections.Generic;
using UnityEngine;

namespace EldaDor.UI
{
    public class LoadingScreenHandler : RRFrameworkBehaviour
    {
        /// <summary>
        /// Count of prefab variants; the rotation index stays in 0..6, which gives prefab names
        /// LOADING_01 to LOADING_07.
        /// </summary>
        private const int NB_LOADING_SCREENS = 7;

        /// <summary>
        /// These four references are filled in Start from children of the instantiated prefab.
        /// </summary>
        private GameObject loadingRegularGO;
        private GameObject loadingLevelGO;
        private GameObject loadingLevelGameGO;
        private GameObject loadingLevelMapGO;

        private EZGUILocalizeText levelText;
        private EZGUILocalizeText modeText;
        /// <summary>
        /// Static so the tip is removed at most once per run, since removal rewrites the shared
        /// EN_LANG.TIPS_STRING array that later instances read.
        /// </summary>
        private static bool bRemovedTwitterTip = false;
        private static bool bRemovedExpTip = false;

        bool isTV = false;
        /// <summary>
        /// Lower bound for the horizontal scale in OnScreenResize, so a zero or negative ratio
        /// never collapses the screen.
        /// </summary>
        private float minWidthRatio = 0.01f;


        /// <summary>
        /// Indices into EN_LANG.TIPS_STRING that have not been shown yet; Start takes one out each
        /// time and refills the pool once it is empty.
        /// </summary>
        static List<int> tipPool = new List<int>();
        /// <summary>
        /// Start matches this by substring to choose the level title and mode labels, so other code
        /// must set it before the screen starts.
        /// </summary>
        public static string LevelToLoad = string.Empty;
        public static void ClearLoadingScreens()
        {
            // Destroying each whole object also removes the prefab instantiated under it in Awake;
            // unloading unused assets afterwards frees the loaded prefab resources.
            LoadingScreenHandler[] lhs = (LoadingScreenHandler[])FindObjectsOfType(typeof(LoadingScreenHandler));
            foreach (LoadingScreenHandler LHS in lhs)
                Destroy(LHS.gameObject);

            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Removes every loading screen, this one included.
        /// </summary>
        void OnGameInitialize()
        {
            ClearLoadingScreens();
        }

        void Awake()
        {
            // Keeps the overlay alive across the scene change, so it stays visible while the level
            // loads.
            DontDestroyOnLoad(gameObject);
            if (!bRemovedTwitterTip)
            {
                TryRemoveTwitterMessage();
            }
            if (!bRemovedExpTip)
            {
               TryRemoveEXPMessage();
            }
           
            // Advances the saved index by one and wraps it, e.g. a last index of 6 gives (6+1)%7 =
            // 0 and loads LOADING_01, while 2 gives 3 and loads LOADING_04.
            int loadingScreenId = ((SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile).GetLastLoadingScreenIndex();
            loadingScreenId = (loadingScreenId + 1) % NB_LOADING_SCREENS;
            GameObject loadingGO =
                Instantiate(Resources.Load(SnowboardConst.UI_PREFAB_BASE_PATH +
                          "LOADING_0" + (loadingScreenId + 1) + "_" + SnowboardConst.GetResolutionText() + SnowboardConst.PrefabLanguageSuffix))
                    as GameObject;
            // Parenting ties the prefab's lifetime to this object and lets Start find its children
            // by name.
            loadingGO.transform.parent = transform;
            ((SnowboardPlayerProfile)RRWorldInfo.Instance.GetMainPlayer().SavedProfile).SetLastLoadingScreenIndex(loadingScreenId);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Subscribes only when resizing is supported; OnDisable checks the same condition
            // before unsubscribing, so the handler is added and removed in pairs.
            if (RRPlugins.GetInstance() != null && RRPlugins.GetInstance().Screen != null && RRPlugins.GetInstance().Screen.CanScreenResize)
            {
                RRPlugins.GetInstance().Screen.OnScreenResize += OnScreenResize;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (RRPlugins.GetInstance() != null && RRPlugins.GetInstance().Screen != null && RRPlugins.GetInstance().Screen.CanScreenResize)
            {
                RRPlugins.GetInstance().Screen.OnScreenResize -= OnScreenResize;
            }
        }

        public void OnScreenResize()
        {
            Debug.Log("UIController->OnScreenResize: ");
            SnowboardConst.RefreshScreenRatio();

            // Only X is scaled by the refreshed ratio, e.g. a ratio of 0 is clamped to 0.01.
            gameObject.transform.localScale = new Vector3(Mathf.Max(minWidthRatio, SnowboardConst.DELTA_RATIO), 1f, 1f);

            // Passes the new scale on to other listeners so they can match it.
            FrameworkEvent(RRFrameworkConst.EVENT_UI_RESIZE, new object[] { gameObject.transform.localScale });
        }

        protected virtual void Start()
        {
            // Seeds Unity's generator with the frame count, so the tip chosen below changes
            // between runs.
            Random.seed = Time.frameCount;
            GameObject go = Utils.FindChildByName(gameObject, "TIPS", false);

            SpriteText spriteText = go.GetComponent<SpriteText>();

            loadingRegularGO = Utils.FindChildByName(gameObject, "LOADING_REG", false);
            loadingLevelGO = Utils.FindChildByName(gameObject, "LOADING_LEVEL", false);
            loadingLevelMapGO = Utils.FindChildByName(loadingLevelGO, "LEVELNAME_TEXT", false);
            loadingLevelGameGO = Utils.FindChildByName(loadingLevelGO, "GAMEMODE_TEXT", false);

            levelText = loadingLevelMapGO.GetComponent<EZGUILocalizeText>();
            modeText = loadingLevelGameGO.GetComponent<EZGUILocalizeText>();
            // The level layout is used only when a pending game exists and is not the tutorial;
            // otherwise the regular layout is shown and no keys are set.
            if (RRWorldInfo.Instance.GetPendingGame() != null && RRWorldInfo.Instance.GetPendingGame().GameModePrefab != "SnowboardTutorialGame")
            {
                loadingRegularGO.SetActive(false);
                loadingLevelGO.SetActive(true);
                // The first substring match wins, so the order of these checks decides the labels
                // for names that contain more than one pattern.
                if (LevelToLoad.Contains("Halfpipe1"))
                {
                    levelText.key = "loading_title_halfpipe_01";
                    modeText.key = "loading_gamemode_halfpipe";

                }
                else if (LevelToLoad.Contains("Halfpipe2"))
                {
                    levelText.key = "loading_title_halfpipe_02";
                    modeText.key = "loading_gamemode_halfpipe";

                }
                else if (LevelToLoad.Contains("Halfpipe3"))
                {
                    levelText.key = "loading_title_halfpipe_03";
                    modeText.key = "loading_gamemode_halfpipe";

                }
                else if (LevelToLoad.Contains("Halfpipe4"))
                {
                    levelText.key = "loading_title_halfpipe_04";
                    modeText.key = "loading_gamemode_halfpipe";

                }
                else if (LevelToLoad.Contains("Halfpipe5"))
                {
                    levelText.key = "loading_title_halfpipe_05";
                    modeText.key = "loading_gamemode_halfpipe";

                }
                else if (LevelToLoad.Contains("BigAir1"))
                {
                    levelText.key = "loading_title_bigair_01";
                    modeText.key = "loading_gamemode_bigair";

                }
                else if (LevelToLoad.Contains("BigAir2"))
                {
                    levelText.key = "loading_title_bigair_02";
                    modeText.key = "loading_gamemode_bigair";

                }
                else if (LevelToLoad.Contains("BigAir3"))
                {
                    levelText.key = "loading_title_bigair_03";
                    modeText.key = "loading_gamemode_bigair";

                }
                else if (LevelToLoad.Contains("BigAir4"))
                {
                    levelText.key = "loading_title_bigair_04";
                    modeText.key = "loading_gamemode_bigair";

                }
                else if (LevelToLoad.Contains("BigAir5"))
                {
                    levelText.key = "loading_title_bigair_05";
                    modeText.key = "loading_gamemode_bigair";

                }
                else if (LevelToLoad.Contains("Level1"))
                {
                    levelText.key = "loading_title_freestyle_01";
                    modeText.key = "loading_gamemode_freestyle";

                }
                else if (LevelToLoad.Contains("Level2"))
                {
                    levelText.key = "loading_title_freestyle_02";
                    modeText.key = "loading_gamemode_freestyle";

                }
                else if (LevelToLoad.Contains("Level3"))
                {
                    levelText.key = "loading_title_freestyle_03";
                    modeText.key = "loading_gamemode_freestyle";

                }
                else if (LevelToLoad.Contains("Level4"))
                {
                    levelText.key = "loading_title_freestyle_04";
                    modeText.key = "loading_gamemode_freestyle";

                }
                else if (LevelToLoad.Contains("Level5"))
                {
                    levelText.key = "loading_title_freestyle_05";
                    modeText.key = "loading_gamemode_freestyle";

                }
                else if (LevelToLoad.Contains("Level6"))
                {
                    levelText.key = "loading_title_freestyle_06";
                    modeText.key = "loading_gamemode_freestyle";

                }
                else if (LevelToLoad.Contains("Boardercross01"))
                {
                    levelText.key = "loading_title_boardercross_01";
                    modeText.key = "loading_gamemode_timeattack";

                }
                else if (LevelToLoad.Contains("Boardercross02"))
                {
                    levelText.key = "loading_title_boardercross_02";
                    modeText.key = "loading_gamemode_timeattack";

                }
                else if (LevelToLoad.Contains("Boardercross03"))
                {
                    levelText.key = "loading_title_boardercross_03";
                    modeText.key = "loading_gamemode_timeattack";

                }
                else if (LevelToLoad.Contains("Boardercross04"))
                {
                    levelText.key = "loading_title_boardercross_04";
                    modeText.key = "loading_gamemode_timeattack";

                }
                else if (LevelToLoad.Contains("Boardercross05"))
                {
                    levelText.key = "loading_title_boardercross_05";
                    modeText.key = "loading_gamemode_timeattack";

                }
                else
                {
                    // With no match, the labels keep whatever keys the prefab already had.
                    Debug.Log("Error: Level doesn't exist.");
                }
            }
            else
            {
                loadingRegularGO.SetActive(true);
                loadingLevelGO.SetActive(false);
            }



            // Covers both the first screen of the run and a pool that earlier screens have used
            // up.
            if (tipPool.Count <= 0)
            {
                InitializeTipPool();
            }

            // The integer overload excludes the upper bound, e.g. with 5 tips left the index is
            // 0..4; removing it afterwards keeps that tip from repeating until the pool is
            // refilled.
            int randomIndex = UnityEngine.Random.Range(0, tipPool.Count);
            spriteText.Text = Language.Get(EN_LANG.TIPS_STRING[tipPool[randomIndex]]).ToUpper();
            tipPool.RemoveAt(randomIndex);

            // On overscan devices the listed renderers are moved into the visible area along Y,
            // and then the tips and indicator are nudged apart horizontally.
            if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            {
                Camera cam = GameObject.Find("LOADING_CAM").GetComponent<Camera>();
                RROverscanUtils.MoveRendererGroupInsideOverscan(cam, new string[] 
                    { 
                        "LOADING_BAR_BOTTOM", 
                        "LOADING_BAR_RIGHT", 
                        "TIPS",
                        "INDICATOR",
                        "LOADING_REG/TITLE_TEXT",
                        "LOADING_LEVEL/LEVELNAME_TEXT",
                        "LOADING_LEVEL/GAMEMODE_TEXT",
                    }, new string[] { "LOADING_BAR_BOTTOM" }, eOverscanAxis.Y);

                GameObject rr_tipsGO;
                rr_tipsGO = GameObject.Find("TIPS");
                if (rr_tipsGO != null)
                {
                    // The tips move 1.5 units right and the indicator 1.5 left in local space, and
                    // the tips width is capped so the text stays inside the shifted area.
                    rr_tipsGO.transform.Translate(new Vector3(1.5f, 0, 0), Space.Self);

                    SpriteText spriteTips = rr_tipsGO.GetComponent<SpriteText>();
                    spriteTips.maxWidth = 28.55f;
                }

                GameObject rr_indicatorGo;
                rr_indicatorGo = GameObject.Find("INDICATOR");
                if (rr_indicatorGo != null)
                {
                    rr_indicatorGo.transform.Translate(new Vector3(-1.5f, 0, 0), Space.Self);
                 
                }
                // Refreshing the localized texts first makes their meshes reflect the keys set
                // above before they are resized to fit inside the camera bounds.
                if(loadingLevelGO.activeInHierarchy == true)
                {
                    loadingLevelMapGO.GetComponent<EZGUILocalizeText>().Refresh();
                    loadingLevelGameGO.GetComponent<EZGUILocalizeText>().Refresh();
                    List<GameObject> goList = new List<GameObject>();
                    goList.Add(loadingLevelMapGO);
                    goList.Add(loadingLevelGameGO);
                    RROverscanUtils.ResizeOutOfBoundsGroup<MeshRenderer>(cam, goList, eOverscanAxis.None);
                }
            }

            // Exactly one logo is hidden: LOGO when mediation is implemented on a non-TV device,
            // LOGO_LITE in every other case.
            isTV = (RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV());
            if (RRPlugins.GetInstance().MediationController.IsImplemented() == true && isTV == false)
            {
                RRUtils.TrySetChildActive(gameObject, "LOGO", false, false);
            }
            else
            {
                RRUtils.TrySetChildActive(gameObject, "LOGO_LITE", false, false);
            }
			
          
        }

        /// <summary>
        /// Drops the "loading_tips8" entry on TV devices or when either Facebook or Twitter is
        /// disabled. If neither holds, the flag stays false and every Awake checks again.
        /// </summary>
        private static void TryRemoveTwitterMessage()
        {
            bool bRemove = false;
            // Disable twitter tip on TV devices
            if (RREtcetera.IsGoogleTV() || RREtcetera.IsAmazonTV())
            {
                bRemove = true;
            }
            
            // Disable it as well when either social network is unavailable
            if (!PluginDatabase.Instance.FacebookEnabled 
             || !PluginDatabase.Instance.TwitterEnabled)
            {
                bRemove = true;
            }
				
            if ( bRemove )
            {
                // List.Remove deletes only the first matching entry and changes nothing if the
                // entry is absent.
                List<string> tipList = new List<string>(EN_LANG.TIPS_STRING);
                tipList.Remove("loading_tips8");
                EN_LANG.TIPS_STRING = tipList.ToArray();
                bRemovedTwitterTip = true;
                // Removing an entry shifts the positions of later tips, so the pool is rebuilt to
                // keep its indices inside the shortened array.
                InitializeTipPool();
            }
        }
        /// <summary>
        /// Has an empty body, so the call in Awake has no effect, and bRemovedExpTip is never set.
        /// </summary>
        public static void TryRemoveEXPMessage()
        {
        }

        /// <summary>
        /// Refills the pool with every index from 0 to TIPS_STRING.Length - 1, discarding any
        /// indices still left.
        /// </summary>
        public static void InitializeTipPool()
        {
            tipPool.Clear();
            for (int lTip = 0; lTip < EN_LANG.TIPS_STRING.Length; lTip++)
            {
                tipPool.Add(lTip);
            }
        }
    }
}
