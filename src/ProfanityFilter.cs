/*
 * Queues requests to sanitize player names and sends them one at a time to the PS4 word filter,
 * then writes each result back into the requesting Stats. Update sends the head of the queue when
 * nothing is in flight. The OnCommentSanitized callback applies the result to that head, removes
 * it and clears the busy flag, so requests finish in first-in, first-out order. On other platforms
 * requests are queued but never sent.
 */
using UnityEngine;
using System.Collections.Generic;
using Sony.NP;
using Assets.Scripts.Enumerations;
using Assets.Scripts.Helpers;
using Sony.NP.Messages;

public class ProfanityFilter : Singleton<ProfanityFilter> 
{
    private List<WordfilterRequest> wordFilterRequests = new List<WordfilterRequest>();
    /// <summary>
    /// True from sending a request until its callback arrives, so only one request is in flight at
    /// a time.
    /// </summary>
    private bool busy = false;

    #region Initialization

    void Awake()
    {
        if (Application.platform == RuntimePlatform.PS4)
        {
            WordFilter.OnCommentSanitized += OnPlayerNameSanitized;
        }
    }

    #endregion

    #region Requests

    public void SanitizePlayerName(Stats playerStats)
    {
        WordfilterRequest request = new WordfilterRequest();
        request.type = RequestType.PlayerName;
        request.playerStats = playerStats;
        wordFilterRequests.Add(request);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Assumes the result belongs to the head of the queue. It clears busy even when the queue is
    /// empty, so the next Update can send again.
    /// </summary>
    private void OnPlayerNameSanitized(PluginMessage msg)
    {
        WordFilter.FilteredComment msgResult = WordFilter.GetResult();

        if (wordFilterRequests.Count > 0)
        {
            if (wordFilterRequests[0].playerStats != null)
            {
                wordFilterRequests[0].playerStats.SetSantizedPlayerName(msgResult.comment);
            }

            wordFilterRequests.RemoveAt(0);
        }

        busy = false;
    }

    #endregion

    #region Updates

	void Update()
	{
        if (wordFilterRequests.Count > 0 && Application.platform == RuntimePlatform.PS4 && !busy)
        {
            // The head stays in the queue until the callback removes it.
            WordFilter.SanitizeComment(wordFilterRequests[0].playerStats.PlayerName);
            busy = true;
        }
	}

    #endregion

    private enum RequestType
    {
        PlayerName
    }

    private struct WordfilterRequest
    {
        public RequestType type;
        public Stats playerStats;
    }
}
