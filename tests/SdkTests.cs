/*
 * Exercises the SDK helpers through the engine host that World drives: RSA signature checks,
 * native dialog answers sent to a receiver object, delayed and repeating callbacks, three forms of
 * network request answered by the tracker at WWW_HOST, pause listeners, the on-screen log and
 * alert dialogs. Tests run one after another on one shared engine, so listeners, GUI and log
 * entries left by one test are still there in the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using RalbeVex.Private;
using UnityEngine;
using Xunit;

public class SdkTests
{
    /// <summary>
    /// Touching World runs its static constructor once, before the first test, which clears saved
    /// data and starts GameApp; later calls do nothing.
    /// </summary>
    public SdkTests() => World.Start();

    /// <summary>
    /// Texts of the drawn Label elements in draw order; the log test reads the newest entry at
    /// index 0.
    /// </summary>
    static string[] Labels() => EngineHost.Drawn.Where(d => d.kind == "Label").Select(d => d.text).ToArray();

    [Fact]
    public void CryptUtilVerifiesASignatureOnlyForItsOwnMessage()
    {
        using RSA rsa = RSA.Create(2048);
        // A fresh 2048-bit key pair each run, with the public key passed in SubjectPublicKeyInfo
        // form as the verifier's key bytes.
        byte[] publicKey = rsa.ExportSubjectPublicKeyInfo();
        byte[] data = Encoding.UTF8.GetBytes("receipt");
        // Signs with SHA-1 and PKCS#1 v1.5 padding; the second assert appends one character to the
        // message, so the same signature must then be refused.
        byte[] signature = rsa.SignData(data, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        Assert.True(AY_CryptUtil.VerifySignature_2048_Bit_PKCS1_v1_5(data, signature, publicKey));
        Assert.False(AY_CryptUtil.VerifySignature_2048_Bit_PKCS1_v1_5(Encoding.UTF8.GetBytes("receipt!"), signature, publicKey));
    }

    [Fact]
    public void NativeDialogAnswerReachesItsActionOnce()
    {
        // Each answer is sent twice for its id, yet the list must read 0, 1, 2 (negative,
        // positive, neutral) once each, so an action is expected to be gone after its first
        // answer.
        var answers = new List<int>();
        foreach (var (id, message) in new[] { ("n", "OnNegative"), ("p", "OnPositive"), ("u", "OnNeutral") })
        {
            AY_DialogHelper.AddAction(id, answers.Add);
            // The receiver object is found by the name AY_DialogHelper holds, and SendMessage
            // calls the named method with the id as its argument.
            GameObject.Find(AY_DialogHelper.unityReceiver).SendMessage(message, id);
            GameObject.Find(AY_DialogHelper.unityReceiver).SendMessage(message, id);
        }
        // An id with no registered action must add nothing.
        GameObject.Find(AY_DialogHelper.unityReceiver).SendMessage("OnPositive", "unknown");
        Assert.Equal(new[] { 0, 1, 2 }, answers);
    }

    [Fact]
    public void HelperRunsDelayedAndRepeatingCallbacks()
    {
        // With no count the callback runs once; with a count of 3 it is expected to run three
        // times.
        int once = 0, thrice = 0;
        AY_Helper.PerformWithDelay(0.5f, () => once++);
        AY_Helper.PerformWithDelay(0.5f, () => thrice++, 3);
        // Eight 0.05 s frames, short of the 0.5 s delay, so nothing has run yet.
        World.Steps(0.4f);
        Assert.Equal(0, once);
        // Two more seconds, 2.4 s in all, is enough for the single call and all three repeats.
        World.Steps(2);
        Assert.Equal((1, 3), (once, thrice));
    }

    [Fact]
    public void HelperSendsTheThreeRequestForms()
    {
        var answers = new List<WWW>();
        var form = new WWWForm();
        form.AddField("data", "form");
        AY_Helper.NetworkHelper("https://api.example/a", form, answers.Add);
        AY_Helper.NetworkHelper("https://api.example/b", 5, form, answers.Add);
        AY_Helper.NetworkHelper("https://api.example/c", "data=body", answers.Add, new Dictionary<string, string> { { "Content-Type", "application/json" } });
        // Steps frames in wall-clock time until all three answers arrive or 5 s pass.
        World.Run(5, () => answers.Count == 3);
        Assert.Equal(3, answers.Count(www => www.isDone && www.error == null));
        // The tracker records each request as path and body, so only the path is compared and the
        // api.example host does not matter.
        var requests = World.Tracker.Requests;
        Assert.Contains(("/a", "form"), requests);
        Assert.Contains(("/b", "form"), requests);
        Assert.Contains(("/c", "body"), requests);
    }

    [Fact]
    public void HelperTimeoutFormCallsBackBeforeTheRequestIsDone()
    {
        // Started but never accepted, so a request to this listener gets no answer.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // The address is set back right after the call, so this request targets the silent
        // listener while later requests reach the tracker again.
        Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
        WWW answer = null;
        AY_Helper.NetworkHelper("https://api.example/slow", 1, null, www => answer = www);
        Environment.SetEnvironmentVariable("WWW_HOST", World.Tracker.Url);
        // With a 1 s timeout the callback must not have run at 0.9 s, but by 1.1 s it must have
        // run with a WWW that is still not done.
        World.Steps(0.9f);
        Assert.Null(answer);
        World.Steps(0.2f);
        Assert.False(answer.isDone);
        silent.Stop();
    }

    [Fact]
    public void FirstNotPausedCallReachesOnlyTheWithStartListeners()
    {
        // The plain listener misses the first not-paused call; the with-start listener hears both
        // calls, giving start False, start True, system True.
        var calls = new List<string>();
        AY_Helper.AddOnSystem(paused => calls.Add("system " + paused));
        AY_Helper.AddOnSystemWithStart(paused => calls.Add("start " + paused));
        EngineHost.Send("OnApplicationPause", false);
        EngineHost.Send("OnApplicationPause", true);
        Assert.Equal(new[] { "start False", "start True", "system True" }, calls);
    }

    [Fact]
    public void LogHelperShowsTheNewest20AndHidesAndClears()
    {
        // 21 entries: the view keeps the newest 20, newest first, so entry 1 is dropped and entry
        // 2 is the last label.
        for (int i = 1; i <= 21; i++) AY_LogHelper.AddLog("entry " + i);
        EngineHost.Step();
        Assert.Equal(20, Labels().Length);
        Assert.EndsWith("entry 21", Labels()[0]);
        Assert.EndsWith("entry 2", Labels()[19]);
        // Hide removes every label, while Show brings back all 20, so hiding keeps the entries and
        // only Clear empties them.
        World.ClickButton("Hide");
        Assert.Empty(Labels());
        EngineHost.Step();
        World.ClickButton("Show");
        Assert.Equal(20, Labels().Length);
        World.ClickButton("Clear");
        Assert.Empty(Labels());
    }

    [Fact]
    public void AlertDialogButtonRunsItsActionAndCloses()
    {
        string pressed = null;
        // Each button runs only its own action; appending with += shows the order, ok before
        // close.
        AY_OnGUI.OpenAlertDialog("Title", "Two buttons", "OK", "Cancel", () => pressed = "ok", () => pressed = "cancel");
        EngineHost.Step();
        Assert.Contains("Two buttons", Labels());
        World.ClickButton("OK");
        AY_OnGUI.OpenAlertDialog("Title", "One button", "Close", () => pressed += " close");
        EngineHost.Step();
        World.ClickButton("Close");
        EngineHost.Step();
        Assert.Equal("ok close", pressed);
        // After both dialogs close, only the log view's Hide and Clear buttons may still be drawn.
        Assert.DoesNotContain(EngineHost.Drawn, d => d.kind == "Button" && d.text != "Hide" && d.text != "Clear");
    }
}
