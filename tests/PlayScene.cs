/*
 * Hosts the Play scene without the engine's loop. The constructor loads Play, takes a fresh
 * GameManager in the given mode, fills each public GameObject or Component field of MainController
 * with a new object by reflection, adds the parts some of them need, builds the white ball, four
 * target balls and six pockets, and then sends Start. Frame imitates one engine frame, RunUntil
 * runs frames until a condition holds or a cap is reached, and Receive waits on a Bot's socket.
 * Bot is a TcpClient on port 1447 that introduces itself with 9901 and a name.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The host for the Play scene: MainController's objects, the balls and pockets of the 254 × 127 table, and its frames.
public sealed class PlayScene : IDisposable
{
    public readonly MainController main = new GameObject("Main").AddComponent<MainController>();

    public PlayScene(int mode) {
        // Play is loaded before any ball or pocket exists, since the stub's LoadScene drops the
        // objects made before it from the physics.
        SceneManager.LoadScene("Play");
        HostTest.Manager().SetMode(mode);

        // Each public field typed GameObject or Component gets a new object named after the field;
        // arrays and other types are left for the lines below.
        foreach (FieldInfo field in typeof(MainController).GetFields()) {
            if (field.FieldType == typeof(GameObject)) {
                field.SetValue(main, new GameObject(field.Name));
            } else if (typeof(Component).IsAssignableFrom(field.FieldType)) {
                // AddComponent<T> is closed over the field's type at run time, because T is known
                // only from the FieldInfo.
                MethodInfo add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType);
                field.SetValue(main, add.Invoke(new GameObject(field.Name), null));
            }
        }
        main.sprPlater1 = new[] { new Sprite(), new Sprite() };
        main.sprPlater2 = new[] { new Sprite(), new Sprite() };
        main.mainCamera.AddComponent<AudioSource>();
        main.popupMessage.AddComponent<Text>();
        main.buttonClear.AddComponent<Text>();
        main.buttonClear.AddComponent<Button>();

        // The white ball's controller gets the camera and the ball group set by hand.
        BallCollisionController white = Ball(main.whiteBall).AddComponent<BallCollisionController>();
        white.mainCamera = main.mainCamera;
        white.whiteBall = main.whiteBall;
        white.targetBalls = main.targetBalls;
        GameObject[] balls = { main.ball1, main.ball2, main.ball3, main.ball4 };
        for (int i = 0; i < balls.Length; ++i) {
            // Target balls are named "1" to "4", tagged Ball and put under targetBalls.
            balls[i].name = (i + 1).ToString();
            balls[i].tag = "Ball";
            balls[i].transform.SetParent(main.targetBalls.transform);
            Ball(balls[i]).AddComponent<BallController>().mainCamera = main.mainCamera;
        }
        // Six pockets of radius 3 sit at the four corners and the middles of the long sides: x 0,
        // 127, 254 by z 0, 127.
        foreach (float x in new[] { 0f, 127f, 254f }) {
            foreach (float z in new[] { 0f, 127f }) {
                GameObject pocket = new GameObject("Pocket");
                pocket.transform.position = new Vector3(x, MainController.HEIGHT, z);
                pocket.AddComponent<SphereCollider>().radius = 3f;
                PocketController controller = pocket.AddComponent<PocketController>();
                controller.whiteBall = main.whiteBall;
                controller.targetBalls = main.targetBalls;
            }
        }
        main.gameObject.SendMessage("Start");
    }

    private static GameObject Ball(GameObject ball) {
        // Each ball gets a rigidbody with drag 0.5 and a sphere collider of radius 2.85.
        ball.AddComponent<Rigidbody>().drag = 0.5f;
        ball.AddComponent<SphereCollider>().radius = 2.85f;
        return ball;
    }

    /// <summary>
    /// One frame runs Update, FixedUpdate, one physics step of fixedDeltaTime, then LateUpdate; the
    /// step does not scale with timeScale, and the 1 ms sleep makes 20000 frames last at least 20
    /// seconds.
    /// </summary>
    public void Frame() {
        main.gameObject.SendMessage("Update");
        main.gameObject.SendMessage("FixedUpdate");
        Physics.Simulate(Time.fixedDeltaTime);
        main.gameObject.SendMessage("LateUpdate");
        Thread.Sleep(1);
    }

    /// <summary>
    /// At most 20000 frames; done is checked again at the end, so false means the cap was reached
    /// first.
    /// </summary>
    public bool RunUntil(Func<bool> done) {
        for (int frame = 0; frame < 20000 && !done(); ++frame) {
            Frame();
        }
        return done();
    }

    // Runs frames until the game has sent the bot a message, and reads it.
    public string Receive(Bot bot) {
        // Available counts bytes waiting on the bot's socket, so frames run until the game has
        // written to it.
        Assert.True(RunUntil(() => bot.client.Available > 0));
        return bot.Read();
    }

    public void Dispose() {
        main.netCtrl.CloseConnection();
    }
}

// A contestant's bot: a plain TCP client of the game.
public sealed class Bot : IDisposable
{
    /// <summary>
    /// The connection is made as the Bot is built, so the game must already be listening on 1447.
    /// </summary>
    public readonly TcpClient client = new TcpClient("127.0.0.1", 1447);

    public Bot(string name) {
        // 9901 followed by the name introduces the bot; MatchTest then sees that name shown for
        // the player.
        Send("9901/" + name);
    }

    public void Send(string data) {
        byte[] bytes = Encoding.UTF8.GetBytes(data);
        client.GetStream().Write(bytes, 0, bytes.Length);
    }

    public string Read() {
        byte[] buffer = new byte[1024];
        // One Read of up to 1024 bytes, decoded as UTF-8; it blocks until data arrives.
        return Encoding.UTF8.GetString(buffer, 0, client.GetStream().Read(buffer, 0, buffer.Length));
    }

    public void Dispose() {
        client.Close();
    }
}
