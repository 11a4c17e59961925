/*
 * Scene-wide singleton: Awake publishes the instance in the static manager field. Every other
 * script reads it for the config, team, chosen resolution, state, speed, mode, test level and
 * seven per-stage scores. Scores only ever rise, and GetCurrentScore weights stages 1 to 6 into a
 * total capped at 100.
 */
using UnityEngine;

public class GameManager : MonoBehaviour 
{
    public static GameManager manager;
    public Config config;
    public Team team;

    private Resolution resolution;
    private State currentState;
    private Speed playSpeed;
    /// <summary>
    /// Per-stage weights. Index 0 has weight 0, so scores[0], which unlocks stage 1, never counts
    /// toward the total.
    /// </summary>
    private readonly int[] points = {0, 5, 5, 5, 5, 6, 6};
    private int[] scores = new int[7];
    private int mode;
    private bool isDebug;
    private int testLevel;

    private void Awake() {
        manager = this;
    }

    private void Start() {
        // Uses empty strings rather than the struct default of null, so later Length and != ""
        // checks have a value to test.
        manager.team = new Team("", "");
    }
    
    // Input Screen Resolution
    public void SetResolution(int option) {
        // Options outside 0 to 3 keep the previous resolution; before any call it is the
        // zero-valued struct.
        switch (option) {
            case 0:
                resolution = new Resolution(1600, 900, true);
                break;
            case 1:
                resolution = new Resolution(1280, 720, false);
                break;
            case 2:
                resolution = new Resolution(1024, 576, false);
                break;
            case 3:
                resolution = new Resolution(800, 450, false);
                break;
        }
    }

    // Return Current Screen Resolution
    public Resolution GetResolution() {
        return resolution;
    }

    // Input Current State
    public void SetCurrentState(State state) {
        currentState = state;
    }
    
    // Get Current State
    public State GetCurrentState() {
        return currentState;
    }

    public void SetPlaySpeed(Speed speed) {
        playSpeed = speed;
    }

    public Speed GetPlaySpeed() {
        return this.playSpeed;
    }

    // Save Current Score
    public void SetScore(int stage, int score) {
        // Keeps the best score per stage; an index outside 0 to 6 throws IndexOutOfRangeException.
        if (scores[stage] < score) {
            scores[stage] = score;
        }
    }

    // Get Score
    public int GetScore(int stage) {
        return scores[stage];
    }

    public int[] GetScores() {
        // Returns the array itself, so callers see and can change the stored scores.
        return scores;
    }

    // Get Total Score
    public int GetCurrentScore() {
        // Sums weight times score for stages 1 to 6 and rounds 96 or more up to 100; for example,
        // 3 stars on every stage gives 3*(5*4+6*2)=96, reported as 100.
        int count = 0;
        for (int i=1; i<points.Length; ++i) {
            count += points[i]*scores[i];
        }
        if (count >= 96) {
            count = 100;
        }
        return count;
    }

    // Save Mode
    public void SetMode(int mode) {
        this.mode = mode;
    }
    
    // Get Mode
    public int GetMode() {
        return this.mode;
    }

    // Apply Debug Option
    public void SetDebug() {
        // Flips the flag on each call rather than setting it.
        isDebug = !isDebug;
    }

    // Get Debug Option
    public bool GetDebug() {
        return isDebug;
    }

    // Input Test Number
    public void SetTestLevel(int num) {
        testLevel = num;
    }

    // Get Test Number
    public int GetTestLevel() {
        return testLevel;
    }
}
