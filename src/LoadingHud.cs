/*
 * Full-screen loading overlay that a stop button or the Android back button can dismiss. OnLoad
 * restarts the timer and reads the timeout and back-button settings. Stopping is only allowed once
 * cancel_time seconds have passed, and a cancel_time of zero disables that route entirely.
 * Cancelling hides the hud, re-enables the main view and sets the flag that IsCancelled reports.
 */
using UnityEngine;
using System.Collections.Generic;
using AYUI.UIFrame;

public class LoadingHud : AY_HudView
{
    bool _cancelled = false;
    float start_loading_time;
    float cancel_time = 8;
	bool allow_android_back_directly = true;

    public LoadingHud()
    {
    }

    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);

        BtnActions.Add("btn_StopLoading", TimeoutStopLoading);
        BtnActions.Add("btn_AndroidBack", ForAndroidBackStopLoading);
    }

    public override void OnLoad(object args)
    {
        base.OnLoad(args);

		Dictionary<string,object> argDict = (Dictionary<string,object>)args;
		// These are unboxing casts: the values must be stored exactly as float and bool, or the
		// casts throw. A missing key also throws.
		cancel_time = (float)argDict ["cancel_time"];
		allow_android_back_directly = (bool)argDict ["allow_android_back_directly"];

        start_loading_time = Time.time;
        // Cleared here so a reused hud does not start out cancelled.
        _cancelled = false;
    }

    public bool IsCancelled()
    {
        return _cancelled;
    }

    void TimeoutStopLoading()
    {
        // For example, with cancel_time 8 and loading started at t = 10, presses before t = 18 are
        // ignored.
        if ((cancel_time == 0.0f) || ((Time.time - start_loading_time) < cancel_time))
            return;
        CancelLoading();
    }

    void ForAndroidBackStopLoading()
    {
		// When direct back is not allowed, the back button follows the same timeout rule as the
		// stop button.
		if(allow_android_back_directly == false)
		{
			TimeoutStopLoading();
			return;
		}

        CancelLoading();
    }

    void CancelLoading()
    {
        _cancelled = true;
        AY_ViewManager.SetLoadingHud(false);
        AY_ViewManager.main.SetEnable();
    }
}
