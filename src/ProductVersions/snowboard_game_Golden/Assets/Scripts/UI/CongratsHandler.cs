/*
 * Shows the congratulations screen and handles leaving it. Awake puts the game in UI state and
 * names the prefab before the base setup runs. Start wires the single continue button for touch
 * and controller navigation, records in the saved profile that the screen was seen, logs an
 * analytics event and adjusts the layout on overscan displays. While the component is enabled,
 * controller navigate and OK events move a highlight between the registered nav buttons. Continue
 * loads the helper's NEXT_SCENE, falling back to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;
using TelneFen;
using RRPlugin;
using EldaDor.LegacyInput;

namespace EldaDor.UI
{
    public class CongratsHandler : UIController
    {
        public override void Awake()
        {
            SnowboardConst.GAME_STATE = GameState.UI;
            // Assigned before base.Awake, so it is already set when the base initialization runs.
            prefabName = "CONGRATS_";
            base.Awake();
        }

        public override void Start()
        {
            base.Start();

            UIButton sc = null;
            GameObject go = Utils.FindChildByName(prefabGO, "BTN_CONTINUE", false);
            sc = go.GetComponent<UIButton>();
            // A touch tap on the button calls OnContinue on this component by name.
            sc.scriptWithMethodToInvoke = this;
            sc.methodToInvoke = "OnContinue";
            sc.touchScaleFactor = SnowboardConst.BACK_CONTINUE_BUTTON_SCALE;
            AddNavButton(go, null, null, null, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

            SnowboardPlayerProfile profile = (SnowboardPlayerProfile)(object)RRWorldInfo.Instance.GetMainPlayer().SavedProfile;
            profile.SetSawCongratsScreen();

            // With an active controller, FindNextNav is scheduled 0.3 seconds later rather than
            // called at once.
            if (EldaDor.LegacyInput.RRInput_Old.AnyActiveController())
                Invoke("FindNextNav", 0.3f);

            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes.Add("CongratsScreenReached", "CongratsScreenReached");
            // The event carries one attribute whose key and value are both the string
            // CongratsScreenReached.
            RRPlugins.GetInstance().Analytics.LogEventWithParameters(KEYS.LocalyticsEventTags.CongratsScreenReached.ToString(), attributes);

            if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            {
                AdaptTitleForTV();
                AdaptBottomBarForTV();

                GameObject bottomTextGO = GameObject.Find("BOTTOM_TEXT");
                if (bottomTextGO != null)
                {
                    // Only when a BOTTOM_TEXT object is found, moves it 1.5 units along its own x
                    // axis and caps its width at 28.3.
                    bottomTextGO.transform.Translate(new Vector3(1.5f, 0f, 0f), Space.Self);
                    SpriteText sp = bottomTextGO.GetComponent<SpriteText>();
                    sp.maxWidth = 28.3f;
                }
            }

        }


        void OnContinue()
        {

            PlaySoundById(UISound.BACK_SOUND);

            // Copies the previous scene into the helper before leaving, and an empty NEXT_SCENE
            // falls back to the main menu.
            SnowboardMenuHelper.Instance.CongratsHandlerHelper.PREV_SCENE = SnowboardMenuHelper.Instance.KEY_PREV_SCENE;

            if (string.IsNullOrEmpty(SnowboardMenuHelper.Instance.CongratsHandlerHelper.NEXT_SCENE))
                SnowboardMenuHelper.Instance.CongratsHandlerHelper.NEXT_SCENE = SnowboardConst.MAIN_MENU;
            StartCoroutine(LoadLevelByName(SnowboardMenuHelper.Instance.CongratsHandlerHelper.NEXT_SCENE, true));
        }

        protected override void OnEnableImpl()
        {
            EldaDor.LegacyInput.RRInput_Old.Instance.BindNavigateEvent(OnChangeNavigation);
            EldaDor.LegacyInput.RRInput_Old.Instance.BindOkEvent(OnItemSelect);
        }

        protected override void OnDisableImpl()
        {
            // Unbinding is skipped while the application is quitting; otherwise each handler bound
            // in OnEnableImpl is removed again.
            if (RRWorldInfo.ApplicationQuitting == false)
            {
                EldaDor.LegacyInput.RRInput_Old.Instance.UnbindNavigateEvent(OnChangeNavigation);
                EldaDor.LegacyInput.RRInput_Old.Instance.UnbindOkEvent(OnItemSelect);
            }

        }

        void OnItemSelect(ref eInputEvent evt)
        {
            // An event already flagged dirty is ignored, so no callback fires for it.
            if (evt.isDirty)
                return;

            if (CanUseCaurrentNav && CanBeActiveNav())
            {
                // SendMessage calls the method named by the current nav entry's CallBack on this
                // GameObject.
                SendMessage(currentNav.CallBack);
            }
        }

        void OnChangeNavigation(RRInput_Old.eInputNavigation direction, ref eInputEvent evt)
        {
            if (CanUseCaurrentNav && CanBeActiveNav())
            {
                // When a neighbour exists in that direction, the old owner loses its highlight
                // before the new one gains it; otherwise the selection stays and the miss is
                // logged.
                UIButtonNavigation nav = GetNavigationObject(currentNav.owner, direction);

                if (nav != null)
                {
                    SetUIControlState(currentNav.owner, false);
                    currentNav = nav;
                    SetUIControlState(currentNav.owner, true);
                }
                else
                {
                    Debug.Log("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
                }

            }
        }




    }
}
