/*
 * The server side of the socket protocol. The constructor binds a TCP listener on port 1447, and
 * accept callbacks store client1 and client2, which ConnectionController polls. Messages are UTF-8
 * text with slash-separated fields. After each send to a player, a receive is armed for that
 * player. The reply is handled in one of three ways: 9901/info sets the Player info, 9902 resends
 * the last message, and an angle/power pair is passed to MainController.SetPowerAndDirection.
 * These callbacks do not run on Unity's main thread, so results reach the game only through fields
 * that Update polls.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using UnityEngine.SceneManagement;

/// <summary>
/// MainController의 내부 통신을 담당합니다.
/// </summary>
public class NetworkController
{
    public Socket mainSock;
    public Socket client1;
    public Socket client2;

    AsyncObject obj1, obj2;
    /// <summary>
    /// One cache is shared by both players and holds the last message sent to either of them; a
    /// 9902 from either player resends that message to the player who asked.
    /// </summary>
    string dataCache;

    public NetworkController()
    {
        int port = 1447;
        mainSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        IPEndPoint serverEP = new IPEndPoint(IPAddress.Any, port);
        mainSock.Bind(serverEP);
        obj1 = new AsyncObject(1024);
        obj2 = new AsyncObject(1024);
        // The backlog is 2, one slot for each player.
        mainSock.Listen(2);
    }

    public void WaitingForConnection1()
    {
        // The accept finishes later in AcceptPlayer1; client1 becoming non-null is the only sign
        // that it finished.
        mainSock.BeginAccept(new AsyncCallback(AcceptPlayer1), null);
    }

    /// <summary>
    /// Player1의 연결을 수락하여 소켓을 생성합니다.
    /// </summary>
    public void AcceptPlayer1(IAsyncResult ar)
    {
        client1 = mainSock.EndAccept(ar);
        obj1.workingSocket = client1;
    }

    public void WaitingForConnection2()
    {
        mainSock.BeginAccept(new AsyncCallback(AcceptPlayer2), null);
    }

    public void AcceptPlayer2(IAsyncResult ar)
    {
        client2 = mainSock.EndAccept(ar);
        obj2.workingSocket = client2;
    }

    public void SendToPlayer1(string sendData)
    {
        // The payload is cached before sending so that a later 9902 request can repeat it.
        dataCache = sendData;
        byte[] byData = Encoding.UTF8.GetBytes(sendData);
        client1.BeginSend(byData, 0, byData.Length, SocketFlags.None, new AsyncCallback(DataSend1), obj1);
    }

    private void DataSend1(IAsyncResult ar)
    {
        client1.EndSend(ar);
        ReceiveFromPlayer1();
    }

    public void SendToPlayer2(string sendData)
    {
        dataCache = sendData;
        byte[] byData = Encoding.UTF8.GetBytes(sendData);
        client2.BeginSend(byData, 0, byData.Length, SocketFlags.None, new AsyncCallback(DataSend2), obj2);
    }

    private void DataSend2(IAsyncResult ar)
    {
        client2.EndSend(ar);
        ReceiveFromPlayer2();
    }

    public void ReceiveFromPlayer1()
    {
        client1.BeginReceive(obj1.buffer, 0, obj1.bufferSize, SocketFlags.None, new AsyncCallback(DataReceived1), obj1);
    }

    /// <summary>
    /// Player1로부터 전송받은 데이터를 읽어들이는 메서드
    /// </summary>
    private void DataReceived1(IAsyncResult ar)
    {
        AsyncObject obj = (AsyncObject)ar.AsyncState;
        int received = client1.EndReceive(ar);
        // Only the bytes actually received are decoded. A zero-byte receive gives empty text,
        // which takes the invalid branch without arming another receive.
        String text = Encoding.UTF8.GetString(obj.buffer, 0, received);
        obj.ClearBuffer();

        Debug.Log("Player 1 Data Received: " + text);
        string[] items = text.Split('/');

        // For example, "9901/Bot" sets the info to "Bot". No new receive is armed here; the next
        // one follows the next send.
        if (items[0].Equals("9901") && items.Length >= 2)
        {
            MainController.player1.SetInfo(items[1]);
        }
        else if (items[0].Equals("9902"))
        {
            SendToPlayer1(dataCache);
        }
        else
        {
            float ang, pow;
            // A message with fewer than two fields or with a non-numeric field is dropped, and
            // another receive is armed only if bytes arrived.
            if (items.Length < 2 || !float.TryParse(items[0], out ang) || !float.TryParse(items[1], out pow))
            {
                Debug.Log("Player 1 sent invalid data");
                if (received > 0)
                {
                    ReceiveFromPlayer1();
                }
                return;
            }
            Debug.Log("pow: " + pow);
            // 파워가 낮을 경우 공이 굴러가지 않는 문제 해소
            if (pow < 1f)
            {
                pow = 10.0f;
                Debug.Log("pow: " + pow);
            }
            // The values are only stored here; MainController.Update starts the shot on its next
            // frame.
            MainController.SetPowerAndDirection(ang, pow);
        }
    }

    public void ReceiveFromPlayer2()
    {
        client2.BeginReceive(obj2.buffer, 0, obj2.bufferSize, SocketFlags.None, new AsyncCallback(DataReceived2), obj2);
    }

    /// <summary>
    /// Player2로부터 전송받은 데이터를 읽어들이는 메서드
    /// </summary>
    private void DataReceived2(IAsyncResult ar)
    {
        AsyncObject obj = (AsyncObject)ar.AsyncState;
        int received = client2.EndReceive(ar);
        String text = Encoding.UTF8.GetString(obj.buffer, 0, received);
        obj.ClearBuffer();

        Debug.Log("Player 2 Data Received: " + text);
        string[] items = text.Split('/');

        // Player 2 messages follow the same rules as player 1's, with client2, obj2 and Player2
        // used instead.
        if (items[0].Equals("9901") && items.Length >= 2)
        {
            MainController.player2.SetInfo(items[1]);
        } else if (items[0].Equals("9902"))
        {
            SendToPlayer2(dataCache);
        }
        else
        {
            float ang, pow;
            if (items.Length < 2 || !float.TryParse(items[0], out ang) || !float.TryParse(items[1], out pow))
            {
                Debug.Log("Player 2 sent invalid data");
                if (received > 0)
                {
                    ReceiveFromPlayer2();
                }
                return;
            }
            Debug.Log("pow: " + pow);
            // 파워가 낮을 경우 공이 굴러가지 않는 문제 해소
            if (pow < 1f)
            {
                pow = 10.0f;
                Debug.Log("pow: " + pow);
            }
            MainController.SetPowerAndDirection(ang, pow);
        }
    }

    /// <summary>
    /// 소켓의 연결을 해제합니다.
    /// </summary>
    public void CloseConnection()
    {
        try
        {
            // Only the listening socket is closed here; any exception is logged and not thrown
            // further.
            mainSock.Close();
        } catch (Exception ex)
        {
            Debug.Log(ex);
        }
    }
}
