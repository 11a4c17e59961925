/*
 * Holds one participant's info text, turn and foul counters and collected ball numbers.
 * MainController reads the counters for panel text, foul limits and stage stars. The info stays
 * empty until the client's 9901 message sets it, and ConnectionController treats a non-empty value
 * as a finished connection.
 */
using System.Collections.Generic;

public class Player
{
    private string name;
    private string info;
    private int turns;
    private int fouls;
    private List<int> collectedBalls = new List<int>();

    public Player(string username)
    {
        this.name = username;
        this.info = "";
        this.turns = 0;
        this.fouls = 0;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetInfo(string infoData)
    {
        this.info = infoData;
    }

    public string GetInfo()
    {
        return this.info;
    }

    public void AddTurn()
    {
        this.turns++;
    }

    public int GetTurns()
    {
        return this.turns;
    }

    public void AddFoul()
    {
        this.fouls++;
    }

    public int GetFoul()
    {
        return this.fouls;
    }

    public void Collect(int number)
    {
        this.collectedBalls.Add(number);
    }

    public string GetBalls()
    {
        string s = "";
        foreach(int i in collectedBalls)
        {
            // Each number is followed by a space; for example, collecting 1 and then 3 gives "1 3
            // ".
            s += i + " ";
        }
        return s;
    }
}
