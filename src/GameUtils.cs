using System;
using System.Collections;
using RalbeVex.Private;

public class GameUtils
{
    /// <summary>
    /// Runs action once the given number of frames has passed.
    /// </summary>
    public static void WaitForFramesDo(int frames, Action action)
    {
        AY_Helper.GetInstance().StartCoroutine(WaitForFrames(frames, action));
    }

    static IEnumerator WaitForFrames(int frames, Action action)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        action();
    }
}
