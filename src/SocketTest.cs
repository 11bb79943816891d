/*
 * Fetches a named file from a gateway over a blocking TCP connection; Start requests version.txt
 * and logs the status and the text. getGaywayFile puts a JSON request behind a six-byte header. It
 * then reads a six-byte reply header whose last two bytes give the body length, reads that many
 * bytes and decodes them as UTF-8.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net.Sockets;
using LitJson;

public class SocketTest : Base
{
    // The gateway Start asks; the host sets it.
    public string strGateIP = "192.168.1.233";
    public int nGatePort = 7890;

	// Use this for initialization
	void Start ()
    {
        // Stays the text "null" unless the call returns "ok".
        string msg = "null";
        string ret = getGaywayFile(strGateIP, nGatePort, "version.txt" , ref msg);
        Debug.Log(msg);
        Debug.Log(ret);
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void test()
    {
        
    }
	
    /// <summary>
    /// 获取网关中的文件
    /// </summary>
    /// <param name="ip">网关ip</param>
    /// <param name="port">网关端口</param>
    /// <param name="name">文件名</param>
    /// <param name="ret">文件内容</param>
    /// <returns>ok其他都是异常</returns>
    public string getGaywayFile( string ip , int port ,string name , ref string ret)
    {
        // Returns "ok" only after a full exchange and writes the body into ret; each failure path
        // closes the socket and returns a code, leaving ret unchanged.
        Socket socketSend = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            socketSend.Connect(ip, port);
        }
        catch(SocketException)
        {
            socketSend.Close();
            return "connect_error";
        }

        string info = "{\"cmd\":\"file\",\"name\":\"" + name+ "\"}";
        // Convert.ToByte throws OverflowException above 255, so the JSON must stay within 249
        // UTF-8 bytes for the total to fit; for "version.txt" the JSON is 35 bytes, giving byte 1
        // = 39, byte 5 = 35 and a 41-byte packet.
        byte byteinfo = Convert.ToByte(Encoding.UTF8.GetByteCount(info));
        byte bytelen = Convert.ToByte(byteinfo + 4);
        byte totallen = Convert.ToByte(byteinfo + 6);
        byte[] sendByte = new byte[totallen];

        for (int i = 0; i < sendByte.Length; i++)
        {
            sendByte[i] = 0;            
        }
        sendByte.SetValue(bytelen, 1);
        sendByte.SetValue(byteinfo, 5);

        byte[] cmdByte = Encoding.UTF8.GetBytes(info);
        for (int i = 0; i < byteinfo; i++)
        {
            sendByte[i + 6] = cmdByte[i];
        }
        socketSend.Send(sendByte);

        int bytesRec=0;
        byte[] temp = new byte[6];
        try
        {
            // A single Receive may return fewer than six bytes, and that is reported as len_error.
            bytesRec = socketSend.Receive(temp);
        }
        catch(SocketException)
        {
            socketSend.Close();
            return "read_error";
        }

        
        if (bytesRec != 6)
        {
            socketSend.Close();
            return "len_error";
        }

        // Big-endian 16-bit body length from header bytes 4 and 5, e.g. 0x01, 0x2C gives 300.
        int len = temp[4] * 256 + temp[5];
        byte[] returnByte = new byte[len];
        try
        {
            bytesRec = 0;
            while (bytesRec < len)
            {
                int n = socketSend.Receive(returnByte, bytesRec, len - bytesRec, SocketFlags.None);
                // Zero means the peer closed; the loop stops and the unread tail of returnByte
                // stays zero.
                if (n == 0)
                    break;
                bytesRec += n;
            }
        }
        catch(SocketException)
        {
            socketSend.Close();
            return "read_error";
        }
        socketSend.Close();

        string data = Encoding.UTF8.GetString(returnByte);
        ret = data;
        return "ok";
    }
}
