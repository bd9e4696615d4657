/*
 * Describes the stats JSON shape: a list of blocks, each with a character name and a dictionary
 * keyed by the names in STAT_NAMES. Each index constant matches its name's position in the list,
 * from TOP_SPEED_INDEX 0 for Speed to BOOST_INDEX 5 for Boost.
 */
using System.Collections.Generic;

public class StoredStats
{
    public const int TOP_SPEED_INDEX = 0, JUMP_INDEX = 1, RECOVERY_INDEX = 2, FLIP_SPEED_INDEX = 3, LANDING_INDEX = 4, BOOST_INDEX = 5;

    public static readonly List<string> STAT_NAMES = new List<string>(new string[]{
        "Speed",
        "Jump",
        "Recovery",
        "Flip Speed",
        "Landing",
        "Boost"});

    public List<StoredStatBlock> stats { get; set; }

    public class StoredStatBlock
    {
        public string charName;
        public Dictionary<string,int> stats;
    }
}
