/*
 * Plays a two-bot match and works the in-game menu of the Play scene. The first test connects two
 * Bot clients to port 1447 in turn, lets player 2 start, then sends shots and moves balls by hand
 * to check that the turn passes on a miss, stays on a pocket and ends the match on a third foul.
 * The second sets the speed, opens and closes the home popup, returns to the title and then binds
 * port 1447 to see it freed.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTest : HostTest
{
    [Fact]
    public void TwoBotsPlayUntilAThirdFoulEndsTheMatch() {
        // Mode 0 is the one MenuTest's competition button sets, and here the game prompts for two
        // bots.
        using (PlayScene scene = new PlayScene(0)) {
            scene.Frame();
            Assert.Equal("싸피봇(소스코드)을 실행하세요.", scene.main.txtPlayer1.text);
            using (Bot bot1 = new Bot("one")) {
                Assert.True(scene.RunUntil(() => scene.main.txtPlayer2.text == "싸피봇(소스코드)을 실행하세요."));
                Assert.Equal("one", scene.main.txtPlayer1.text);
                using (Bot bot2 = new Bot("two")) {
                    Assert.True(scene.RunUntil(() => scene.main.popupBody.activeSelf));
                    Assert.Equal("선 플레이어를 선택하세요.", scene.main.popupMessage.GetComponent<Text>().text);
                    Assert.Equal("two", scene.main.txtPlayer2.text);
                    // With player 2 chosen, the first positions go to bot2: white ball at x 64, z
                    // 64, then ball 1 at x 190, z 64.
                    scene.main.PlayerSelected(2);
                    Assert.StartsWith("64/64/190/64/", bot2.Read());
                    Assert.Same(scene.main.sprPlater2[1], scene.main.boxPlayer2.sprite);

                    bot2.Send("90/40/"); // hits ball 1, pockets nothing: the turn passes
                    // The next message goes to bot1, the player whose turn it now is, so waiting
                    // on bot1 waits for bot2's shot to end.
                    scene.Receive(bot1);
                    Assert.Equal("Turns: 1 / Fouls: 0", scene.main.infoPlayer2.text);
                    Assert.Equal(1, MainController.currentPlayer);

                    // A 225° shot points toward -x and -z, so from (64, 64) it runs through ball 1
                    // at (40, 40) toward the corner pocket at (0, 0).
                    scene.main.whiteBall.transform.position = new Vector3(64, MainController.HEIGHT, 64);
                    scene.main.ball1.transform.position = new Vector3(40, MainController.HEIGHT, 40);
                    bot1.Send("225/50/"); // pockets ball 1: the turn stays
                    scene.Receive(bot1);
                    Assert.Equal(1, MainController.currentPlayer);

                    // Two fouls are added by hand so the next miss is the third; both bots then
                    // get the 9909 end message.
                    MainController.player1.AddFoul();
                    MainController.player1.AddFoul();
                    bot1.Send("270/10/"); // hits nothing: the third foul
                    Assert.StartsWith("9909/", scene.Receive(bot1));
                    Assert.StartsWith("9909/", scene.Receive(bot2));
                    Assert.Equal("Player 2의 승리입니다.", scene.main.popupMessage.GetComponent<Text>().text);
                }
            }
        }
    }

    [Fact]
    public void SpeedHomeAndReturnToTitle() {
        using (PlayScene scene = new PlayScene(1)) {
            // SetSpeed(5) is expected to set timeScale to 5 and show only the fourth of the five
            // marks.
            scene.main.SetSpeed(5);
            Assert.Equal(5f, Time.timeScale);
            GameObject[] marks = { scene.main.btnSpeed1xb, scene.main.btnSpeed2xb, scene.main.btnSpeed3xb, scene.main.btnSpeed5xb, scene.main.btnSkipb };
            Assert.Equal(new[] { false, false, false, true, false }, System.Array.ConvertAll(marks, m => m.activeSelf));

            // The home popup stops time at 0, and ClosePopup gives back the 5 chosen before it.
            scene.main.PressHome();
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("정말 종료하시겠습니까?", scene.main.popupMessage.GetComponent<Text>().text);
            Assert.True(scene.main.buttonYes.activeSelf && scene.main.buttonNo.activeSelf);
            scene.main.ClosePopup();
            Assert.Equal(5f, Time.timeScale);
            Assert.False(scene.main.popupBody.activeSelf);

            scene.main.ReturnToTitle();
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            // Start throws if a socket still listens on 1447, so this passes only when
            // ReturnToTitle has closed the game's listener.
            TcpListener listener = new TcpListener(IPAddress.Any, 1447);
            listener.Start();
            listener.Stop();
        }
    }
}
