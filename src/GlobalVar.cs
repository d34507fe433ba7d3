/*
 * Holds game-wide state in one lazily created instance: the round settings, the input flag that
 * Player polls, and twelve affinity counters. Game raises those counters in symmetric pairs and
 * Scoreboard reads them. Because the instance sits in a static field, it persists across scene
 * loads.
 */
using UnityEngine;

public class GlobalVar
{

    static GlobalVar instance;

    #region Static properties

    public static GlobalVar Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GlobalVar();
            }

            return instance;
        }
    }

    public int P1AfinityToP2 = 0;
    public int P1AfinityToP3 = 0;
    public int P1AfinityToP4 = 0;
    public int P2AfinityToP1 = 0;
    public int P2AfinityToP3 = 0;
    public int P2AfinityToP4 = 0;
    public int P3AfinityToP1 = 0;
    public int P3AfinityToP2 = 0;
    public int P3AfinityToP4 = 0;
    public int P4AfinityToP1 = 0;
    public int P4AfinityToP2 = 0;
    public int P4AfinityToP3 = 0;

    public bool isInputAuth = true;

    public readonly int RoundTime = 30;
    public readonly int RoundCap = 10;
    /// <summary>
    /// The menu buttons set this to 5, 10 or 15 before the game scene loads.
    /// </summary>
    public int RoundNumber = 3;

    #endregion

    private GlobalVar()
    {
        
    }

    public void NewGame()
    {
        InitAfinities();
        // Locks input until a round's listening phase ends.
        isInputAuth = false;
    }

    public void InitAfinities()
    {
        P1AfinityToP2 = 0;
        P1AfinityToP3 = 0;
        P1AfinityToP4 = 0;
        P2AfinityToP1 = 0;
        P2AfinityToP3 = 0;
        P2AfinityToP4 = 0;
        P3AfinityToP1 = 0;
        P3AfinityToP2 = 0;
        P3AfinityToP4 = 0;
        P4AfinityToP1 = 0;
        P4AfinityToP2 = 0;
        P4AfinityToP3 = 0;
    }
}
