namespace EldaDor.UI
{
	// The character room (the CHARA_MOD scene, not in this source): what other screens ask of it.
	public class CharacterRoomHandler
	{
		// The page the character room shows: the riders or the boards.
		public enum LockerRoomState
		{
			Character,
			Board
		}

		// Makes the character room open on the boards page the next time it is shown.
		public static void ForceBoardState()
		{
			SnowboardMenuHelper.Instance.CharacterRoomHandlerHelper.LOCKER_ROOM_STATE = LockerRoomState.Board;
		}
	}
}
