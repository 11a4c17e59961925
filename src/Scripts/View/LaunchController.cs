/*
 * Launch screen: Start validates the config through ConfigController and shows either the
 * resolution picker with the enter button or only an error box. On enter it stores the resolution,
 * unlocks stage 1 when stages are on, and in online mode authenticates the team. Built-in test IDs
 * are routed by test level, while a real team is stored and saved before the main scene loads. A
 * failed check shows the message box with a retry button that reruns Activate.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaunchController : MonoBehaviour {
    public GameObject validation;
    public InputField idInputfield;
    public InputField tokenInputfield;
    public GameObject resolution;
    public GameObject messageBox;
    public GameObject enterButton;
    public GameObject retryButton;

    private ConfigController configCtrl;
    private SceneController sceneCtrl;

    private void Awake() {
        // Small launcher window; MenuController applies the chosen resolution later.
        Screen.SetResolution(480, 270, false);
    }

    // Start is called before the first frame update
    void Start() {
        configCtrl = new ConfigController();
        sceneCtrl = new SceneController("Launch");
        // Validate also loads the config and, when online, the saved team, so everything Activate
        // reads is filled in by then.
        if (configCtrl.Validate()) {
            Activate();
        } else {
            Deactivate();
        }
    }

    // Procedure for online mode
    private void Activate() {
        // Hides every element first, so a retry starts with everything hidden.
        DisableAll();
        // Make them visible
        resolution.SetActive(true);
        enterButton.SetActive(true);
        GameManager mgr = GameManager.manager;
        Config config = GameManager.manager.config;

        Debug.Log("isStageOn, isOnline: "+config.isStageOn+" / "+config.isOnline);
        // Only Online Mode, ID and TOKEN auto-complete
        if (config.isStageOn && config.isOnline) {
            // Reached only when stages and online mode are both on. Saved credentials are filled
            // in and locked only when both ID and token are non-empty.
            validation.SetActive(true);
            if (mgr.team.teamId != "" && mgr.team.teamToken != "") {
                idInputfield.text = mgr.team.teamId;
                Debug.Log("mgr.team.teamId: "+mgr.team.teamId);
                tokenInputfield.text = mgr.team.teamToken;
                idInputfield.interactable = false;
                tokenInputfield.interactable = false;
            }            
        } 
        else {
            // Without the validation block, the resolution picker is moved up 40 units.
            Vector3 pos = resolution.transform.position;
            pos.y += 40f;
            resolution.transform.position = pos;
        }
    }

    // Procedure for unvalid execution
    private void Deactivate() {
        SetMessage("실행 정보가 유효하지 않습니다.\n관리자에게 문의하십시오.");
        DisableAll();
        messageBox.SetActive(true);
    }

    // Custom messageBox text
    private void SetMessage(string text) {
        messageBox.GetComponentInChildren<Text>().text = text;
    }

    // Make every object invisible
    private void DisableAll() {
        validation.SetActive(false);
        resolution.SetActive(false);
        messageBox.SetActive(false);
        enterButton.SetActive(false);
        retryButton.SetActive(false);
    }

    // Click Event: Launch Game
    public void ClickEnterButton() {
        //Only in online , team Info has to be added
        Dropdown resolutions = resolution.GetComponentInChildren<Dropdown>();
        string teamId = idInputfield.text;
        string teamToken = tokenInputfield.text;
        Debug.Log("teamId: "+teamId);
        GameManager manager = GameManager.manager;

        if (manager.config.isStageOn) {
            // StageStatusController checks scores[0] > 0 to unlock stage 1.
            manager.SetScore(0, 1);
        }

        int option = resolutions.value;
        // Dropdown index 0 to 3 maps to GameManager's preset sizes.
        GameManager.manager.SetResolution(option);

        if (manager.config.isOnline) {
            if (!configCtrl.Authenticate(teamId, teamToken)) {
                SetMessage("온라인 인증에 실패했습니다.\n1. 인증 키가 올바른지 확인하십시오.\n2. 인터넷 연결 상태가 정상인지 확인하십시오.");
                DisableAll();
                messageBox.SetActive(true);
                retryButton.SetActive(true);
            } else {
                // Test level 3 takes the tournament route, and level 2 gives stages 1 to 6 a score
                // of 3 each, which GetCurrentScore reports as 100. Neither saves team info. Any
                // other success, including test level 1 or a real team, stores and saves the
                // credentials.
                if (manager.GetTestLevel() == 3) {
                    Debug.Log("Tournament Table Selected.");
                    sceneCtrl.ChangeToTournament();
                }
                else {
                    if (manager.GetTestLevel() == 2) {
                        Debug.Log("Display Mode Selected.");
                        for (int i = 1; i <= 6; ++i) {
                            manager.SetScore(i, 3);
                        }
                    } else {
                        // The team is set before SaveTeamInfo, which reads it back from
                        // GameManager together with the scores.
                        GameManager.manager.team.SetTeam(teamId, teamToken);
                        configCtrl.SaveTeamInfo();
                    }
                    sceneCtrl.ChangeToMain();
                }
            }
        } else {
            // Offline mode skips authentication and goes straight to the main scene.
            sceneCtrl.ChangeToMain();
        }
    }

    // Click Event: Retry Validation
    public void ClickRetryButton() {
        // Retry only rebuilds the launch layout; Validate is not run again.
        Activate();
    }

    // Click Event: Close Game
    public void ClickExitButton() {
        sceneCtrl.ExitGame();
    }
}
