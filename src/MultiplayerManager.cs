/*
 * Connects the game to Nextpeer tournaments on Android and iPhone only and tracks one opponent per
 * match. Start registers the tournament callbacks, and TournamentWillStart picks a level from the
 * tournament seed and raises TournamentStartCallback. During play, status updates record the
 * opponent and whether they left, and a Finished packet from the other side marks them finished.
 * LevelFinished sends that packet for this player, and IsTournamentFinished combines both. Restart
 * clears these flags for a new match.
 */
using UnityEngine;

class MultiplayerManager : Singleton<MultiplayerManager>
{
	public event System.Action<uint> TournamentStartCallback;
	public event System.Action<NPTournamentStatusInfo> ReceivedTournamentStatusCallback;
	bool infoReceived;

	void Start()
	{
		var gameKey = "YOUR_NEXTPEER_GAME_KEY";
		
		if(Application.platform == RuntimePlatform.Android ||
		       Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Nextpeer.Init(gameKey);
			Nextpeer.WillTournamentStartWithDetails += TournamentWillStart;
			Nextpeer.DidTournamentStartWithDetails += TournamentStart;
			Nextpeer.DidTournamentEnd += TournamentEnd;
			Nextpeer.DidReceiveTournamentResults += TournamentEndResults;
			Nextpeer.DidReceiveTournamentStatus += TournamentStatusUpdate;

			Nextpeer.DidReceiveTournamentCustomMessage += InfoReceived;
			
			// Only LaunchDashboard checks this flag; the other methods call Nextpeer directly.
			multiplayerEnabled = true;
		}
		else
		{
			multiplayerEnabled = false;
		}
	}

	private bool multiplayerEnabled;
	public bool IsInitialized { get { return multiplayerEnabled; } }

	private bool isInMultiplayerGame;
	public bool IsInMultiplayerGame
	{
		get { return isInMultiplayerGame; }
		set { isInMultiplayerGame = value; }
	}

	internal void LaunchDashboard()
	{
		if (multiplayerEnabled)
		{
			Nextpeer.LaunchDashboard();
		}
	}

	NPTournamentPlayerResults otherPlayer;
	private bool otherPlayerFinished;
	private bool isFinished;
	private float timeSinceLastResponse = 0.0f;
	private bool otherPlayerLeft = false;
	public bool OtherPlayerLeft { get { return otherPlayerLeft; } }

	internal void Restart()
	{
		infoReceived = false;
		isInMultiplayerGame = true;
		otherPlayerFinished = false;
		isFinished = false;
		otherPlayerLeft = false;
		timeSinceLastResponse = 0.0f;
	}

	internal void ReportScore(uint score)
	{
		if (Nextpeer.IsCurrentlyInTournament())
		{
			Nextpeer.ReportScoreForCurrentTournament(score);
		}
	}
	
	internal bool IsTournamentFinished()
	{
		// Needs this player's LevelFinished call and either a bot opponent or an opponent marked
		// finished, whether by packet or by leaving.
		return isFinished && (otherPlayer.Player.PlayerIsBot || otherPlayerFinished);
	}

	internal void LevelFinished(uint score)
	{
		print ("Level finished");
		if (Nextpeer.IsCurrentlyInTournament())
		{
			// A first byte of Finished is the signal that InfoReceived checks on the other side.
			byte[] finishedMessage = new []{ (byte)PacketInfoType.Finished, (byte)0 };
			Nextpeer.PushDataToOtherPlayers(finishedMessage);
		}

		isFinished = true;
	}

	void InfoReceived(NPTournamentCustomMessageContainer message)
	{
		byte[] data = message.Message;
		// Only the first byte is inspected, and any other packet type is ignored.
		if (data[0] == (byte)PacketInfoType.Finished)
		{
			otherPlayerFinished = true;
		}
	}

	void TournamentStatusUpdate(NPTournamentStatusInfo info)
	{
		for (int i = 0; i < info.SortedResults.Length; i++)
		{
			if (info.SortedResults[i].Player.IsCurrentUser == false)
			{
				// The first non-current player seen after Restart is kept as the opponent; later
				// updates only refresh the left and finished flags.
				if (!infoReceived)
				{
					otherPlayer = info.SortedResults[i];
				}
				infoReceived = true;
				if (info.SortedResults[i].IsStillPlaying == false || info.SortedResults[i].DidForfeit)
				{
					otherPlayerLeft = true;
					otherPlayerFinished = true;
				}
			}
		}

		// Any status update counts as a response and resets the timer that Update advances.
		timeSinceLastResponse = 0.0f;
	}

	internal void FinishTournament(uint score)
	{
		Nextpeer.ReportControlledTournamentOverWithScore(score);
	}

	internal void RageQuit()
	{
		Nextpeer.ReportControlledTournamentOverWithScore(0);
	}

	void TournamentWillStart(NPTournamentStartDataContainer data)
	{
		// seed % 18 is 0 to 17, and adding 12 gives 12 to 29; for example, seed 40 gives 4 + 12 =
		// 16.
		uint randomLevel = ((data.TournamentRandomSeed % 18) + 12); // level 13-30 inclusive
		print ("TournamentWillStart\nLoading Level " + randomLevel);

		if (TournamentStartCallback != null)
		{
			TournamentStartCallback(randomLevel);
		}
	}
	
	void TournamentStart(NPTournamentStartDataContainer data)
	{
		print ("TournamentStart");
	}

	void TournamentEnd()
	{
		print ("TournamentEnd");
		// Leaves the current scene for MainMenu whenever Nextpeer reports that the tournament is
		// over.
		Application.LoadLevel("MainMenu");
	}

	void TournamentEndResults(NPTournamentEndDataContainer data)
	{
		print ("TournamentEndResults");
	}

	void Update()
	{
		timeSinceLastResponse += Time.deltaTime;
	}
}
