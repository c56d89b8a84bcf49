// Stand-in for the Nextpeer multiplayer plug-in (a game server, not rebuilt). LaunchDashboard starts
// a tournament with a random seed; reporting it over sends the results and ends it. The events are
// plain delegates, so the host can raise them for the other player (a status, a message).
using System;
using UnityEngine;

public struct NPTournamentPlayer
{
	public bool IsCurrentUser;
	public bool PlayerIsBot;
}

public struct NPTournamentPlayerResults
{
	public NPTournamentPlayer Player;
	public bool IsStillPlaying;
	public bool DidForfeit;
}

public struct NPTournamentStatusInfo
{
	public NPTournamentPlayerResults[] SortedResults;
}

public struct NPTournamentCustomMessageContainer
{
	public byte[] Message;
}

public struct NPTournamentStartDataContainer
{
	public uint TournamentRandomSeed;
}

public struct NPTournamentEndDataContainer
{
}

public static class Nextpeer
{
	public static Action<NPTournamentStartDataContainer> WillTournamentStartWithDetails, DidTournamentStartWithDetails;
	public static Action DidTournamentEnd;
	public static Action<NPTournamentEndDataContainer> DidReceiveTournamentResults;
	public static Action<NPTournamentStatusInfo> DidReceiveTournamentStatus;
	public static Action<NPTournamentCustomMessageContainer> DidReceiveTournamentCustomMessage;
	static bool initialized, inTournament;
	static System.Random random = new System.Random();

	public static void Init(string gameKey) { initialized = true; }

	public static void LaunchDashboard()
	{
		if (!initialized) return;
		NPTournamentStartDataContainer data = new NPTournamentStartDataContainer { TournamentRandomSeed = (uint)random.Next() };
		Debug.Log("Nextpeer: tournament starts, seed " + data.TournamentRandomSeed);
		inTournament = true;
		if (WillTournamentStartWithDetails != null) WillTournamentStartWithDetails(data);
		if (DidTournamentStartWithDetails != null) DidTournamentStartWithDetails(data);
	}

	public static bool IsCurrentlyInTournament() { return inTournament; }

	public static void ReportScoreForCurrentTournament(uint score) { Debug.Log("Nextpeer: score " + score); }

	public static void PushDataToOtherPlayers(byte[] data) { Debug.Log("Nextpeer: sent " + BitConverter.ToString(data)); }

	public static void ReportControlledTournamentOverWithScore(uint score)
	{
		if (!inTournament) return;
		inTournament = false;
		Debug.Log("Nextpeer: tournament over, score " + score);
		if (DidReceiveTournamentResults != null) DidReceiveTournamentResults(new NPTournamentEndDataContainer());
		if (DidTournamentEnd != null) DidTournamentEnd();
	}
}
