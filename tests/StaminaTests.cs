using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// F33: bsStamina recovers over the server time of bsSeverTime (here the local TimeServer, never
/// NICT's address) and keeps its record in the save file that bsRootScript saves on quit.
/// </summary>
public class StaminaTests : IDisposable
{
    public StaminaTests()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        TimeServer.Start(port);
        bsSeverTime.Url = TimeServer.Url;
        Play.Scene("Framework");
    }

    public void Dispose()
    {
        TimeServer.Stop();
    }

    /// <summary>A record loaded for the first time (false), then filled in by the caller; gain 1 a second.</summary>
    static bsStamina Begin(string id, int max, int value)
    {
        bsStamina stamina = new bsStamina();
        Assert.False(stamina.LoadStamina(id));
        stamina.MaxValue = max;
        stamina.GainTime = 1;
        stamina.StaminaValue = value;
        return stamina;
    }

    static bsStamina Load(string id)
    {
        bsStamina stamina = new bsStamina();
        Assert.True(stamina.LoadStamina(id));
        return stamina;
    }

    /// <summary>Quits (bsRootScript saves) and starts again: a new process reads the save file afresh.</summary>
    static void Restart()
    {
        Engine.Quit();
        typeof(bsStamina).GetField("saveFile", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Play.Scene("Framework");
    }

    [Fact]
    public void StaminaRecoversOverServerTimeAndIsKeptAcrossRuns()
    {
        string id = Guid.NewGuid().ToString("N");
        string kept = Guid.NewGuid().ToString("N");
        Begin(id, 2, 0);
        Assert.False(new bsStamina().LoadStamina(kept));
        Thread.Sleep(2500);

        Assert.Equal(2, Load(id).StaminaValue);

        Restart();
        bsStamina stamina = Load(id);
        Assert.Equal(2, stamina.MaxValue);
        Assert.Equal(1, stamina.GainTime);
        Assert.Equal(2, stamina.StaminaValue);
        stamina = Load(kept);
        Assert.Equal(100, stamina.StaminaValue);
        Assert.Equal(100, stamina.MaxValue);
        Assert.Equal(300, stamina.GainTime);
        Play.NoErrors();
    }

    /// <summary>A first load counts from then, not from the start of the app; full after the periods still missing.</summary>
    [Fact]
    public void FirstLoadStartsTheClockThen()
    {
        Thread.Sleep(1100);
        bsStamina stamina = Begin(Guid.NewGuid().ToString("N"), 5, 0);
        Assert.Equal(0, stamina.StaminaValue);
        Assert.InRange(stamina.MaxGainTime, 4, 5);
    }
}
