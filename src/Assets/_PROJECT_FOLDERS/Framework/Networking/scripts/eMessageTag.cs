namespace TelneFen
{
	public enum eMessageTag
	{
		start_game,
		count_down,
		timer_update,
		transform_update,
		heartbeat,
		pause_game,
		resume_game,
		end_game,
		quit_game,
		skip_intro,
		replay_done,
		disconnect_user
	}
}
