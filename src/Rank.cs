/*
 * Derives the player's rank and the progress toward the next rank from the platform score, using
 * floor(0.11 × √score). Both properties return 0 when the stats are unavailable.
 */
using UnityEngine;
using Assets.Scripts.Enumerations;
using Assets.Scripts.General;

public static class Rank
{
    public static int CurrentRank
    {
        get
        {
            if (StatsManager.Instance != null && StatsManager.Instance.StatsPlatform != null)
            {
                // A score of 10000 gives √10000 = 100 and 0.11 × 100 = 11, so the rank is 11.
                // Scores below about 83 give rank 0, which is reported as 1.
                var exactRank = 0.11f * Mathf.Sqrt(StatsManager.Instance.StatsPlatform.Score);
                int rank = Mathf.FloorToInt(exactRank);

                if (rank < 1)
                    rank = 1;

                return rank;
            }

            return 0;
        }
    }

    public static float Progress
    {
        get
        {
            if (StatsManager.Instance != null && StatsManager.Instance.StatsPlatform != null)
            {
                var exactRank = 0.11f * Mathf.Sqrt(StatsManager.Instance.StatsPlatform.Score);
                int rank = Mathf.FloorToInt(exactRank);
                float progress = exactRank - rank;

                // Ranks 0 and 1 both show as rank 1, so their progress is split in half: rank 0
                // maps to 0–0.5 and rank 1 maps to 0.5–1. A score of 2500 gives 5.5, so the rank
                // is 5 with progress 0.5.
                if (rank == 0)
                {
                    progress *= 0.5f;
                }

                if (rank == 1)
                {
                    progress = (progress * 0.5f) + 0.5f;
                }

                return progress;
            }

            return 0;
        }
    }
}
