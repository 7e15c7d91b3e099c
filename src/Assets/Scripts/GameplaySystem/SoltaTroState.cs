using System.Collections.Generic;

namespace TelneFen
{
	/// <summary>
	/// The state of a game, a component beside the game on its prefab. On a network client the server's timer, start and end are replicated to it.
	/// </summary>
	public class SoltaTroState : RRReplicatedBehaviour
	{
		List<RRPlayerState> playerStates = new List<RRPlayerState>();

		public bool MatchInProgress = false;
		[RRNetworkReplicated(true)]
		public bool GameOver = false;
		public bool GameExiting = false;
		public bool GamePaused = false;
		[RRNetworkReplicated(true)]
		public bool TimeRunOut = false;
		[RRNetworkReplicated(true)]
		public bool GameStartUnlock = false;
		[RRNetworkReplicated]
		public double TimeRemaining = 0;

		public List<RRPlayerState> PlayerStates
		{
			get { return playerStates; }
		}

		//Every player has loaded and is ready to play
		public bool AllPlayersReady
		{
			get
			{
				if (playerStates.Count == 0)
				{
					return false;
				}
				foreach (RRPlayerState playerState in playerStates)
				{
					if (playerState == null || !playerState.isReadyToPlay)
					{
						return false;
					}
				}
				return true;
			}
		}

		protected virtual void Start()
		{
			SoltaTro game = GetComponent<SoltaTro>();
			if (WorldInfo.NetMode == eNetworkMode.Client && (game == null || !game.IsReplay))
			{
				NetAuthority = eNetworkAuthority.SimulatedProxy;
			}
			else
			{
				NetAuthority = eNetworkAuthority.Owner;
			}
		}

		//The HUD counts the start down from this many seconds (3, 2, 1, GO)
		const float START_COUNTDOWN_SECONDS = 4f;
		bool startCountdownBegun = false;
		bool serverUnlockFollowed = false;
		bool serverEndFollowed = false;

		//Once every player is ready to play (he skipped the intro or it ended), the intro ends on each player's HUD and
		//the start countdown runs, on the server and on a client alike; at its end the server's game unlocks the input and
		//starts its time limit
		protected override void Update()
		{
			base.Update();
			SoltaTro game = GetComponent<SoltaTro>();
			if (game == null || game.IsReplay || !MatchInProgress)
			{
				return;
			}
			if (!startCountdownBegun && AllPlayersReady)
			{
				startCountdownBegun = true;
				foreach (RRController controller in game.Controllers)
				{
					if (controller.HUD != null && controller.HUD.isHUDCinematic)
					{
						controller.HUD.SkipCinematic();
					}
				}
				game.BeginStartCountdownGameTimer(START_COUNTDOWN_SECONDS);
			}
			if (NetAuthority == eNetworkAuthority.SimulatedProxy)
			{
				FollowServer(game);
			}
		}

		//A client's game does what the server's replicated start and end say: it unlocks the input as the server's
		//countdown ends, and ends as the server's game ends (by its time limit or with every player finished)
		void FollowServer(SoltaTro game)
		{
			if (GameStartUnlock && !serverUnlockFollowed)
			{
				serverUnlockFollowed = true;
				foreach (RRPlayerState playerState in playerStates)
				{
					if (playerState.Controller != null)
					{
						playerState.Controller.UnlockInput();
					}
				}
			}
			if (GameOver && !serverEndFollowed)
			{
				serverEndFollowed = true;
				if (TimeRunOut)
				{
					game.GameTimeOver();
				}
				else
				{
					game.EndGame();
				}
			}
		}
	}
}
