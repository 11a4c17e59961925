/*
 * Runs the per-frame connection handshake for the play scene as a small state machine over four
 * flags, so it never blocks a frame. Each Update call makes at most one step: it starts an accept
 * for player 1, polls until the accept callback fills in client1, then arms receives until the
 * player's info message arrives, and finally shows the panel. In multiplayer mode 0 the same steps
 * repeat for player 2 and end with the first-player selection popup. In single-player stages,
 * player 1's turn starts as soon as player 1 is connected.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using UnityEngine.SceneManagement;

/// <summary>
/// MainController의 내부 통신을 담당합니다.
/// </summary>
// 연결 정보 확인 및 게임 시작 가능 여부를 점검합니다.
public class ConnectionController
{
    /// <summary>
    /// A waiting flag is set once an accept has been started, so later frames poll for the result
    /// instead of starting another accept; it is cleared when that player finishes connecting.
    /// </summary>
    public bool p1Waiting;
    public bool p2Waiting;
    public bool p1Connected;
    public bool p2Connected;

    public ConnectionController()
    {
        this.p1Waiting = false;
        this.p2Waiting = false;
        this.p1Connected = false;
        this.p2Connected = false;
    }

    /// <summary>
    /// Called every frame from MainController.Update; the early returns keep each call to a single
    /// transition.
    /// </summary>
    public void Update(MainController main, NetworkController net)
    {
        if (!p1Connected)
        {
            if (!p1Waiting)
            {
                p1Waiting = true;
                main.WaitingForConnection(1);
                net.WaitingForConnection1();
                return;
            } else
            {
                if (net.client1 != null)
                {
                    // An empty info string means no info message has been parsed yet, so a receive
                    // is armed again on each frame until DataReceived1 stores the info.
                    if (MainController.player1.GetInfo().Equals(""))
                    {
                        net.ReceiveFromPlayer1();
                        return;
                    } else
                    {
                        p1Waiting = false;
                        p1Connected = true;
                        main.DisplayPlayer1();
                        main.ClosePopup();
                        // 모드가 정해져 있는 경우 바로 시작!
                        if (main.mode > 0)
                        {
                            // A positive number starts the game, with player 1 taking the first
                            // turn.
                            main.TurnToPlayer(1);
                        }
                    }
                } else
                {
                    return;
                }
            }
        } else if (main.mode == 0)
        {
            if (!p2Connected)
            {
                if (!p2Waiting)
                {
                    p2Waiting = true;
                    main.WaitingForConnection(2);
                    net.WaitingForConnection2();
                    return;
                } else
                {
                    if (net.client2 == null)
                    {
                        return;
                    }
                    else
                    {
                        if (MainController.player2.GetInfo().Equals(""))
                        {
                            net.ReceiveFromPlayer2();
                            return;
                        } else
                        {
                            p2Waiting = false;
                            p2Connected = true;
                            main.DisplayPlayer2();
                            main.ClosePopup();
                            // The game does not start here; it starts when the popup calls
                            // PlayerSelected with the chosen player.
                            main.SelectPlayer();
                        }
                    }
                }
            }
        }
    }
}
