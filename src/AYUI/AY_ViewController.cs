using System;
using System.Collections.Generic;
using UnityEngine;
using AYUI.UIFrame;

namespace AYUI.UIController
{
    /// <summary>
    /// The view base of huds and dialogs. A button runs the BtnActions entry of its name; opening
    /// the view plays "init", then "enter", on each IAY_AnimClip in its children.
    /// </summary>
    public class AY_ViewController : MonoBehaviour
    {
        protected Dictionary<string, Action> BtnActions = new Dictionary<string, Action>();

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void OnInit()
        {
        }

        public virtual void OnLoad(object args)
        {
        }

        /// <summary>
        /// What a UI button calls with its name, and the Android back key with btn_AndroidBack.
        /// </summary>
        public void OnClick(string btnName)
        {
            Action action;
            if (BtnActions.TryGetValue(btnName, out action))
                action();
        }

        public void PlayOpenAnim()
        {
            IAY_AnimClip[] clips = GetComponentsInChildren<IAY_AnimClip>();
            foreach (IAY_AnimClip clip in clips)
                clip.Play("init");
            foreach (IAY_AnimClip clip in clips)
                clip.Play("enter");
        }
    }
}
