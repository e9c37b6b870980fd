/*
 * Opens a TCP connection to the first IPv4 address of this device's own host on port 8001, the
 * port Server also listens on, and writes a fixed ASCII message over it. Every public method
 * returns early until Init has run, and DisableClient and SendMessage use the connection that
 * EnableClient creates.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Net;
using System;
using System.Text;

public class Client : MonoBehaviour
{
    private const int portNumber = 8001;
    private string serverIP = "192.168.0.1";
    private TcpClient client;
    private bool isInitialized;
    private ScriptHandler scriptHandler;
    public void Init(ScriptHandler sh)
    {
        scriptHandler = sh;
        isInitialized = true;
    }
    public void EnableClient()
    {
        if (!isInitialized)
            return;
        // Replaces the field's starting value, so the target is always this machine; null means no
        // IPv4 address exists and nothing connects.
        serverIP = GetLocalIPAddress();
        if (serverIP == null)
            return;
        try
        {
            client = new TcpClient();
            client.Connect(serverIP, portNumber);
        }
        catch (System.Exception error)
        {
            Debug.Log("Error..... " + error.Message);
        }
    }
    string GetLocalIPAddress()
    {
        IPHostEntry host;
        host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var item in host.AddressList)
        {
            if (item.AddressFamily == AddressFamily.InterNetwork)
                return item.ToString();
        }
        return null;
    }
    public void DisableClient()
    {
        if (!isInitialized)
            return;
        client.Close();
    }
    public void SendMessage()
    {
        if (!isInitialized)
            return;
        // Expects EnableClient to have connected; no framing is added, so the receiver gets
        // exactly the 11 ASCII bytes of the text.
        NetworkStream nwStream = client.GetStream();
        byte[] bytesToSend = ASCIIEncoding.ASCII.GetBytes("Hello world");
        nwStream.Write(bytesToSend, 0, bytesToSend.Length);
    }
}
