/*
 * Value type holding launch settings. The constructor sets the flags and clears the connection
 * strings and dates, which SetOnline and SetLimit fill in afterwards. As Config is a struct, these
 * setters change only the instance they are called on, so they must be called through the stored
 * field, not a copy.
 */
using System;

public struct Config
{
    public bool isStageOn;
    public int difficulty;
    public bool isOnline;
    public string apiUrl;
    public string adminToken;
    public string contestId;
    public string leagueId;
    public string leagueId2;
    public bool isNPC;
    public bool isLimited;
    public DateTime startDate;
    public DateTime endDate;

    public Config(bool isStageOn, int difficulty, bool isOnline, bool isNPC, bool isLimited) {
        this.isStageOn = isStageOn;
        this.difficulty = difficulty;
        this.isOnline = isOnline;
        this.isNPC = isNPC;
        this.isLimited = isLimited;
        apiUrl = "";
        adminToken = "";
        contestId = "";
        leagueId = "";
        leagueId2 = "";
        // These fixed dates remain until SetLimit replaces them, which LoadConfig does only when
        // the limit is on.
        startDate = DateTime.Parse("1900-01-01");
        endDate = DateTime.Parse("1900-01-01");
    }

    /// <summary>
    /// leagueId2 is not set here and stays empty.
    /// </summary>
    public void SetOnline(string apiUrl, string adminToken, string contestId, string leagueId) {
        this.apiUrl = apiUrl;
        this.adminToken = adminToken;
        this.contestId = contestId;
        this.leagueId = leagueId;
    }

    public void SetLimit(DateTime startDate, DateTime endDate) {
        this.startDate = startDate;
        this.endDate = endDate;
    }
}
