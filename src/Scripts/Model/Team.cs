/// <summary>
/// Team ID and token pair; SetTeam changes the struct in place, so it must be called on the stored
/// field, not a copy.
/// </summary>
public struct Team 
{
    public string teamId;
    public string teamToken;

    public Team(string teamId, string teamToken) {
        this.teamId = teamId;
        this.teamToken = teamToken;
    }

    public void SetTeam(string teamId, string teamToken) {
        this.teamId = teamId;
        this.teamToken = teamToken;
    }
}
