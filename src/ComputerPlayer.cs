/*
 * An automatic client that connects to the game's listening socket on port 1447 and announces
 * itself with a 9901 info message. It then repeats a loop of receive, compute a shot, send, and
 * receive again. Each position string is parsed into a 5×2 grid, the first numbered ball with real
 * coordinates is chosen as the target, and the reply is an integer angle/distance pair. A first
 * field of 9909 closes the socket and ends the loop.
 */
using System;
using System.Text;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ComputerPlayer
{
    public Socket mainSock;
    AsyncObject obj1;
    public string address = "127.0.0.1";
    public int port = 1447;
    /// <summary>
    /// Row 0 is the cue ball and rows 1 to 4 are the numbered balls; column 0 is x and column 1 is
    /// z, with -1 marking an inactive ball.
    /// </summary>
    private int[,] balls = new int[5, 2];

    public ComputerPlayer()
    {
        Debug.Log("Computer Player Created");
        mainSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        mainSock.Connect(this.address, this.port);
        mainSock.Send(Encoding.UTF8.GetBytes("9901/Auto Player"));
        obj1 = new AsyncObject(1024);
        ReceiveData();
    }
    
    public void ReceiveData()
    {
        // DataReceived runs in a callback when data arrives, not on Unity's main thread.
        mainSock.BeginReceive(obj1.buffer, 0, obj1.bufferSize, SocketFlags.None, new AsyncCallback(DataReceived), obj1);
    }
    
    public void DataReceived(IAsyncResult ar)
    {
        Debug.Log("Computer received data");
        AsyncObject obj = (AsyncObject)ar.AsyncState;
        String text = Encoding.UTF8.GetString(obj.buffer);
        obj.ClearBuffer();
        mainSock.EndReceive(ar);
        
        // Only the first ten fields are parsed, so anything after the tenth value, including the
        // trailing slash, is ignored.
        string[] items = text.Split('/');

        int index = 0;
        // These defaults are sent if parsing or the math throws, so the server still gets an
        // answer.
        int ang = 90, dist = 50;
        try
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    balls[i, j] = int.Parse(items[index]);
                    index++;
                }
            }
            
            if (balls[0, 0] == 9909)
            {
                Close();
                return;
            }
            
            int targetBall = 0;
            
            // If every numbered ball is -1/-1, targetBall stays 0 and the aim is at the cue ball
            // itself, which gives angle 1 and distance -50.
            for (int i = 1; i < 5; i++)
            {
                int ballX = balls[i, 0];
                int ballY = balls[i, 1];
                if (ballX != -1 || ballY != -1)
                {
                    targetBall = i;
                    Debug.Log("WhiteBall:");
                    Debug.Log("(x, z): " + balls[0, 0] + ", " + balls[0, 1]);
                    Debug.Log("targetBall: " + targetBall);
                    Debug.Log("(x, z): " + ballX + ", " + ballY);
                    break;
                }
            }
            
            float whiteBallX = balls[0, 0];
            float whiteBallY = balls[0, 1];
            float targetBallX = balls[targetBall, 0];
            float targetBallY = balls[targetBall, 1];
            float angle = 0f;

            // 왼쪽 하단
            if (whiteBallX <= targetBallX)
            {
                if (whiteBallY <= targetBallY)
                {
                    angle = 1f + (Mathf.Atan2(targetBallX - whiteBallX, targetBallY - whiteBallY) * 180f / Mathf.PI);
                } else
                {
                    angle = 91f + (Mathf.Atan2(whiteBallY - targetBallY, targetBallX - whiteBallX) * 180f / Mathf.PI);
                }
            // 오른쪽 상단
            } else if (whiteBallY <= targetBallY)
            {
                angle = 271f + (Mathf.Atan2(targetBallY - whiteBallY, whiteBallX - targetBallX) * 180 / Mathf.PI);
            // 오른쪽 하단
            } else {
                angle = 181f + (Mathf.Atan2(whiteBallX - targetBallX, whiteBallY - targetBallY) * 180 / Mathf.PI);
            }
            

            // The distance, minus 50, is sent as the power; for the same example, sqrt(56² + 56²)
            // ≈ 79.2 gives 29.2, which becomes 29 after truncation.
            float distance = (float)Math.Sqrt(Math.Pow(whiteBallX - targetBallX, 2) + Math.Pow(whiteBallY - targetBallY, 2)) - 50f;
            
            Debug.Log("ang, dist: " + angle + ", " + distance);
            ang = (int)angle;
            dist = (int)distance;
        } catch (Exception e)
        {
            Debug.Log(e);
        }
        SendData(ang.ToString() + "/" + dist.ToString());
    }

    public void SendData(string sendData)
    {
        byte[] byData = Encoding.UTF8.GetBytes(sendData);
        mainSock.BeginSend(byData, 0, byData.Length, SocketFlags.None, new AsyncCallback(DataSend1), obj1);
    }

    private void DataSend1(IAsyncResult ar)
    {
        mainSock.EndSend(ar);
        // The next receive is armed only after the send completes, so at most one exchange is in
        // progress at a time.
        ReceiveData();
    }

    private void Close()
    {
        mainSock.Close();
    }
}
