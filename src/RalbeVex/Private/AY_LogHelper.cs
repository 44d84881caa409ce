/*
 * Keeps the 20 newest log lines in memory, newest first, and draws them with an on-screen toggle
 * and a Clear button over the right half of the screen. The static constructor creates its
 * persistent GameObject on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalbeVex.Private
{

	public class AY_LogHelper : MonoBehaviour {
		static AY_LogHelper instance = null;

		private static bool showDebug           = true;
		private static string buttonLabel       = "Hide";
		private static string showDebugLabel    = "Show";
		private static string hideDebugLabel    = "Hide";

		static List<string> debugLogs   = new List<string>();
		private static int maxLogsCount = 20;

		static AY_LogHelper() {
			Init();
		}

		public static void AddLog(string debugLog) {
			// When the list is full, the oldest entry at the end is dropped before the new one is
			// inserted at the front, so the count stays at most maxLogsCount.
			if (debugLogs.Count >= maxLogsCount) {
				debugLogs.RemoveAt(debugLogs.Count - 1);
			}

			debugLog = string.Format("{0}:\n {1}", DateTime.Now.ToString("yy-MM-dd HH:mm:ss fff"), debugLog);
			debugLogs.Insert(0, debugLog);

			Debug.Log(debugLog);
		}

		void OnGUI() {			
			// Sizes follow the screen: at 1000 px width the font is 20 and each button is 200 px
			// wide, with the toggle at x 800 and Clear at x 600.
			GUI.skin.label.fontSize = Screen.width / 50;

			if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 0, Screen.width / 5, Screen.height / 15), buttonLabel)) {
				showDebug = !showDebug;
				buttonLabel = showDebug? hideDebugLabel : showDebugLabel;
			}

			if (GUI.Button(new Rect(Screen.width - Screen.width / 5 * 2, 0, Screen.width / 5, Screen.height / 15), "Clear")) {
				debugLogs.Clear();
			}

			if (showDebug) {
				GUI.Box(new Rect(Screen.width / 2, Screen.height / 15, Screen.width / 2, Screen.height - Screen.height / 15), string.Empty);

				GUILayout.BeginArea(new Rect(Screen.width / 2, Screen.height / 15, Screen.width / 2, Screen.height - Screen.height / 15));

				for (int i = 0; i < debugLogs.Count; i ++) {
					GUILayout.Label(debugLogs[i]);
				}

				GUILayout.EndArea();
			}
		}

        void Awake () 
        {
            if (instance != null) {
                UnityEngine.Object.Destroy(this);
            } else {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        private static void Init() {
            if (instance == null) {
                new GameObject("AY_LogHelper", new Type[] { typeof(AY_LogHelper) });
            }         
        }
	}

}
