/*
 * Holds a fixed-size byte buffer and a socket for one asynchronous operation; ClearBuffer zeroes
 * all bufferSize bytes.
 */
using System;
using System.Net.Sockets;

public class AsyncObject 
{
	public byte[] buffer;
	public Socket workingSocket;
	public int bufferSize;
	
	public AsyncObject(int size) 
	{
		bufferSize = size;
		buffer = new byte[bufferSize];
	}

	public void ClearBuffer()
	{
		Array.Clear(buffer, 0, bufferSize);
	}
}
