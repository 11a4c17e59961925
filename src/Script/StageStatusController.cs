/*
 * Sits on each stage entry. It hides the entry when stages are off; otherwise it unlocks the play
 * button once the previous stage has a positive score and shows stars for this stage's own score.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StageStatusController : MonoBehaviour
{
    public GameObject starObject;
    public Sprite[] starImages;

    private void Start() {
        if (GameManager.manager.config.isStageOn) {
            ShowButtons();
        } else {
            gameObject.SetActive(false);
        }
    }

    // Make Button Playable
    private void ShowButtons() {
        Button stagePlayButton = gameObject.GetComponentInChildren<Button>();
        string objName = gameObject.name;
        // The number in the object name picks the stage; for example, Stage3 reads scores[2] to
        // unlock and scores[3] for stars. LaunchController sets scores[0] to 1 so that Stage1
        // starts unlocked.
        int stage = Int32.Parse(objName.Replace("Stage", ""));
        if (GameManager.manager.GetScore(stage-1) > 0) {
            stagePlayButton.interactable = true;
            int score = GameManager.manager.GetScore(stage);
            ShowStars(score);
        } else {
            stagePlayButton.interactable = false;
        }
    }

    // Show Result Stars
    private void ShowStars(int score) {
        foreach (Image star in starObject.GetComponentsInChildren<Image>()) {
            // A star is lit when its number is at most the score, so a score of 2 lights Star1 and
            // Star2; starImages[0] is the unlit sprite and [1] the lit one.
            int num = Int32.Parse(star.name.Replace("Star", ""));
            if (num <= score) {
                star.sprite = starImages[1]; 
            } else {
                star.sprite = starImages[0]; 
            }
        }
        starObject.SetActive(true);
    }
}
