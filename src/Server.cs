/*
 * Listens for TCP connections on the first IPv4 address of the local host, port 8001, and reads
 * one chunk of ASCII text from each accepted client into a field that the next client overwrites.
 * EnableServer must run before EnableServerListener, which uses the listener it creates, and
 * DisableServer closes the current client before stopping the listener.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class Server : MonoBehaviour
{
    private const int portNumber = 8001;
    private string serverIP = "192.168.0.122";
    private IPAddress iPAddress;
    private TcpListener tcpListener;
    private TcpClient tcpClient;
    private NetworkStream networkStream;
    private byte[] buffer;
    private int bytesRead;
    private string dataReceived;
    private bool enableListener;
    private bool isInitialized;
    private ScriptHandler scriptHandler;
    public bool EnableListener { get => enableListener; set => enableListener = value; }

    public void Init (ScriptHandler sh)
    {
        scriptHandler = sh;
        isInitialized = true;
    }
    public void EnableServer()
    {
        if (!isInitialized)
            return;
        // The field's starting value is replaced, so the listener binds to this machine's own IPv4
        // address; null leaves tcpListener unset.
        serverIP = GetLocalIPAddress();
        if (serverIP == null)
            return;
        try
        {
            iPAddress = IPAddress.Parse(serverIP);
            tcpListener = new TcpListener(iPAddress, portNumber);
            tcpListener.Start();
        }
        catch (System.Exception error)
        {
            Debug.Log("error : " + error.Message);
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
    public void EnableServerListener()
    {
        if (!isInitialized)
            return;
        // AcceptTcpClient and Read block the calling thread, and the flag is checked only between
        // clients, so clearing EnableListener ends the loop after the next connection is handled.
        while (EnableListener)
        {
            // The previous client is closed before the next one takes its place.
            tcpClient?.Close();
            tcpClient = tcpListener.AcceptTcpClient();
            networkStream = tcpClient.GetStream();
            buffer = new byte[tcpClient.ReceiveBufferSize];
            // One Read returns at most ReceiveBufferSize bytes, and can return fewer than the
            // client sent; 0 bytes, when the client has closed, yields an empty string.
            bytesRead = networkStream.Read(buffer, 0, tcpClient.ReceiveBufferSize);
            dataReceived = Encoding.ASCII.GetString(buffer, 0, bytesRead);
        }
    }
    public void DisableServerListner()
    {
        if (!isInitialized)
            return;
        tcpClient?.Close();
        networkStream?.Close();
    }
    public void DisableServer()
    {
        if (!isInitialized)
            return;
        // The current client, if any, is closed before the listener is stopped.
        DisableServerListner();
        tcpListener.Stop();
    }
}
