/*
 * Checks the networking pair in a scene built by Play.Start: a client sends a message to a server
 * on this machine, and a stopped server frees its port. Non-public Server fields are read by
 * reflection to learn its address and what it received. The first test runs the blocking listener
 * on a background thread and polls for the message. Its finally block shuts client, server and
 * listener down, so the thread can end even when sending fails.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

public class NetworkTests
{
    /// <summary>
    /// Reads a non-public instance field by name. If no such field exists, GetField returns null
    /// and the GetValue call throws.
    /// </summary>
    private static object Private(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void ServerAtThisMachinesAddressReceivesTheClientsHelloWorld()
    {
        GameScene scene = Play.Start();
        Server server = scene.ScriptHandler.Server;
        Client client = scene.ScriptHandler.Client;

        server.EnableServer();
        string address = (string)Private(server, "serverIP");
        // Only a loopback address lets the test go on, so the message never leaves this machine.
        // The listener is stopped before failing so the port is not left held.
        if (address == null || !IPAddress.TryParse(address, out IPAddress ip) || !IPAddress.IsLoopback(ip))
        {
            (Private(server, "tcpListener") as TcpListener)?.Stop();
            Assert.Fail("the server's address " + address + " is not a loopback address: nothing is sent");
        }

        server.EnableListener = true;
        Exception failure = null;
        Thread listener = new Thread(() =>
        {
            // Errors that closing the socket can raise while the listener blocks are swallowed.
            // Any other exception is kept in failure and asserted null after the join.
            try
            {
                server.EnableServerListener();
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is System.IO.IOException || e is InvalidOperationException)
            {
            }
            catch (Exception e)
            {
                failure = e;
            }
        }) { IsBackground = true };
        listener.Start();

        string received = null;
        try
        {
            client.EnableClient();
            client.SendMessage();
            Stopwatch waited = Stopwatch.StartNew();
            // Polls every 20 ms for up to 5 s. The ?? turns a field not yet set into an empty
            // string so StartsWith cannot throw, which leaves received as "" rather than null on
            // time-out.
            while (waited.Elapsed < TimeSpan.FromSeconds(5) && !(received = (string)Private(server, "dataReceived") ?? "").StartsWith("Hello world"))
                Thread.Sleep(20);
        }
        finally
        {
            // Clearing the flag and closing both ends is what lets EnableServerListener return;
            // the join then waits up to 5 s for it.
            server.EnableListener = false;
            client.DisableClient();
            server.DisableServer();
            Assert.True(listener.Join(TimeSpan.FromSeconds(5)), "the listener thread did not end");
        }
        Assert.Null(failure);
        Assert.Equal("Hello world", received);
    }

    [Fact]
    public void AServerThatNoClientReachedStopsAndFreesItsPort()
    {
        Server server = Play.Start().ScriptHandler.Server;
        server.EnableServer();
        server.DisableServer();
        // A new listener on the same address and port 8001 starts only if DisableServer released
        // the socket. Otherwise Start throws SocketException and the test fails.
        TcpListener again = new TcpListener(IPAddress.Parse((string)Private(server, "serverIP")), 8001);
        again.Start();
        again.Stop();
    }
}
