using System.Collections.Generic;

public class StoredStats
{
    /// <summary>
    /// The order matches the overlay's label and slider order. The names are also the keys of each
    /// character's stats dictionary.
    /// </summary>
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
