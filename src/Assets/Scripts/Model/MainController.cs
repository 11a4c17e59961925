/*
 * Runs the play scene: it places the stage balls, drives the connection and shot cycle, and judges
 * each finished shot. Every frame, Update passes control to the current motion object and to
 * ConnectionController. If the network receive callback has stored a nonzero power through
 * SetPowerAndDirection, Update takes that value and starts an AutoShotMotion. TurnToPlayer scores
 * the previous shot from the static firstHit, fouled and pocketed flags, picks the next player and
 * target ball, and sends that player a slash-separated position string, which the client answers
 * with an angle and a power. EndMode stops time, tells the clients to finish, and awards stage
 * stars or announces the multiplayer result.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class MainController : MonoBehaviour
{
    /* 오브젝트 연결 */
    // 카메라
    public GameObject mainCamera;
    public GameObject followingCamera;
    public GameObject cue;
    public GameObject whiteBall;
    public GameObject targetBalls;
    public GameObject ball1;
    public GameObject ball2;
    public GameObject ball3;
    /// <summary>
    /// Only ball1 to ball4 are shown or hidden by StageSet and DeactivateBall; their numbers match
    /// the indexes of ballsActive.
    /// </summary>
    public GameObject ball4;
    // 패널
    public GameObject panelPlayer1;
    public Image boxPlayer1;
    /// <summary>
    /// Index 1 is shown for the player whose turn it is and index 0 for the other, as set at the
    /// end of TurnToPlayer.
    /// </summary>
    public Sprite[] sprPlater1;
    public Text txtPlayer1;
    public Text infoPlayer1;
    public GameObject autoPlayer1;
    public GameObject panelPlayer2;
    public Image boxPlayer2;
    public Sprite[] sprPlater2;
    public Text txtPlayer2;
    public Text infoPlayer2;
    public GameObject autoPlayer2;
    public GameObject textGuide;
    public Text txtMsg;
    // 버튼
    // 스피드 조절
    public GameObject buttonSpeed;
    public GameObject btnSpeed1x;
    public GameObject btnSpeed2x;
    public GameObject btnSpeed3x;
    public GameObject btnSpeed5x;
    public GameObject btnSkip;
    public GameObject btnSpeed1xb;
    public GameObject btnSpeed2xb;
    public GameObject btnSpeed3xb;
    public GameObject btnSpeed5xb;
    /// <summary>
    /// The b-suffixed objects are highlights; SetSpeed turns on the one matching the current
    /// multiplier.
    /// </summary>
    public GameObject btnSkipb;
    public GameObject panelBlack;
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

    /* 게임 정보 */
    public int mode; // 0 멀티, 그외 싱글 스테이지
    public bool playing;
    public int gameSpeed;
    /// <summary>
    /// Stays 0 until TurnToPlayer gets a positive number; sending positions and highlighting a box
    /// only happen for 1 or 2.
    /// </summary>
    public static int currentPlayer; // (int) 1, 2
    public static Player player1, player2; // 싱글 플레이 시에는 Player2 없음
    /// <summary>
    /// Index 0 is the cue ball and is never counted; indexes 1 to 4 hold 1 while that numbered ball
    /// is still in play. SetFirstHit uses the same numbering, because ball object names are parsed
    /// as integers.
    /// </summary>
    public static int[] ballsActive;
    /// <summary>
    /// Set to the lowest-numbered active ball; a shot whose first contact is a different ball
    /// counts as a foul.
    /// </summary>
    public static int targetBall;
    /// <summary>
    /// 0 means no numbered ball has been touched since the last ResetFirstHit; only the first
    /// contact after a reset is kept.
    /// </summary>
    public static int firstHit;
    public static bool pocketed;
    public static bool fouled;
    /// <summary>
    /// Vertical position used for every ball placed by StageSet.
    /// </summary>
    public const float HEIGHT = 85.05f;

    /* 서버 */
    public static float power = 0;
    /// <summary>
    /// Written by the socket receive callback and consumed by Update on the main thread. A nonzero
    /// power is the only signal that a shot is waiting, which is why NetworkController raises
    /// powers below 1 to 10.
    /// </summary>
    public static float angle = 0;

    /* 기타 객체 */
    // 모션
    public MotionAbstract motion;
    // 컨트롤러
    public ConnectionController conCtrl;
    public NetworkController netCtrl;
    public PopupController popup;
    public SceneController sceneCtrl;
    /// <summary>
    /// Set by ClickAutoPlayer; it holds the local automatic client.
    /// </summary>
    ComputerPlayer comPlayer;

    /* 기능 */
    // (1) 초기화
    void Start()
    {
        // The mode is read before anything else, because StageSet, Player2 creation and the
        // handshake all branch on it.
        mode = GameManager.manager.GetMode();
        // 컨트롤러 설정
        conCtrl = new ConnectionController();
        // Constructing this binds and starts listening on the game port right away;
        // ConnectionController starts accepting on the first Update.
        netCtrl = new NetworkController();
        popup = new PopupController(
            popupBody,
            popupMessage,
            buttonAskQuit,
            buttonYes,
            buttonNo,
            buttonPlayer1,
            buttonPlayer2,
            buttonClear,
            stageStars,
            stageStar1,
            stageStar2,
            stageStar3,
            onlineAlert
        );
        sceneCtrl = new SceneController("Play");

        // All popups start hidden; ConnectionController opens or closes them as players connect.
        popup.ClosePopup();
        
        // 플레이어 정보 설정
        player1 = new Player("Player1");
        currentPlayer = 0;
        targetBall = 0;
        pocketed = false;
        fouled = false;
        // All balls are active by default for multiplayer; StageSet replaces this array for stages
        // 1 to 6.
        ballsActive = new int[] { 1, 1, 1, 1, 1 };
        if (mode == 0)
        {
            player2 = new Player("Player2");
        }

        // These statics outlive the scene, so a shot left over from an earlier session is cleared
        // here before Update can consume it.
        power = 0;
        angle = 0;

        // 접촉 공 초기화
        ResetFirstHit();
        
        StageSet();

        // 게임 스피드 설정
        gameSpeed = 1;
        // Time.timeScale is global and EndMode leaves it at 0, so it is set back to 1 here when
        // the scene starts.
        SetSpeed(gameSpeed);

        // The scene starts in ReadyMotion; PlayWithData later replaces the motion with an
        // AutoShotMotion for each shot.
        this.motion = new ReadyMotion(this);
    }

    /// <summary>
    /// 싱글 모드의 스테이지별 초기 당구알 위치 및 안내 문구 변경
    /// </summary>
    private void StageSet()
    {
        // Every stage puts the cue ball at (64, 64); the cases differ in ball positions, active
        // flags and guide text, and the star counts in the guide match the rows of EndMode's
        // requirements table.
        switch (mode)
        {
            case 1:
                this.whiteBall.transform.position = new Vector3(64.0f, HEIGHT, 64.0f);
                this.ball1.transform.position = new Vector3(120.0f, HEIGHT, 120.0f);
                this.ball1.SetActive(true);
                this.ball2.SetActive(false);
                this.ball3.SetActive(false);
                this.ball4.SetActive(false);
                MainController.ballsActive = new int[] {1, 1, 0, 0, 0};
                DisplayGuide("1번 공을 맞혀 포켓에 넣으세요.\n\n★★★\t1턴 이내 시도하여 성공 시\n★★\t\t2턴 이내 시도하여 성공 시\n★\t\t\t3턴 이상 시도하여 성공 시");
                break;
            case 2:
                this.whiteBall.transform.position = new Vector3(64.0f, HEIGHT, 64.0f);
                this.ball1.transform.position = new Vector3(250.0f, HEIGHT, 5.0f);
                this.ball1.SetActive(true);
                this.ball2.SetActive(false);
                this.ball3.SetActive(false);
                this.ball4.SetActive(false);
                MainController.ballsActive = new int[] { 1, 1, 0, 0, 0 };
                DisplayGuide("1번 공을 맞혀 포켓에 넣으세요.\n\n★★★\t1턴 이내 시도하여 성공 시\n★★\t\t2턴 이내 시도하여 성공 시\n★\t\t\t3턴 이상 시도하여 성공 시");
                break;
            case 3:
                this.whiteBall.transform.position = new Vector3(64.0f, HEIGHT, 64.0f);
                this.ball1.transform.position = new Vector3(250.0f, HEIGHT, 10.0f);
                this.ball2.transform.position = new Vector3(15.0f, HEIGHT, 10.0f);
                this.ball1.SetActive(true);
                this.ball2.SetActive(true);
                this.ball3.SetActive(false);
                this.ball4.SetActive(false);
                MainController.ballsActive = new int[] { 1, 1, 1, 0, 0 };
                DisplayGuide("1번 공과 2번 공을 포켓에 넣으세요.\n\n★★★\t2턴 이내 시도하여 성공 시\n★★\t\t4턴 이내 시도하여 성공 시\n★\t\t\t5턴 이상 시도하여 성공 시");
                break;
            case 4:
                this.whiteBall.transform.position = new Vector3(64.0f, HEIGHT, 64.0f);
                this.ball1.transform.position = new Vector3(125.0f, HEIGHT, 120.0f);
                this.ball2.transform.position = new Vector3(240.0f, HEIGHT, 125.0f);
                this.ball3.transform.position = new Vector3(250.0f, HEIGHT, 10.0f);
                this.ball1.SetActive(true);
                this.ball2.SetActive(true);
                this.ball3.SetActive(true);
                this.ball4.SetActive(false);
                MainController.ballsActive = new int[] { 1, 1, 1, 1, 0 };
                DisplayGuide("1 ~ 3번 공을 모두 포켓에 넣으세요.\n\n★★★\t3턴 이내 시도하여 성공 시\n★★\t\t5턴 이내 시도하여 성공 시\n★\t\t\t6턴 이상 시도하여 성공 시");
                break;
            case 5:
                this.whiteBall.transform.position = new Vector3(64.0f, HEIGHT, 64.0f);
                this.ball1.transform.position = new Vector3(190.0f, HEIGHT, 64.0f);
                this.ball2.transform.position = new Vector3(196.0f, HEIGHT, 58.0f);
                this.ball3.transform.position = new Vector3(196.0f, HEIGHT, 70.0f);
                this.ball4.transform.position = new Vector3(202.0f, HEIGHT, 64.0f);
                this.ball1.SetActive(true);
                this.ball2.SetActive(true);
                this.ball3.SetActive(true);
                this.ball4.SetActive(true);
                // Balls 2 to 4 stay on the table as obstacles but are marked inactive. They are
                // sent as -1/-1, are never the target, and GetLeftBalls reaches 0 as soon as ball
                // 1 is pocketed.
                MainController.ballsActive = new int[] { 1, 1, 0, 0, 0 };
                DisplayGuide("1번 공을 포켓에 넣으세요.\n\n★★★\t4턴 이내 시도하여 성공 시\n★★\t\t6턴 이내 시도하여 성공 시\n★\t\t\t7턴 이상 시도하여 성공 시");
                break;
            case 6:
                this.whiteBall.transform.position = new Vector3(64.0f, HEIGHT, 64.0f);
                this.ball1.transform.position = new Vector3(190.0f, HEIGHT, 64.0f);
                this.ball2.transform.position = new Vector3(196.0f, HEIGHT, 58.0f);
                this.ball3.transform.position = new Vector3(196.0f, HEIGHT, 70.0f);
                this.ball4.transform.position = new Vector3(202.0f, HEIGHT, 64.0f);
                this.ball1.SetActive(true);
                this.ball2.SetActive(true);
                this.ball3.SetActive(true);
                this.ball4.SetActive(true);
                MainController.ballsActive = new int[] { 1, 1, 1, 1, 1 };
                DisplayGuide("1 ~ 4번 공을 모두 포켓에 넣으세요.\n\n★★★\t8턴 이내 시도하여 성공 시\n★★\t\t10턴 이내 시도하여 성공 시\n★\t\t\t11턴 이상 시도하여 성공 시");
                break;
            // Multiplayer only moves the balls. It keeps their active state and the all-active
            // array set in Start.
            default:
                this.whiteBall.transform.position = new Vector3(64.0f, HEIGHT, 64.0f);
                this.ball1.transform.position = new Vector3(190.0f, HEIGHT, 64.0f);
                this.ball2.transform.position = new Vector3(196.0f, HEIGHT, 58.0f);
                this.ball3.transform.position = new Vector3(196.0f, HEIGHT, 70.0f);
                this.ball4.transform.position = new Vector3(202.0f, HEIGHT, 64.0f);
                HideGuide();
                break;
        }
    }

    /// <summary>
    /// 남은 당구공의 개수를 가져옵니다.
    /// </summary>
    public int GetLeftBalls()
    {
        // The loop starts at index 1 to skip the cue ball; for {1, 1, 0, 0, 0} it returns 1.
        int count = 0;
        for (int i = 1; i < MainController.ballsActive.Length; i++)
        {
            if (MainController.ballsActive[i] == 1) count++;
        }
        return count;
    }

    /// <summary>
    /// 포켓으로 들어간 공을 비활성화합니다.
    /// </summary>
    public void DeactivateBall(int number)
    {
        // A number at or above the array length skips the flag update. Numbers 1 to 4 also hide
        // the matching object, while 0 only clears the cue ball flag.
        if (number < MainController.ballsActive.Length)
        {
            // 공 활성 여부 설정
            MainController.ballsActive[number] = 0;
        }
        // 이펙트: 공 비활성화
        switch (number)
        {
            case 1:
                this.ball1.SetActive(false);
                break;
            case 2:
                this.ball2.SetActive(false);
                break;
            case 3:
                this.ball3.SetActive(false);
                break;
            case 4:
                this.ball4.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 매 프레임 실행됩니다.
    /// </summary>
    private void Update()
    {
        // The motion runs first and the handshake second; a shot received during this frame is
        // only started after both.
        motion.Update(this);
        conCtrl.Update(this, this.netCtrl);
        
        // 연결된 소켓으로부터 공을 치라는 명령을 수신받은 경우 실행
        if (power != 0)
        {
            float tempAngle = angle;
            float tempPower = power;
            angle = 0;
            power = 0;
            PlayWithData(tempAngle, tempPower);
        }
    }

    /// <summary>
    /// 고정된 시간 간격마다 실행됩니다.
    /// </summary>
    private void FixedUpdate()
    {
        motion.FixedUpdate(this);
    }

    /// <summary>
    /// 매 프레임 update 이후 실행됩니다.
    /// </summary>
    private void LateUpdate()
    {
        motion.LateUpdate(this);
    }

    /// <summary>
    /// 시간 변화 속도를 변경합니다.
    /// </summary>
    public void SetSpeed(int x)
    {
        this.gameSpeed = x;
        // timeScale speeds up physics and animation together; 10 is the skip setting.
        Time.timeScale = x;
        buttonSpeed.SetActive(true);
        if (x == 1)
        {
            ResetSpeedButtons();
            btnSpeed1xb.SetActive(true);
        } else if (x == 2)
        {
            ResetSpeedButtons();
            btnSpeed2xb.SetActive(true);
        } else if (x == 3)
        {
            ResetSpeedButtons();
            btnSpeed3xb.SetActive(true);
        } else if (x == 5)
        {
            ResetSpeedButtons();
            btnSpeed5xb.SetActive(true);
        } else if (x == 10)
        {
            ResetSpeedButtons();
            btnSkipb.SetActive(true);
        } else
        {
            // Any other multiplier turns off every highlight, but it is still applied to
            // timeScale.
            ResetSpeedButtons();
        }
    }

    /// <summary>
    /// 모든 시간 변화 속도 버튼에 쓰인 그림을 없앱니다.
    /// </summary>
    public void ResetSpeedButtons()
    {
        this.btnSpeed1xb.SetActive(false);
        this.btnSpeed2xb.SetActive(false);
        this.btnSpeed3xb.SetActive(false);
        this.btnSpeed5xb.SetActive(false);
        this.btnSkipb.SetActive(false);
    }

    /// <summary>
    /// 진행을 멈추고 검은 패널을 숨깁니다.
    /// </summary>
    public void StopSpeed()
    {
        // gameSpeed is left unchanged, so ClosePopup can bring back the previous multiplier
        // through SetSpeed.
        Time.timeScale = 0;
        panelBlack.SetActive(false);
    }

    /// <summary>
    /// 홈 버튼을 눌렀을 때의 동작을 정의합니다.
    /// </summary>
    public void PressHome()
    {
        StopSpeed();
        popup.PressHome();
    }

    /// <summary>
    /// 팝업을 닫고 시간 변화 버튼의 색을 원래대로 돌립니다.
    /// </summary>
    public void ClosePopup()
    {
        // The saved gameSpeed is applied again, which resumes time after StopSpeed set it to 0.
        SetSpeed(this.gameSpeed);
        popup.ClosePopup();
    }

    /// <summary>
    /// 메인 클래스에서 연결 대기 시 실행됩니다.
    /// </summary>
    public void WaitingForConnection(int n)
    {
        // Player1 대기
        if (n == 1)
        {
            this.txtPlayer1.text = "싸피봇(소스코드)을 실행하세요.";
            panelPlayer1.SetActive(true);
        }
        // Player2 대기
        else if (n == 2)
        {
            this.txtPlayer2.text = "싸피봇(소스코드)을 실행하세요.";
            panelPlayer2.SetActive(true);
        }
    }

    /// <summary>
    /// 연결을 해제하고 타이틀 화면으로 돌아갑니다.
    /// </summary>
    public void ReturnToTitle()
    {
        // Only the listening socket is closed here before the scene changes.
        this.netCtrl.CloseConnection();
        this.panelPlayer1.SetActive(false);
        this.panelPlayer2.SetActive(false);
        sceneCtrl.ChangeToMain();
    }

    /// <summary>
    /// 연결된 PLAYER1의 정보를 네트워크 컨트롤러로부터 빼오고 표시합니다.
    /// </summary>
    public void DisplayPlayer1()
    {
        this.panelPlayer1.SetActive(false);
        this.UpdatePlayer1();
        this.panelPlayer1.SetActive(true);
    }

    /// <summary>
    /// PLAYER1 사용자정보 텍스트를 업데이트 합니다.
    /// </summary>
    public void UpdatePlayer1()
    {
        // Shows the info string that the client sent in its 9901 message.
        this.txtPlayer1.text = player1.GetInfo();
        this.infoPlayer1.text = "Turns: " + player1.GetTurns() + " / Fouls: " + player1.GetFoul();
        this.autoPlayer1.SetActive(false);
    }

    /// <summary>
    /// 연결된 PLAYER2의 정보를 네트워크 컨트롤러로부터 빼오고 표시합니다.
    /// </summary>
    public void DisplayPlayer2()
    {
        this.panelPlayer2.SetActive(false);
        this.UpdatePlayer2();
        this.panelPlayer2.SetActive(true);
    }

    /// <summary>
    /// PLAYER2 사용자정보 텍스트를 업데이트 합니다.
    /// </summary>
    public void UpdatePlayer2()
    {
        this.txtPlayer2.text = player2.GetInfo();
        this.infoPlayer2.text = "Turns: " + player2.GetTurns() + " / Fouls: " + player2.GetFoul();
        this.autoPlayer2.SetActive(false);
    }

    /// <summary>
    /// 화면 우측 상단에 안내문을 출력합니다.
    /// </summary>
    /// <param name="txt"> 출력할 문자열 </param>
    public void DisplayGuide(string txt)
    {
        txtMsg.text = txt;
        textGuide.SetActive(true);
    }

    /// <summary>
    /// 화면 우측 상단의 안내문을 숨깁니다.
    /// </summary>
    public void HideGuide()
    {
        textGuide.SetActive(false);
    }

    /// <summary>
    /// 누가 먼저 게임을 진행할 건지 설정합니다.
    /// </summary>
    public void SelectPlayer()
    {
        // Called from ConnectionController once both players are connected in mode 0.
        playing = true;
        popup.SelectPlayer();
    }

    /// <summary>
    /// 누가 먼저 게임을 진행할 건지 설정했을 때 팝업을 닫습니다.
    /// </summary>
    public void PlayerSelected(int number)
    {
        // The number of the chosen player is positive, so TurnToPlayer starts the game rather than
        // judging a shot.
        popup.ClosePopup();
        TurnToPlayer(number);
    }

    /// <summary>
    /// 턴이 돌아옴을 바꿉니다.
    /// </summary>
    public void TurnToPlayer(int number)
    {
        // A positive number starts the game with that player; 0 means a shot has finished and must
        // be judged first.
        if (number > 0)
        {
            // 게임 스타트
            WriteLog("Game Started");
            currentPlayer = number;
            targetBall = 1;
        }
        else
        {
            // Once every numbered ball is pocketed, the game ends and no positions are sent.
            if (this.GetLeftBalls() == 0)
            {
                // 게임 종료
                EndMode();
                return;
            }
            else
            {
                // A shot is a foul if the flag is set or the first contact is not the target; for
                // example, with target 1 and nothing hit, firstHit is 0, so the shot is a foul. In
                // single-player play the foul is counted but the turn stays with player 1.
                if (MainController.fouled || MainController.firstHit != targetBall)
                {
                    MainController.fouled = false; // 파울 초기화
                    if (currentPlayer == 1)
                    {
                        player1.AddFoul();
                        UpdatePlayer1();
                        // 쌍방 모드일 경우 턴 바뀜
                        if (mode == 0)
                        {
                            currentPlayer = 2;

                            // currentPlayer has already been switched, so after player 1's third
                            // foul, EndMode passes 2 to FinishGame.
                            if (player1.GetFoul() >= 3)
                            {
                                // 게임 종료
                                EndMode();
                                return;
                            }
                        }
                    }
                    else if (currentPlayer == 2)
                    {
                        player2.AddFoul();
                        UpdatePlayer2();
                        // 턴 바뀜
                        currentPlayer = 1;

                        // In the same way, after player 2's third foul, FinishGame receives 1.
                        if (player2.GetFoul() >= 3)
                        {
                            // 게임 종료
                            EndMode();
                            return;
                        }
                    }
                }
                else if (!MainController.pocketed)
                {
                    // 쌍방 모드 + 포켓팅 실패로 인한 턴 변화
                    if (currentPlayer == 1)
                    {
                        // 턴 바뀜
                        if (mode == 0)
                        {
                            currentPlayer = 2;
                        }
                    }
                    else if (currentPlayer == 2)
                    {
                        // 턴 바뀜
                        currentPlayer = 1;
                    }
                }
            }
        }
        // The shot flags are cleared so that the next shot is judged from a fresh state.
        pocketed = false;
        ResetFirstHit();

        // 타겟 공 초기화
        if (MainController.ballsActive[1] == 1)
        {
            MainController.targetBall = 1;
        }
        else if (MainController.ballsActive[2] == 1)
        {
            MainController.targetBall = 2;
        }
        else if (MainController.ballsActive[3] == 1)
        {
            MainController.targetBall = 3;
        }
        else if (MainController.ballsActive[4] == 1)
        {
            MainController.targetBall = 4;
        }

        // 플레이어 UI 업데이트
        UpdatePlayer1();
        if (mode == 0)
        {
            UpdatePlayer2();
        }

        // 소켓 전송용 공 위치 문자열 생성
        string ballPosition =
            Math.Round(whiteBall.transform.position.x) + "/" + Math.Round(whiteBall.transform.position.z);
        if (ballsActive[1] == 0)
        {
            ballPosition += "/-1/-1";
        }
        else
        {
            ballPosition += "/"
                             + Math.Round(ball1.transform.position.x)
                             + "/"
                             + Math.Round(ball1.transform.position.z);
        }

        if (ballsActive[2] == 0)
        {
            ballPosition += "/-1/-1";
        }
        else
        {
            ballPosition += "/"
                             + Math.Round(ball2.transform.position.x)
                             + "/"
                             + Math.Round(ball2.transform.position.z);
        }

        if (ballsActive[3] == 0)
        {
            ballPosition += "/-1/-1";
        }
        else
        {
            ballPosition += "/"
                             + Math.Round(ball3.transform.position.x)
                             + "/"
                             + Math.Round(ball3.transform.position.z);
        }

        if (ballsActive[4] == 0)
        {
            ballPosition += "/-1/-1/";
        }
        else
        {
            ballPosition += "/"
                             + Math.Round(ball4.transform.position.x)
                             + "/"
                             + Math.Round(ball4.transform.position.z)
                             + "/";
        }
        
        // Once the send completes, NetworkController arms a receive for that player's answer.
        if (currentPlayer == 1)
        {
            boxPlayer1.sprite = sprPlater1[1];
            boxPlayer2.sprite = sprPlater2[0];
            WriteLog("Send Ball Postition to Player1: " + ballPosition);
            // 상대 플레이어에게 턴을 넘김
            this.netCtrl.SendToPlayer1(ballPosition);
        }
        else if (currentPlayer == 2)
        {
            boxPlayer1.sprite = sprPlater1[0];
            boxPlayer2.sprite = sprPlater2[1];
            WriteLog("Send Ball Postition to Player2: " + ballPosition);
            // 상대 플레이어에게 턴을 넘김
            this.netCtrl.SendToPlayer2(ballPosition);
        }
    }

    /// <summary>
    /// 싸피봇의 종료를 알립니다.
    /// </summary>
    public void AlertEnd()
    {
        WriteLog("Send Alert End to Player1");
        // It uses the same ten-field layout; ComputerPlayer closes its socket when the first field
        // is 9909.
        netCtrl.SendToPlayer1("9909/9909/0/0/0/0/0/0/0/0/");
        if (mode == 0)
        {
            WriteLog("Send Alert End to Player2");
            this.netCtrl.SendToPlayer2("9909/9909/0/0/0/0/0/0/0/0/");
        }
    }

    /// <summary>
    /// 수구로 맞은 공을 초기화합니다.
    /// </summary>
    public static void ResetFirstHit()
    {
        firstHit = 0;
    }

    /// <summary>
    /// 수구로 최초로 맞은 공을 기록합니다. (최초 1회만)
    /// 교재 기준 FirstHit -> hit_number
    /// </summary>
    public static void SetFirstHit(int number)
    {
        // Later contacts during the same shot are ignored until ResetFirstHit runs again.
        if (firstHit == 0)
        {
            firstHit = number;
        }
    }
    /// <summary>
    /// 수구로 최초로 맞은 공을 가져옵니다.
    /// </summary>
    public static int GetFirstHit()
    {
        return firstHit;
    }

    /// <summary>
    /// 상대 플레이어로부터 ang와 pow를 가져와 공을 움직입니다.
    /// </summary>
    public void PlayWithData(float ang, float pow)
    {
        // The turn is counted when the shot command arrives, before the ball moves, so it already
        // counts toward EndMode's star thresholds.
        if (currentPlayer == 1)
        {
            player1.AddTurn();
        }
        else if (currentPlayer == 2)
        {
            player2.AddTurn();
        }

        UpdatePlayer1();
        if (mode == 0)
        {
            UpdatePlayer2();
        }
        
        // The speed is applied again in case a popup had set timeScale to 0.
        SetSpeed(this.gameSpeed);
        WriteLog("Received Play Data and Make a Shot: angle " + ang + ", power " + pow);
        // Replacing the motion object hands the next frames to the shot; Update, FixedUpdate and
        // LateUpdate all call whatever motion is current.
        this.motion = new AutoShotMotion(this, ang, pow);
    }

    /// <summary>
    /// 서버로부터 전달받은 정보를 멤버 변수에 저장합니다.
    /// </summary>
    public static void SetPowerAndDirection(float ang, float pow)
    {
        Debug.Log("ang and pow set: " + ang + ", " + pow);
        angle = ang;
        power = pow;
    }

    /// <summary>
    /// 게임의 종료와 관련된 동작을 수행합니다.
    /// </summary>
    public void EndMode()
    {
        // Rows are indexed by mode. Column 0 is the most turns allowed for 3 stars and column 1
        // for 2 stars; row 0 fills the slot for mode 0. For example, in mode 3 with 4 turns, 4 > 2
        // and 4 <= 4, so the stage gets 2 stars.
        int[,] requirements =
        {
            { 0, 0 },
            { 1, 2 },
            { 1, 2 },
            { 2, 4 },
            { 3, 5 },
            { 4, 6 },
            { 8, 10 }
        };
        StopSpeed();
        panelBlack.SetActive(false);

        // 종료 Alert를 싸피봇에 보냄으로써 싸피봇 종료
        this.AlertEnd();

        // Mode에 따른 스테이지별 목표 턴과 현재 턴 비교
        if (mode > 0)
        {
            // A 3-star result is always stored; a 2- or 1-star result is stored only if it beats
            // the saved score.
            if (player1.GetTurns() <= requirements[mode, 0])
            {
                GameManager.manager.SetScore(mode, 3);
                popup.ClearStage(3);
            }
            else if (player1.GetTurns() <= requirements[mode, 1])
            {
                if (GameManager.manager.GetScore(mode) < 2)
                {
                    GameManager.manager.SetScore(mode, 2);
                }
                popup.ClearStage(2);
            }
            else
            {
                if (GameManager.manager.GetScore(mode) < 1)
                {
                    GameManager.manager.SetScore(mode, 1);
                }
                popup.ClearStage(1);
            }
        }
        else
        {
            if (mode == 0)
            {
                // Receives whatever currentPlayer TurnToPlayer left in place when the game ended.
                popup.FinishGame(currentPlayer);
            }
        }
    }

    /// <summary>
    /// 로그 출력
    /// </summary>
    public static void WriteLog(string msg)
    {
        // Each call opens Log.txt in the working directory in append mode, writes one timestamped
        // line and closes the file.
        String date = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        using (System.IO.StreamWriter file = new System.IO.StreamWriter(@".\Log.txt", true))
        {
            file.WriteLine(date + "  " + msg);
        }
    }

    /// <summary>
    /// 플레이어
    /// </summary>
    public void ClickAutoPlayer()
    {
        // The new object connects to the game's own port as a client, so whichever accept is
        // pending takes it as that player.
        comPlayer = new ComputerPlayer();
    }
}
