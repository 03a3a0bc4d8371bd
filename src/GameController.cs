/*
 * Keeps the game state, a restart lock counter and a table of simulation stats in static fields
 * shared by every caller.
 */
using System.Collections.Generic;

/// <summary>
/// The game's state, the restart lock and the simulation totals gathered between pauses.
/// </summary>
public static class GameController
{
    private static readonly Dictionary<string, int> s_simStats = new Dictionary<string, int>();
    private static GameState s_state = GameState.Loading;
    /// <summary>
    /// A counter rather than a flag: each LockRestart needs its own UnlockRestart, and restart
    /// stays locked while any lock remains.
    /// </summary>
    private static int s_restartLocks;

    public static bool RestartLocked { get { return s_restartLocks > 0; } }

    public static void SetGameState(GameState state) { s_state = state; }

    public static bool HasGameState(GameState state) { return s_state == state; }

    public static void LockRestart() { s_restartLocks++; }

    public static void UnlockRestart()
    {
        // The guard keeps the count from going below zero when unlocks outnumber locks.
        if (s_restartLocks > 0) s_restartLocks--;
    }

    public static int GetSimStatValue(string stat)
    {
        int value;
        // Stats never set read as 0.
        return s_simStats.TryGetValue(stat, out value) ? value : 0;
    }

    public static void SetSimStat(string stat, int value) { s_simStats[stat] = value; }
}
