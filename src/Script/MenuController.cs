/*
 * Main-menu behaviour: applies the resolution chosen at launch, shows the weighted total score and
 * the team ID, and turns button clicks into scene changes through a SceneController or into a
 * score upload through OnlineController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuController : MonoBehaviour
{
    public GameObject scoreBall;
    public GameObject sendButton;
    public Text teamIdText;
    public Text sendResult;

    private SceneController sceneCtrl;

    private void Awake() {
        // Runs in Awake, so the resolution stored on the launch screen is applied before Start
        // fills in the labels.
        Resolution resolution = GameManager.manager.GetResolution();
        Screen.SetResolution(resolution.width, resolution.height, resolution.isFull);
    }

    // Start is called before the first frame update
    void Start()
    {
        scoreBall.GetComponentInChildren<Text>().text = GameManager.manager.GetCurrentScore().ToString();
        // An ID of three characters or fewer, including the empty default, leaves the label
        // unchanged.
        if (GameManager.manager.team.teamId.Length > 3) {
            teamIdText.text = "Team ID: " + GameManager.manager.team.teamId;
        }
        GameManager.manager.SetCurrentState(State.main);
        sceneCtrl = new SceneController("Main");
    }

    // Click Event: View Tutorial
    public void ClickTutorialButton() {
        sceneCtrl.ChangeToTutorial(); 
    }

    // Click Event: Stage ? Button
    public void ClickStageButton(int select) {
        // ChangeToPlay calls SetMode too, so the same mode is stored twice.
        GameManager.manager.SetMode(select);
        sceneCtrl.ChangeToPlay(select);
    }

    // Click Event: 교육생 Button
    public void ClickCompetitionButton() {
        // Mode 0 goes through ChangeToPlay, which stores it in GameManager before loading the play
        // scene.
        sceneCtrl.ChangeToPlay(0);
    }

    // Click Event: Exit Game
    public void ClickExitButton() {
        sceneCtrl.ExitGame();
    }

    // Click Event: Send Score 
    public void ClickSendScoreButton() {
        // ScoreRegister is a blocking request; the button is hidden for the call and shown again
        // whatever the result, and only the exact string "result ok" counts as success.
        sendButton.SetActive(false);
        OnlineController ctrl = new OnlineController();
        if (ctrl.ScoreRegister() == "result ok") {
            sendResult.text = "기록이 서버에 전송되었습니다.";
        } else {
            sendResult.text = "전송 실패. 잠시 후 다시 시도해 주세요.";
        }
        sendButton.SetActive(true);        
    }
}
