/*
 * Plays single-player stages through a Bot and through the auto player, checking fouls, pockets,
 * the next target, stars by turn count, the kept best score and its sending, and bot data that is
 * not a shot. Shot and Aim turn the position string the game sends into an angle/power reply, so
 * the tests aim at the balls where they really lie.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTest : HostTest
{
    // angle/power from the white ball to a point, 0° along +z and 90° along +x.
    private static string Shot(string positions, float x, float z) {
        string[] p = positions.Split('/');
        // Atan2 of the x and z offsets gives the angle from +z toward +x; from (64, 64) to (120,
        // 120) it is Atan2(56, 56), so the reply is "45/50/".
        return Math.Atan2(x - float.Parse(p[0]), z - float.Parse(p[1])) * 180 / Math.PI + "/50/";
    }

    private static string Aim(string positions, int target) {
        string[] p = positions.Split('/');
        // Target n reads fields 2n and 2n + 1, after the white ball's pair; ball 1 uses p[2] and
        // p[3].
        return Shot(positions, float.Parse(p[2 * target]), float.Parse(p[2 * target + 1]));
    }

    [Fact]
    public void BotPlaysStageOneToTheClearPopup() {
        using (PlayScene scene = new PlayScene(1))
        using (Bot bot = new Bot("bot")) {
            string positions = scene.Receive(bot);
            // Stage 1 starts with the white ball at (64, 64), ball 1 at (120, 120) and the other
            // three balls absent as -1/-1.
            Assert.Equal("64/64/120/120/-1/-1/-1/-1/-1/-1/", positions);
            // 9902 is expected to make the game send the same positions again.
            bot.Send("9902/");
            Assert.Equal(positions, scene.Receive(bot));
            // Up to ten aimed shots, stopping once the message starts with 9909, the end of the
            // stage.
            for (int shot = 0; shot < 10 && !positions.StartsWith("9909"); ++shot) {
                bot.Send(Aim(positions, 1));
                positions = scene.Receive(bot);
            }
            Assert.Equal("9909/9909/0/0/0/0/0/0/0/0/", positions);
            Assert.True(scene.main.popupBody.activeSelf && scene.main.stageStars.activeSelf);
            Assert.True(scene.main.stageStar3.activeSelf);
            Assert.Equal(3, GameManager.manager.GetScore(1));
            Assert.Equal("bot", MainController.player1.GetInfo());
        }
    }

    [Fact]
    public void AutoPlayerPlaysStageOneToTheClearPopup() {
        using (PlayScene scene = new PlayScene(1)) {
            scene.Frame();
            // One frame is run first, then the auto player takes the shots until the clear popup
            // with stars shows.
            scene.main.ClickAutoPlayer();
            Assert.True(scene.RunUntil(() => scene.main.popupBody.activeSelf && scene.main.stageStars.activeSelf));
            Assert.True(GameManager.manager.GetScore(1) > 0);
        }
    }

    [Fact]
    public void FoulsPocketsAndTheNextTarget() {
        using (PlayScene scene = new PlayScene(3))
        using (Bot bot = new Bot("bot")) {
            string positions = scene.Receive(bot);
            bot.Send("270/10/"); // hits nothing
            positions = scene.Receive(bot);
            Assert.Equal("Turns: 1 / Fouls: 1", scene.main.infoPlayer1.text);
            // Stage 3's target is ball 1, so striking ball 2 first is expected to count as a foul.
            bot.Send(Aim(positions, 2)); // ball 2 before the target, ball 1
            positions = scene.Receive(bot);
            Assert.Equal("Turns: 2 / Fouls: 2", scene.main.infoPlayer1.text);
            bot.Send(Shot(positions, 0, 0)); // the white ball into a pocket
            // After the white ball is pocketed it is expected back at x 65, z 65, with a third
            // foul.
            Assert.StartsWith("65/65/250/10/", scene.Receive(bot));
            // Assert.Equal goes through the stub's Equals, an exact comparison of the three
            // floats.
            Assert.Equal(new Vector3(65, 86, 65), scene.main.whiteBall.transform.position);
            Assert.Equal("Turns: 3 / Fouls: 3", scene.main.infoPlayer1.text);

            scene.main.whiteBall.transform.position = new Vector3(64, MainController.HEIGHT, 64);
            scene.main.ball1.transform.position = new Vector3(40, MainController.HEIGHT, 40);
            bot.Send("225/50/"); // ball 1 into the pocket at (0, 0)
            positions = scene.Receive(bot);
            // The substring starts after the second slash, past the white ball's pair:
            // "64/64/-1/-1/..." gives "-1/-1/...", ball 1 now absent.
            Assert.StartsWith("-1/-1/", positions.Substring(positions.IndexOf('/', positions.IndexOf('/') + 1) + 1));
            // Ball 1's entry turns 0, targetBall moves on to 2, and the pocket adds a turn but no
            // foul.
            Assert.Equal(new[] { 1, 0, 1, 0, 0 }, MainController.ballsActive);
            Assert.Equal(2, MainController.targetBall);
            Assert.Equal("Turns: 4 / Fouls: 3", scene.main.infoPlayer1.text);
        }
    }

    [Fact]
    public void StarsByTurnsTheBestScoreKeptAndSent() {
        string url;
        using (ContestServer server = OnlineTest.Server(out url))
        using (PlayScene scene = new PlayScene(4))
        using (Bot bot = new Bot("bot")) {
            GameManager.manager.config.SetOnline(url, "admin", "contest", "league");
            scene.Receive(bot);
            int[] turns = { 3, 5, 6 };
            int[] stars = { 3, 2, 1 };
            for (int i = 0; i < turns.Length; ++i) {
                // player1 persists across the loop, so turns build up to 3, then 5, then 6,
                // expected to give 3, 2 and 1 stars.
                while (MainController.player1.GetTurns() < turns[i]) {
                    MainController.player1.AddTurn();
                }
                scene.main.EndMode();
                Assert.StartsWith("9909/", bot.Read());
                Assert.Equal(stars[i] >= 3, scene.main.stageStar3.activeSelf);
                Assert.Equal(stars[i] >= 2, scene.main.stageStar2.activeSelf);
                Assert.True(scene.main.stageStar1.activeSelf);
                // The stored score stays 3, the best so far, so every post in results[i] still
                // carries point 15.
                Assert.Equal(3, GameManager.manager.GetScore(4));
                Assert.Equal("Stage Clear!!\n게임 기록이 서버에 전송되었습니다.", scene.main.buttonClear.GetComponent<Text>().text);
                Assert.Contains("\"point\":15", server.results[i]);
            }
        }
    }

    [Fact]
    public void BotDataThatIsNotAShotIsIgnoredAndALowPowerIsRaised() {
        using (PlayScene scene = new PlayScene(1))
        using (Bot bot = new Bot("bot")) {
            scene.Receive(bot);
            bot.Send("hello");
            // Nothing is run between the send and the check; power staying 0 after 200 ms shows
            // "hello" was not taken as a shot.
            Thread.Sleep(200);
            Assert.Equal(0, MainController.power);
            bot.Send("270/0.5/");
            // No frame runs here, so power changes off the test's thread; a power of 0.5 is
            // expected to be raised to 10.
            SpinWait.SpinUntil(() => MainController.power != 0, 5000);
            Assert.Equal(10f, MainController.power);
            Assert.Equal(270f, MainController.angle);
        }
    }
}
