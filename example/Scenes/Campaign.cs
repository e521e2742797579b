using UnityEngine;

public static partial class Scenes
{
    /// <summary>The root objects of the Campaign scene; with no level chosen in the menu, the first, offline, as the menu writes it.</summary>
    public static void Campaign()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("Selected Map")))
        {
            PlayerPrefs.SetString("Selected Map", "Campaign-A-Level-01");
            PlayerPrefs.SetString("OfflineMode", "True");
        }

        MatchScene<CampaignMatchManager>();
    }
}
