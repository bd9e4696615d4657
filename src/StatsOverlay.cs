/*
 * Loads per-character stats JSON from Resources once in Awake. ShowStats shows the overlay and
 * fills one label and one slider per stat of the entry at charIndex, dividing each value by its
 * maximum. Example: a value of 7 with a maximum of 10 sets the slider to 0.7.
 */
using UnityEngine;
using Newtonsoft.Json;

public class StatsOverlay : MonoBehaviour 
{
    public const string STORED_STAT_JSON_PATH = "StoredStats";

	[SerializeField] private GameObject statsOverlay;
	[SerializeField] private UILabel[] statLabels;
	[SerializeField] private UISlider[] statValueLabels;
	[SerializeField] private float[] MaximumStatValue;
    private StoredStats stats;

    void Awake()
    {
        TextAsset json = Resources.Load(STORED_STAT_JSON_PATH) as TextAsset;
        stats = JsonConvert.DeserializeObject<StoredStats>(json.text);
    }

	public void ShowStats(int charIndex)
	{
		NGUITools.SetActive(statsOverlay, true);

        var statSet = stats.stats[charIndex].stats;
        // The loop runs over the character's stat count, so the label, slider and maximum arrays
        // and STAT_NAMES need at least that many entries, and every name must be a key in the stat
        // dictionary.
        for(int i=0;i<statSet.Count;i++)
        {
            statLabels[i].text = StoredStats.STAT_NAMES[i];
            statValueLabels[i].value = statSet[StoredStats.STAT_NAMES[i]]/MaximumStatValue[i];
        }
	}
	
	public void HideStats()
	{
		NGUITools.SetActive(statsOverlay, false);
	}
}
