/*
 * Drives one shared popup by setting its message, buttons and star icons for four cases: a Yes/No
 * prompt, first-player selection, stage clear and game end. The object references are passed in
 * once through the constructor. Each showing method sets every button's visibility itself instead
 * of relying on earlier state. ClearStage also scores the stage from GameManager, saves locally,
 * and reports to the server before re-enabling its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupController
{
    public GameObject popupBody;
    public GameObject popupMessage;
    public GameObject buttonAskQuit;
    public GameObject buttonYes;
    public GameObject buttonNo;
    public GameObject buttonPlayer1;
    public GameObject buttonPlayer2;
    public GameObject buttonClear;
    public GameObject stageStars;
    public GameObject stageStar1;
    public GameObject stageStar2;
    public GameObject stageStar3;
    public GameObject onlineAlert;

    public PopupController(
        GameObject body, GameObject msg, GameObject quit, GameObject btnYes, GameObject btnNo, 
        GameObject btnP1, GameObject btnP2, GameObject btnClear, GameObject stgStars,
        GameObject stgStar1, GameObject stgStar2, GameObject stgStar3, GameObject onAlert
    ) {
        this.popupBody = body;
        this.popupMessage = msg;
        this.buttonAskQuit = quit;
        this.buttonYes = btnYes;
        this.buttonNo = btnNo;
        this.buttonPlayer1 = btnP1;
        this.buttonPlayer2 = btnP2;
        this.buttonClear = btnClear;
        this.stageStars = stgStars;
        this.stageStar1 = stgStar1;
        this.stageStar2 = stgStar2;
        this.stageStar3 = stgStar3;
        this.onlineAlert = onAlert;
    }

    public void ClosePopup() {
        // Hides only the body; child visibility stays as it was until the next showing method
        // resets it.
        popupBody.SetActive(false);
    }

    public void PressHome() {
        // Yes and No are the only choices shown; the player, clear and star elements are hidden.
        popupMessage.GetComponentInChildren<Text>().text = "정말 종료하시겠습니까?";
        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(true);
        buttonNo.SetActive(true);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        buttonClear.SetActive(false);
        stageStars.SetActive(false);
    }

    public void SelectPlayer() {
        popupMessage.GetComponentInChildren<Text>().text = "선 플레이어를 선택하세요.";
        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(true);
        buttonPlayer2.SetActive(true);
        buttonClear.SetActive(false);
        stageStars.SetActive(false);
    }

    public void ClearStage(int stars) {
        Text msgComponent = popupMessage.GetComponentInChildren<Text>();
        msgComponent.text = "";
        
        stageStar1.SetActive(false);
        stageStar2.SetActive(false);
        stageStar3.SetActive(false);
        // Stars are cumulative. For example, stars 2 turns on star1 and star2, while 0 or less
        // leaves all three hidden after the reset above.
        if (stars > 0) { stageStar1.SetActive(true); }
        if (stars > 1) { stageStar2.SetActive(true); }
        if (stars > 2) { stageStar3.SetActive(true); }

        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        stageStars.SetActive(true);

        // score calculating
        currentScore = GetCurrentScore();
        // local save
        ConfigController config = new ConfigController();
        config.SaveTeamInfo();

        // send data to server
        Text buttonText = buttonClear.GetComponentInChildren<Text>();
        buttonClear.SetActive(true);
        Button btn = buttonClear.GetComponent<Button>();
        // The clear button stays disabled while ScoreRegister runs and is enabled again once a
        // reply arrives, whether it succeeded or not.
        btn.interactable = false;
        buttonText.text = "Stage Clear!!\n게임 기록을 서버에 전송하고 있습니다.";

        OnlineController online = new OnlineController();
        string response = online.ScoreRegister();
        // Only the exact reply "result ok" counts as success; any other reply shows the failure
        // text.
        if (response == "result ok") {
            buttonText.text = "Stage Clear!!\n게임 기록이 서버에 전송되었습니다.";
        }
        else {
            buttonText.text = "Stage Clear!!\n전송 실패. 메인 화면에서 재전송을 시도해 주세요.";
        }
        btn.interactable = true;
    }

    /// <summary>
    /// Weight for each score slot; slot 0 is skipped by GetCurrentScore's loop.
    /// </summary>
    readonly int[] points = new int[7] { 0, 5, 5, 5, 5, 6, 6 };
    int currentScore;
    int GetCurrentScore() {
        int[] scores = GameManager.manager.GetScores();
        int score = 0;
        // Sums slots 1 to 6, so GetScores must return at least seven entries. Example: 3 in every
        // slot gives 5·3·4 + 6·3·2 = 96, which the cap below raises to 100, and 2 everywhere gives
        // 64.
        for (int i = 1; i < points.Length; i++) {
            score += points[i] * scores[i];
        }
        if (score >= 96) { score = 100; }
        return score;
    }

    public void FinishGame(int winner) {
        Text msgComponent = popupMessage.GetComponentInChildren<Text>();
        // The number is inserted as given, so FinishGame(2) names Player 2.
        string message = "Player " + winner + "의 승리입니다.";
        msgComponent.text = message;
        
        Text buttonText = buttonClear.GetComponentInChildren<Text>();
        // The clear button is reused as the way home, so it is relabelled because ClearStage may
        // have left its stage-clear text.
        buttonText.text = "Home으로 돌아가기";

        popupBody.SetActive(true);
        buttonAskQuit.SetActive(false);
        buttonYes.SetActive(false);
        buttonNo.SetActive(false);
        buttonPlayer1.SetActive(false);
        buttonPlayer2.SetActive(false);
        buttonClear.SetActive(true);
        stageStars.SetActive(false);
    }
}
