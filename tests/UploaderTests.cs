/*
 * Exercises the event uploader end to end against the tracker that World puts behind WWW_HOST:
 * queued events go out in batches with the base params, open events go at once, a disabled flag
 * drops uploads, failed posts keep their events, and the queue survives a quit and a new start.
 * Sent picks requests by an event's s field, so tests sharing one tracker and one queue only see
 * their own events. The uploader's gaps are wall-clock, so most waits use World.Run, not
 * World.Steps.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AYUI.UIFrame;
using RalbeVex.Private;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class UploaderTests
{
    public UploaderTests() => World.Start();

    /// <summary>
    /// Base params with aid 7; a later test expects these first params to be the ones kept.
    /// </summary>
    static JSONNode Base => JSONNode.Parse("{\"aid\":7}");
    /// <summary>
    /// Built by string concatenation, so the name and sign must not contain quotes.
    /// </summary>
    static JSONNode Event(string sign, string name = "play") => JSONNode.Parse("{\"e\":\"" + name + "\",\"s\":\"" + sign + "\"}");

    /// <summary>The tracker's requests whose events hold this sign, and their data.</summary>
    static (string path, JSONNode data)[] Sent(string sign) => World.Tracker.Requests
        .Select(r => (r.path, data: JSONNode.Parse(r.data ?? "")))
        .Where(r => r.data != null && r.data["events"].Childs.Any(e => e["s"].Value == sign)).ToArray();

    [Fact]
    public void GameAppSetsUpTheGameAndSavesTheQueueOnQuit()
    {
        // GameApp, started by World, is expected to load packs of 10, 12 and 15 levels and create
        // the player and the main view.
        Assert.Equal(new[] { 10, 12, 15 }, GameApp.levelMgr.packs.Select(p => p.levelCount));
        Assert.NotNull(GameApp.player);
        Assert.NotNull(AY_ViewManager.main);
        AY_GTA_Uploader.UploadEvent(Base, Event("q1"));
        // Quitting writes the queue to gta_log_list in the temporary cache folder, and the event
        // must still reach the tracker afterwards, exactly once.
        EngineHost.Send("OnApplicationQuit");
        Assert.Contains("q1", AY_File.ReadFromFile("gta_log_list", Application.temporaryCachePath));
        World.Run(3, () => Sent("q1").Length > 0);
        Assert.Single(Sent("q1"));
    }

    [Fact]
    public void QueuedEventsArePostedTogetherWithTheBaseParamsAndLeaveTheQueue()
    {
        // True means the event was taken; the two events are expected in one post carrying aid 7,
        // both events, and cd within the last minute of UTC seconds.
        Assert.True(AY_GTA_Uploader.UploadEvent(Base, Event("u1")));
        AY_GTA_Uploader.UploadEvent(Base, Event("u2"));
        World.Run(3, () => Sent("u1").Length > 0);
        // An extra 1.5 s, past the 1 s interval World sets, so a second post of u1 would show up
        // and make Single fail.
        World.Run(1.5f);
        JSONNode data = Sent("u1").Single().data;
        Assert.Equal((7, 2), (data["aid"].AsInt, data["events"].Count));
        Assert.InRange(data["cd"].AsInt, AY_GTA.GetUtcDtSec() - 60, AY_GTA.GetUtcDtSec());
    }

    [Fact]
    public void SystemEventIsPostedAtOnceAndDisabledUploadsDrop()
    {
        // With gta_disabled at 1 the call returns false and d1 never reaches the tracker.
        AY_Data.SetInt("appparams", "gta_disabled", 1);
        Assert.False(AY_GTA_Uploader.UploadEvent(Base, Event("d1", "open")));
        AY_Data.SetInt("appparams", "gta_disabled", 0);
        AY_GTA_Uploader.UploadEvent(Base, Event("o1", "open"));
        // SpinUntil steps no frames, so the open event must be sent without waiting for a frame or
        // the interval, in a post holding only that event.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => Sent("o1").Length > 0, 3000));
        World.Run(1.5f);
        Assert.Equal(1, Sent("o1").Single().data["events"].Count);
        Assert.Empty(Sent("d1"));
    }

    [Fact]
    public void BatchesHoldAtMost100AndSkipSignsAlreadyInFlight()
    {
        // 112 events in all: the first post must hold 100 with dup only once, since a sign already
        // in flight is skipped, and the second the remaining 12 including the other dup.
        AY_GTA_Uploader.UploadEvent(Base, Event("dup"));
        AY_GTA_Uploader.UploadEvent(Base, Event("dup"));
        for (int i = 0; i < 110; i++) AY_GTA_Uploader.UploadEvent(Base, Event("n" + i));
        World.Run(5, () => Sent("dup").Length == 2);
        var batches = Sent("dup").Select(r => r.data["events"]).ToArray();
        Assert.Equal((100, 12), (batches[0].Count, batches[1].Count));
        Assert.Single(batches[0].Childs, e => e["s"].Value == "dup");
    }

    [Fact]
    public void BaseParamsAreKeptOnceTheyPassTheCheck()
    {
        // Params with a null event are taken but queue nothing; the later aid 9 must not replace
        // the kept params, so k1 goes out with aid 7.
        AY_GTA_Uploader.UploadEvent(Base, null);
        AY_GTA_Uploader.UploadEvent(JSONNode.Parse("{\"aid\":9}"), Event("k1"));
        World.Run(3, () => Sent("k1").Length > 0);
        Assert.Equal(7, Sent("k1").Single().data["aid"].AsInt);
    }

    [Fact]
    public void FailedPostKeepsTheEventsAndTheNextAttemptWaitsLonger()
    {
        // Its one connection is accepted and closed at once, so the post fails with no answer.
        var closing = new TcpListener(IPAddress.Loopback, 0);
        closing.Start();
        Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:" + ((IPEndPoint)closing.LocalEndpoint).Port);
        AY_GTA_Uploader.UploadEvent(Base, Event("f1"));
        World.Run(3, () => closing.Pending());
        Assert.True(closing.Pending());
        closing.AcceptTcpClient().Close();
        closing.Stop();
        Environment.SetEnvironmentVariable("WWW_HOST", World.Tracker.Url);
        // Back on the tracker, nothing is sent in the next 2.3 s, longer than the 1 s interval,
        // yet the retry must follow within 3 s more.
        World.Run(2.3f);
        Assert.Empty(Sent("f1"));
        World.Run(3, () => Sent("f1").Length > 0);
        Assert.Single(Sent("f1"));
    }

    [Fact]
    public void NextStartRestoresTheSavedQueueAndTheDebugAddress()
    {
        // Debug mode is expected to post to /t2/; the queue is written out, then a freshly loaded
        // copy of the assembly reads it in Init, and a null event starts its sending.
        AY_GTA_Uploader.SetDebug(true);
        AY_GTA_Uploader.UploadEvent(Base, Event("r1"));
        AY_GTA_Uploader.WriteGtaLogList();
        Type next = World.NextStart().GetType("RalbeVex.Private.AY_GTA_Uploader");
        next.GetMethod("Init").Invoke(null, null);
        next.GetMethod("UploadEvent").Invoke(null, new object[] { Base, null });
        // r1 must arrive twice, from this copy and the new start, both on /t2/, so the new start
        // restored the debug address too.
        World.Run(4, () => Sent("r1").Length == 2);
        // Both copies leave debug mode so later tests post to the normal path.
        next.GetMethod("SetDebug").Invoke(null, new object[] { false });
        AY_GTA_Uploader.SetDebug(false);
        Assert.Equal(new[] { "/t2/", "/t2/" }, Sent("r1").Select(r => r.path));
    }
}
