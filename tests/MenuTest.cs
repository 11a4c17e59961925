/*
 * Checks the main menu, the stage buttons, score sending and the tutorial pages. Menu builds a
 * MenuController on plain GameObjects made with LaunchScene.Child, fills the fields it reads and
 * then sends Awake and Start as a scene would. Each menu test first takes a fresh GameManager from
 * Manager, then sets team and scores on it before the controllers start, since they read them at
 * Start.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTest : HostTest
{
    /// <summary>
    /// The fields are set before Awake and Start are sent so the controller finds them there;
    /// ScoreBall gets a Text child because the score is read back through GetComponentInChildren.
    /// </summary>
    private static MenuController Menu() {
        MenuController menu = new GameObject("Menu").AddComponent<MenuController>();
        menu.scoreBall = LaunchScene.Child("ScoreBall", menu.gameObject);
        LaunchScene.Child("Text", menu.scoreBall).AddComponent<Text>();
        menu.sendButton = LaunchScene.Child("SendButton", menu.gameObject);
        menu.teamIdText = LaunchScene.Child("TeamID", menu.gameObject).AddComponent<Text>();
        menu.sendResult = LaunchScene.Child("SendResult", menu.gameObject).AddComponent<Text>();
        menu.gameObject.SendMessage("Awake");
        menu.gameObject.SendMessage("Start");
        return menu;
    }

    [Fact]
    public void MainMenuShowsScoreAndTeamAndItsButtonsLoadScenes() {
        GameManager manager = Manager();
        // Resolution choice 1 is expected to give 1280 × 720 windowed.
        manager.SetResolution(1);
        manager.team.SetTeam("team5", "token");
        manager.SetScore(1, 3);
        manager.SetScore(5, 2);
        MenuController menu = Menu();
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);
        Assert.False(Screen.fullScreen);
        Assert.Equal("27", menu.scoreBall.GetComponentInChildren<Text>().text);
        Assert.Equal("Team ID: team5", menu.teamIdText.text);

        menu.ClickTutorialButton();
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        menu.ClickStageButton(4);
        Assert.Equal(4, manager.GetMode());
        Assert.Equal("Play", SceneManager.GetActiveScene().name);
        // Main is made active again so the competition button is pressed from the menu scene, and
        // the next check sees Play loaded by that press alone.
        SceneManager.LoadScene("Main");
        menu.ClickCompetitionButton();
        Assert.Equal(0, manager.GetMode());
        Assert.Equal("Play", SceneManager.GetActiveScene().name);
        bool quit = false;
        // The stub's Quit only raises quitting, so the handler records the exit and the test
        // process goes on.
        Application.quitting += () => quit = true;
        menu.ClickExitButton();
        Assert.True(quit);
    }

    [Fact]
    public void SendButtonPostsTheScoreWithItsHashOrSaysItFailed() {
        GameManager manager = Manager();
        manager.team.SetTeam("team", "token");
        manager.SetScore(6, 3);
        MenuController menu = Menu();
        string url;
        // The server knows team "team" with "token" and admin token "admin", matching the SetTeam
        // above and the SetOnline below.
        using (ContestServer server = OnlineTest.Server(out url)) {
            manager.config.SetOnline(url, "admin", "contest", "league");
            menu.ClickSendScoreButton();
            Assert.Equal("기록이 서버에 전송되었습니다.", menu.sendResult.text);
            // The expected hash is SHA-256 over the UTF-8 text of contestId, leagueId and a
            // bracketed team,token,point entry joined by commas, with a trailing comma, written as
            // lowercase hex; for stage 6 with 3 the point is 18.
            byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("contest,league,[team,token,18],"));
            string hex = string.Concat(hash.Select(b => b.ToString("x2")));
            Assert.Equal("{\"contestId\":\"contest\",\"leagueId\":\"league\",\"gameResult\":[{\"teamId\":\"team\",\"teamToken\":\"token\",\"point\":18}],\"hash\":\"" + hex + "\"}", server.results[0]);
        }
        // Once the server is disposed its listener is closed, so the same send must fail, and the
        // send button stays shown for another try.
        menu.ClickSendScoreButton();
        Assert.Equal("전송 실패. 잠시 후 다시 시도해 주세요.", menu.sendResult.text);
        Assert.True(menu.sendButton.activeSelf);
    }

    [Fact]
    public void StageButtonsOpenAfterTheStageBeforeAndShowTheirStars() {
        GameManager manager = Manager();
        manager.SetScore(0, 1);
        manager.SetScore(1, 2);
        // Stars are checked by reference: index 0 of starImages is the empty star, index 1 the
        // full one.
        Sprite empty = new Sprite(), full = new Sprite();
        // Seven slots let the index match the stage number; slot 0 stays unused.
        StageStatusController[] stages = new StageStatusController[7];
        for (int stage = 1; stage <= 6; ++stage) {
            stages[stage] = new GameObject("Stage" + stage).AddComponent<StageStatusController>();
            LaunchScene.Child("Button", stages[stage].gameObject).AddComponent<Button>();
            stages[stage].starObject = LaunchScene.Child("Stars", stages[stage].gameObject);
            // Stars start hidden so the asserts see which stages Start shows them for; stage 3
            // keeps them hidden.
            stages[stage].starObject.SetActive(false);
            for (int star = 1; star <= 3; ++star) {
                LaunchScene.Child("Star" + star, stages[stage].starObject).AddComponent<Image>();
            }
            stages[stage].starImages = new[] { empty, full };
            stages[stage].gameObject.SendMessage("Start");
        }
        // Stage 1 holds 2, so its three stars read full, full, empty; stage 2 opens because stage
        // 1 has a score, and stage 3 stays shut because stage 2 has none.
        Assert.Equal(new[] { full, full, empty }, stages[1].starObject.GetComponentsInChildren<Image>().Select(i => i.sprite));
        Assert.True(stages[2].GetComponentInChildren<Button>().interactable);
        Assert.True(stages[2].starObject.GetComponentsInChildren<Image>().All(i => i.sprite == empty));
        Assert.False(stages[3].GetComponentInChildren<Button>().interactable);
        Assert.False(stages[3].starObject.activeSelf);

        // With stage mode off, Start is expected to hide the whole stage object.
        manager.config.isStageOn = false;
        stages[1].gameObject.SendMessage("Start");
        Assert.False(stages[1].gameObject.activeSelf);
    }

    [Fact]
    public void TutorialWalksItsPagesAndGoesHome() {
        // Tutorial is made active first, so the last assert sees Main only if ClickHomeButton
        // loads it.
        SceneManager.LoadScene("Tutorial");
        PageController tutorial = new GameObject("Tutorial").AddComponent<PageController>();
        GameObject[] pages = { tutorial.page0 = new GameObject("Page0"), tutorial.page1 = new GameObject("Page1"), tutorial.page2 = new GameObject("Page2"), tutorial.page3 = new GameObject("Page3") };
        tutorial.previous = new GameObject("Previous");
        tutorial.next = new GameObject("Next");
        // The start state has page 0 and Next shown, the other pages and Previous hidden.
        foreach (GameObject hidden in new[] { pages[1], pages[2], pages[3], tutorial.previous }) {
            hidden.SetActive(false);
        }
        tutorial.gameObject.SendMessage("Start");
        for (int page = 1; page <= 3; ++page) {
            tutorial.NextPage();
            // The expected row is true only at the current page, e.g. page 2 gives false, false,
            // true, false.
            Assert.Equal(new[] { false, false, false, false }.Select((_, i) => i == page), pages.Select(p => p.activeSelf));
            Assert.True(tutorial.previous.activeSelf);
            Assert.Equal(page < 3, tutorial.next.activeSelf);
        }
        for (int page = 2; page >= 0; --page) {
            tutorial.PreviousPage();
            Assert.Equal(new[] { false, false, false, false }.Select((_, i) => i == page), pages.Select(p => p.activeSelf));
            Assert.True(tutorial.next.activeSelf);
            Assert.Equal(page > 0, tutorial.previous.activeSelf);
        }
        tutorial.ClickHomeButton();
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }
}
