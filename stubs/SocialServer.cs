// Stand-in for the app's social server (not the real one): a plain TCP relay on 127.0.0.1 between
// the connected apps' Client.cs. The apps write UTF-8 messages each ending with "="; what it sends
// carries no "=" and goes one message per write. myAccount registers the connection; addAccount
// reaches the other parent as requestFriend; acceptAdd/refuseAdd go back as AcceptAdd/RefuseAdd;
// PKReQuest ("id+name+mode%parentAccount#childId") reaches the invited parent as PKInvite;
// PKResponse goes back to the inviter; once every player of a challenge sent MyScore, each gets a
// PKResult; heartTime and Close are taken. Send plays a dentist's side (or any message) to an app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class SocialServer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Dictionary<string, Socket> apps = new Dictionary<string, Socket>();
    readonly List<Socket> connections = new List<Socket>();
    // Per challenge (the inviter's account): the players' accounts and the scores sent in.
    readonly Dictionary<string, List<string>> players = new Dictionary<string, List<string>>(), scores = new Dictionary<string, List<string>>();
    // The children's names by id, from the challenges.
    readonly Dictionary<string, string> names = new Dictionary<string, string>();
    // Every message received and acted on, without its "=" (lock it to read while the apps run).
    public readonly List<string> Received = new List<string>();
    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static SocialServer Start()
    {
        var s = new SocialServer();
        s.listener.Start();
        new Thread(s.Accept) { IsBackground = true }.Start();
        return s;
    }

    // Whether a message starting with start was received.
    public bool Got(string start)
    {
        lock (Received) return Received.Any(m => m.StartsWith(start));
    }

    // Sends message to the app registered under account.
    public void Send(string account, string message)
    {
        Socket app;
        lock (apps) app = apps[account];
        lock (app) app.Send(Encoding.UTF8.GetBytes(message));
    }

    public void Dispose()
    {
        listener.Stop();
        lock (connections) foreach (var c in connections) c.Close();
    }

    void Accept()
    {
        while (true)
        {
            Socket c;
            try { c = listener.AcceptSocket(); }
            catch (Exception) { return; }
            lock (connections) connections.Add(c);
            new Thread(() => Serve(c)) { IsBackground = true }.Start();
        }
    }

    void Serve(Socket c)
    {
        var buffer = new List<byte>();
        var data = new byte[1024];
        string account = null;
        while (true)
        {
            int n;
            try { n = c.Receive(data); }
            catch (Exception) { return; }
            if (n == 0) return;
            buffer.AddRange(data.Take(n));
            // '=' is one byte in UTF-8 and never part of another character.
            for (int end; (end = buffer.IndexOf((byte)'=')) >= 0; buffer.RemoveRange(0, end + 1))
            {
                string m = Encoding.UTF8.GetString(buffer.ToArray(), 0, end);
                try { account = Handle(c, account, m); }
                catch (Exception e) { Console.WriteLine("[social] " + m + ": " + e.Message); }
                lock (Received) Received.Add(m);
            }
        }
    }

    // Acts on one message from the app on c (registered as account); returns its account.
    string Handle(Socket c, string account, string m)
    {
        int colon = m.IndexOf(':');
        string kind = colon < 0 ? m : m.Substring(0, colon), body = colon < 0 ? "" : m.Substring(colon + 1);
        string[] parts;
        switch (kind)
        {
            case "myAccount":
                account = body.Split(',')[0];
                lock (apps) apps[account] = c;
                break;
            case "addAccount":
                Send(body, "requestFriend:" + account);
                break;
            case "acceptAdd":
            case "refuseAdd":
                // A dentist's answer ("dentist,account") goes to the dentist, who is not an app here.
                if (!body.StartsWith("dentist,")) Send(body, (kind == "acceptAdd" ? "AcceptAdd:" : "RefuseAdd:") + account);
                break;
            case "PKReQuest":
                parts = body.Split('%');
                string[] inviter = parts[0].Split('+'), invited = parts[1].Split('#');
                lock (names) { names[inviter[0]] = inviter[1]; players[account] = new List<string> { account }; scores[account] = new List<string>(); }
                Send(invited[0], "PKInvite:" + account + "#" + inviter[0] + "#" + inviter[1] + "#" + inviter[2] + "#" + invited[1]);
                break;
            case "PKResponse":
                parts = body.Split('%');
                string[] responder = parts[1].Split('#');
                lock (names) { names[responder[1]] = responder[2]; if (parts[0] == "PKAce") players[responder[0]].Add(account); }
                Send(responder[0], "PKResponse:" + parts[0] + "%" + account + "#" + responder[1] + "#" + responder[2]);
                break;
            case "MyScore":
                parts = body.Split('%');
                string[] score = parts[1].Split('#');
                List<string> done = null;
                lock (names)
                {
                    scores[parts[0]].Add(account + "#" + names[score[0]] + "#" + score[1]);
                    if (scores[parts[0]].Count == players[parts[0]].Count) done = players[parts[0]];
                }
                if (done != null) foreach (string p in done) Send(p, "PKResult:" + string.Join("%", scores[parts[0]]));
                break;
            case "Close":
                lock (apps) apps.Remove(account);
                break;
        }
        return account;
    }
}
