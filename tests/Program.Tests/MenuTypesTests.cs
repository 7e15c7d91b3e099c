using System;
using System.IO;
using System.Linq;
using EldaDor.UI;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
	// The pause menu's setting buttons and the menu screens' shared state.
	public class MenuTypesTests
	{
		public MenuTypesTests()
		{
			PlayerLoop.Reset();
			Environment.SetEnvironmentVariable("PROGRAM_DATA", Path.Combine(Path.GetTempPath(), "menutypes-" + Guid.NewGuid().ToString("N")));
			PlayerPrefs.Reload();
		}

		class OptionTarget : MonoBehaviour
		{
			public int Calls;

			void NextOpacity()
			{
				Calls++;
			}
		}

		// The pause menu's opacity button as SkatingInGameOption sets it up: a state child per opacity level.
		static UIButtonExtPauseMenu NewOpacityButton(OptionTarget target, out GameObject buttonGO)
		{
			buttonGO = new GameObject("3_OPACITY");
			buttonGO.AddComponent<UIButton>();
			UIButtonExtPauseMenu gesture = buttonGO.AddComponent<UIButtonExtPauseMenu>();
			foreach (string state in new[] { "LOW", "MED", "HIGH", "MAX" })
			{
				GameObject child = new GameObject(state);
				child.transform.parent = buttonGO.transform;
				child.AddComponent<SpriteText>().Text = state;
				gesture.AddState(state);
			}
			gesture.scriptTocall = target;
			gesture.methodTocall = "NextOpacity";
			return gesture;
		}

		static string[] Shown(GameObject buttonGO)
		{
			return buttonGO.GetComponentsInChildren<SpriteText>().Where(t => !t.IsHidden()).Select(t => t.Text).ToArray();
		}

		[Fact]
		public void PauseMenuSettingButtonCyclesItsStatesOnATapAndAppliesTheSetting()
		{
			OptionTarget target = new GameObject("IngameOption").AddComponent<OptionTarget>();
			GameObject buttonGO;
			UIButtonExtPauseMenu gesture = NewOpacityButton(target, out buttonGO);
			gesture.SetCurrentIndex(2);
			Assert.Equal(new[] { "HIGH" }, Shown(buttonGO));

			Assert.True(buttonGO.GetComponent<UIButton>().Tap());
			Assert.Equal(new[] { "MAX" }, Shown(buttonGO));
			Assert.Equal(1, target.Calls);

			gesture.NextItem();
			Assert.Equal(new[] { "LOW" }, Shown(buttonGO));
			Assert.Equal(2, target.Calls);
		}

		[Fact]
		public void ForcingAPauseMenuStateDoesNotApplyTheSetting()
		{
			OptionTarget target = new GameObject("IngameOption").AddComponent<OptionTarget>();
			GameObject buttonGO;
			UIButtonExtPauseMenu gesture = NewOpacityButton(target, out buttonGO);
			gesture.SetCurrentIndex(1);

			gesture.SetToggleState(0);
			Assert.Equal(new[] { "LOW" }, Shown(buttonGO));
			Assert.Equal(0, target.Calls);
		}

		[Fact]
		public void BoardButtonOfTheResultsOpensTheCharacterRoomOnTheBoardsPage()
		{
			SnowboardMenuHelper.Instance.CharacterRoomHandlerHelper = new CharacterRoomHandlerHelper();
			Assert.Equal(CharacterRoomHandler.LockerRoomState.Character, SnowboardMenuHelper.Instance.CharacterRoomHandlerHelper.LOCKER_ROOM_STATE);

			CharacterRoomHandler.ForceBoardState();
			Assert.Equal(CharacterRoomHandler.LockerRoomState.Board, SnowboardMenuHelper.Instance.CharacterRoomHandlerHelper.LOCKER_ROOM_STATE);
		}
	}
}
