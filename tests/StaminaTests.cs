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
        // Port 0 lets the system pick a free port. The listener is stopped so the time server can
        // take that port.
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
        // A new id has no record, so its first load returns false.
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
        // saveFile is a static cache of the save file. Clearing it makes the next load read from
        // disk, as a new process would.
        typeof(bsStamina).GetField("saveFile", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Play.Scene("Framework");
    }

    [Fact]
    public void StaminaRecoversOverServerTimeAndIsKeptAcrossRuns()
    {
        string id = Guid.NewGuid().ToString("N");
        string kept = Guid.NewGuid().ToString("N");
        Begin(id, 2, 0);
        // Even this failed load leaves a record, which after the restart reads back as 100, 100
        // and 300.
        Assert.False(new bsStamina().LoadStamina(kept));
        // 2.5 s at one gain a second is two gains, reaching the max of 2.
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
        // The wait shows the clock starts at the load. Counted from app start, over a second would
        // already have passed.
        Thread.Sleep(1100);
        bsStamina stamina = Begin(Guid.NewGuid().ToString("N"), 5, 0);
        Assert.Equal(0, stamina.StaminaValue);
        // Five gains of 1 s each are missing; the range allows for time passed during the call.
        Assert.InRange(stamina.MaxGainTime, 4, 5);
    }

    /// <summary>A reading between two gains keeps the part of the period already run.</summary>
    [Fact]
    public void ReadingBetweenGainsKeepsThePeriodRun()
    {
        bsStamina stamina = Begin(Guid.NewGuid().ToString("N"), 5, 0);
        Thread.Sleep(1500);
        Assert.Equal(1, stamina.StaminaValue);
        // 1.5 s is one gain plus half a period, so about 0.5 s is left.
        Assert.InRange(stamina.NextGainTime, 0.2, 0.8);
    }

    /// <summary>A server that never answers, then none at all: null, within the time limit.</summary>
    [Fact]
    public void ServerTimeIsNullWhenTheServerNeverAnswersOrIsGone()
    {
        // The connection opens, but no reply ever comes.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        bsSeverTime.Url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
        string time = "none";
        // Running on a background thread lets a hang fail the Join instead of holding the run.
        // Starting at "none" shows the call really set null.
        Thread call = new Thread(() => time = bsSeverTime.GetSeverTime()) { IsBackground = true };
        call.Start();
        Assert.True(call.Join(20000));
        Assert.Null(time);

        // With nothing listening now, the connection itself fails.
        silent.Stop();
        Assert.Null(bsSeverTime.GetSeverTime());
    }
}
