// The start: does the engine's part and no more. It creates the GameApp object, steps frames at
// 30 a second for the seconds given (3 when none are), sends OnApplicationQuit and exits.
using System.Globalization;
using UnityEngine;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3f;
new GameObject("GameApp", typeof(GameApp));
int frames = 0;
for (; frames < seconds * 30; frames++)
    EngineHost.Step(1f / 30);
EngineHost.Send("OnApplicationQuit");
Debug.Log("Quit after " + frames + " frames, at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
