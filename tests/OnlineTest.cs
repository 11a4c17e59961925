/*
 * Signs a team in on the Launch screen against a local ContestServer and checks the scene it ends
 * in, the team file it saves and the message it shows when refused. Server picks a free loopback
 * port, Launch builds the scene and then replaces the config its refused launch left, and Enter
 * fills both fields and presses Enter. Two more tests read a saved team and scores back into a
 * locked form, and call OnlineController's connection and post probes directly.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineTest : HostTest
{
    // The contest server stand-in on a free loopback port, knowing team "team" with "token", and "admin".
    public static ContestServer Server(out string url) {
        // Binding port 0 lets the system choose a free port, which is read and released so
        // ContestServer's HttpListener can take it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        url = "http://127.0.0.1:" + port;
        return new ContestServer(port, "team", "token", "admin");
    }

    // The launch screen, refused for want of config.dat, then given the settings a test needs behind that check.
    public static LaunchScene Launch(string apiUrl) {
        // Launch is made active first, so a failed sign-in can be told apart by the scene still
        // being Launch.
        SceneManager.LoadScene("Launch");
        LaunchScene scene = new LaunchScene();
        scene.Run();
        // The config left by the refused launch is replaced by one that gets past that check,
        // aimed at apiUrl with admin token "admin", contest "contest" and league "league".
        GameManager.manager.config = new Config(true, 0, apiUrl != null, true, true);
        GameManager.manager.config.SetOnline(apiUrl, "admin", "contest", "league");
        return scene;
    }

    private static void Enter(LaunchScene scene, string teamId, string teamToken) {
        scene.launch.idInputfield.text = teamId;
        scene.launch.tokenInputfield.text = teamToken;
        scene.launch.tokenInputfield.textComponent.text = new string('*', teamToken.Length); // a password field shows stars
        scene.launch.ClickEnterButton();
    }

    [Fact]
    public void OnlineEnterSignsTheTeamInSavesItAndLoadsMain() {
        string url;
        using (Server(out url)) {
            LaunchScene scene = Launch(url);
            // Dropdown entry 2 is expected to give a resolution 1024 wide after entering.
            scene.launch.resolution.GetComponentInChildren<Dropdown>().value = 2;
            Enter(scene, "team", "token");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.True(File.Exists(new ConfigController().teamPath));
            Assert.Equal(1024, GameManager.manager.GetResolution().width);
        }
    }

    [Fact]
    public void OnlineEnterRefusedShowsRetryAndATestIdEnters() {
        string url;
        using (Server(out url)) {
            LaunchScene scene = Launch(url);
            // An empty team id is expected to be refused: the message box and Retry show and the
            // scene stays Launch.
            Enter(scene, "", "token");
            Assert.StartsWith("온라인 인증에 실패했습니다.", scene.launch.messageBox.GetComponentInChildren<Text>().text);
            Assert.True(scene.launch.retryButton.activeSelf);
            Assert.Equal("Launch", SceneManager.GetActiveScene().name);

            // Retry is expected to hide the message and bring back the form and Enter.
            scene.launch.ClickRetryButton();
            Assert.True(scene.launch.validation.activeSelf && scene.launch.enterButton.activeSelf);
            Assert.False(scene.launch.messageBox.activeSelf);
            // The id DisplayMode with an empty token is expected to enter, with a current score of
            // 100 and a width of 1600, and to save no team file.
            Enter(scene, "DisplayMode", "");
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Equal(100, GameManager.manager.GetCurrentScore());
            Assert.Equal(1600, GameManager.manager.GetResolution().width);
            Assert.False(File.Exists(new ConfigController().teamPath));
        }
    }

    [Fact]
    public void OfflineEnterKeepsTheResolutionAndLoadsMain() {
        LaunchScene scene = Launch(null);
        // The test turns isOnline off itself, so Enter takes the offline path.
        GameManager.manager.config.isOnline = false;
        scene.launch.resolution.GetComponentInChildren<Dropdown>().value = 3;
        Enter(scene, "", "");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(800, GameManager.manager.GetResolution().width);
        // Stage 0 holds 1 after an offline entry, the value that opens stage 1 in MenuTest.
        Assert.Equal(1, GameManager.manager.GetScore(0));
        Assert.False(File.Exists(new ConfigController().teamPath));
    }

    [Fact]
    public void TeamAndScoresComeBackFromAppDatIntoTheLockedForm() {
        Launch("http://127.0.0.1:9");
        GameManager.manager.team.SetTeam("team", "token");
        GameManager.manager.SetScore(3, 2);
        // Team and scores go to teamPath; the second Launch below starts over and LoadTeamInfo
        // reads them back.
        new ConfigController().SaveTeamInfo();

        LaunchScene scene = Launch("http://127.0.0.1:9");
        new ConfigController().LoadTeamInfo();
        Assert.Equal("token", GameManager.manager.team.teamToken);
        // Only stage 3's saved 2 comes back, in a list of seven scores.
        Assert.Equal(new[] { 0, 0, 0, 2, 0, 0, 0 }, GameManager.manager.GetScores());
        // Retry is expected to show the loaded team id in the form, with both fields locked.
        scene.launch.ClickRetryButton();
        Assert.Equal("team", scene.launch.idInputfield.GetComponentInChildren<Text>().text);
        Assert.False(scene.launch.idInputfield.interactable || scene.launch.tokenInputfield.interactable);
    }

    [Fact]
    public void ConnectionTestAndPostTestReachTheServer() {
        string url;
        using (ContestServer server = Server(out url)) {
            OnlineController online = new OnlineController();
            Assert.Equal("result ok", online.ConnectionTest(url, "admin", "contest", "league"));
            // A wrong admin token gets a 401 from the server, so the probe answers something other
            // than "result ok".
            Assert.NotEqual("result ok", online.ConnectionTest(url, "wrong", "contest", "league"));
            Assert.Equal("result ok", online.PostTest(url, "admin", "contest", "league"));
            // results[0] is the body PostTest sent, the admin token, contest and league as JSON.
            Assert.Equal("{\"adminToken\":\"admin\",\"contestId\":\"contest\",\"leagueId\":\"league\"}", server.results[0]);
        }
    }
}
