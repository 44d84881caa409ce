/*
 * Shows alert dialogs drawn with Unity's immediate-mode GUI. Each OpenAlertDialog call creates a
 * new GameObject with its own AY_OnGUI_Helper, named with the next guiId. InitWithAlertDialog
 * stores the text and callbacks and sets guiState. OnGUI then draws the one-button or two-button
 * layout every frame until a button runs its action and destroys the GameObject.
 */
using UnityEngine;
using System;

namespace RalbeVex.Private
{
    public class AY_OnGUI {
        /// <summary>
        /// State codes for guiState: 1 draws a dialog with only a cancel button, and 2 draws one
        /// with OK and cancel.
        /// </summary>
        private const int STATE_DEFAULT = 0;
        private const int STATE_OPEN_ALERT_DIALOG_ONE = 1;
        private const int STATE_OPEN_ALERT_DIALOG_TWO = 2;

        private AY_OnGUI instance;

        public class AY_OnGUI_Helper : MonoBehaviour {
            /// <summary>
            /// guiState selects what OnGUI draws. STATE_DEFAULT and any other unknown value draw
            /// nothing, so a helper that was never initialised stays invisible.
            /// </summary>
            public int guiState = AY_OnGUI.STATE_DEFAULT;

            private string alertTitle = null;
            private string alertMessage = null;
            private string alertOkLabel = null;
            private string alertCancelLabel = null;

            private Action alertActionOk = null;
            private Action alertActionCancel = null;

            public void InitWithAlertDialog(string title, string message, string cancelLabel, Action actionCancel) {
                alertTitle = title;
                alertMessage = message;
                alertCancelLabel = cancelLabel;

                // A null action leaves any earlier callback in place rather than clearing it.
                if (actionCancel != null) {
                    alertActionCancel = actionCancel;
                }

                guiState = AY_OnGUI.STATE_OPEN_ALERT_DIALOG_ONE;
            }

            public void InitWithAlertDialog(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel) {
                alertTitle = title;
                alertMessage = message;
                alertOkLabel = okLabel;
                alertCancelLabel = cancelLabel;

                // With a null OK action the button still closes the dialog.
                if (actionOK != null) {
                    alertActionOk = actionOK;
                }

                if (actionCancel != null) {
                    alertActionCancel = actionCancel;
                }

                guiState = AY_OnGUI.STATE_OPEN_ALERT_DIALOG_TWO;
            }

            void OnGUI() {
                switch(guiState) {
                    default: break;

                    case AY_OnGUI.STATE_OPEN_ALERT_DIALOG_ONE: OpenAlertDialogOneOnGUI(); break;
                    case AY_OnGUI.STATE_OPEN_ALERT_DIALOG_TWO: OpenAlertDialogTwoOnGUI(); break;
                }
            }

            void OpenAlertDialogOneOnGUI() {
                int totalWidth = Screen.width / 2;
                int totalHeight = Screen.height / 5;
                // For 1920x1080 this gives a 960x216 box at x 480, y 432.
                int totalTop = (Screen.height - totalHeight) / 2;
                int totalLeft = (Screen.width - totalWidth) / 2;

                // Container
                // A copy of the skin's Label style, so only the dialog's labels are centred.
                GUIStyle guiStyleLabel = new GUIStyle(GUI.skin.GetStyle("Label"));
                guiStyleLabel.alignment = TextAnchor.UpperCenter;

                GUI.Box(new Rect(totalLeft, totalTop, totalWidth, totalHeight), string.Empty);
                GUILayout.BeginArea(new Rect(totalLeft, totalTop, totalWidth, totalHeight));
                GUILayout.Label(alertTitle, guiStyleLabel);
                GUILayout.Space(10);
                GUILayout.Label(alertMessage, guiStyleLabel);
                GUILayout.EndArea();

                int cancelWidth = totalWidth / 2;
                int cancelHeight = totalHeight / 4;
                // The cancel button takes the right half of the box width and its bottom quarter:
                // on the 960x216 box at x 480, y 432 it is 480x54 at x 960, y 594.
                int cancelLeft = totalLeft + totalWidth - cancelWidth;
                int cancelTop = totalTop + totalHeight - cancelHeight;

                if (GUI.Button(new Rect(cancelLeft, cancelTop, cancelWidth, cancelHeight), alertCancelLabel)) {
                    if (alertActionCancel != null)
                        alertActionCancel.Invoke();

                    // The action runs before Destroy, which takes effect after the current frame,
                    // so the action may open another dialog.
                    Destroy(this.gameObject);
                }
            }

            void OpenAlertDialogTwoOnGUI() {
                // The box size and position match the one-button dialog, so the two kinds differ
                // only in their buttons.
                int totalWidth = Screen.width / 2;
                int totalHeight = Screen.height / 5;
                int totalTop = (Screen.height - totalHeight) / 2;
                int totalLeft = (Screen.width - totalWidth) / 2;

                // Container
                GUIStyle guiStyleLabel = new GUIStyle(GUI.skin.GetStyle("Label"));
                guiStyleLabel.alignment = TextAnchor.UpperCenter;

                GUI.Box(new Rect(totalLeft, totalTop, totalWidth, totalHeight), string.Empty);
                GUILayout.BeginArea(new Rect(totalLeft, totalTop, totalWidth, totalHeight));
                GUILayout.Label(alertTitle, guiStyleLabel);
                GUILayout.Space(10);
                GUILayout.Label(alertMessage, guiStyleLabel);
                GUILayout.EndArea();

                int okWidth = totalWidth / 2;
                int okHeight = totalHeight / 4;
                // OK takes the left half of the bottom quarter and Cancel the right half, so the
                // two buttons share a row without overlapping.
                int okLeft = totalLeft;
                int okTop = totalTop + totalHeight - okHeight;

                if (GUI.Button(new Rect(okLeft, okTop, okWidth, okHeight), alertOkLabel)) {
                    if (alertActionOk != null)
                        alertActionOk.Invoke();

                    Destroy(this.gameObject);
                }

                int cancelWidth = totalWidth / 2;
                int cancelHeight = totalHeight / 4;
                int cancelLeft = totalLeft + totalWidth - cancelWidth;
                int cancelTop = totalTop + totalHeight - cancelHeight;

                if (GUI.Button(new Rect(cancelLeft, cancelTop, cancelWidth, cancelHeight), alertCancelLabel)) {
                    if (alertActionCancel != null)
                        alertActionCancel.Invoke();

                    Destroy(this.gameObject);
                }
            }
        }

        /// <summary>
        /// guiId only keeps each dialog's GameObject name distinct. Several dialogs can be open at
        /// once, and each draws independently.
        /// </summary>
        static int guiId = 0;

        public static void OpenAlertDialog(string title, string message, string cancelLabel, Action actionCancel) {
            guiId ++;
            // Creating the GameObject with the component type adds AY_OnGUI_Helper at once, so
            // GetComponent finds it and the dialog is initialised in the same call, before its
            // first OnGUI.
            AY_OnGUI_Helper helper = new GameObject(string.Format("AlertDialog_{0}", guiId), new Type[] { typeof(AY_OnGUI_Helper) }).GetComponent<AY_OnGUI_Helper>();
            helper.InitWithAlertDialog(title, message, cancelLabel, actionCancel);
        }

        public static void OpenAlertDialog(string title, string message, string okLabel, string cancelLabel, Action actionOK, Action actionCancel) {
            guiId ++;
            AY_OnGUI_Helper helper = new GameObject(string.Format("AlertDialog_{0}", guiId), new Type[] { typeof(AY_OnGUI_Helper) }).GetComponent<AY_OnGUI_Helper>();
            helper.InitWithAlertDialog(title, message, okLabel, cancelLabel, actionOK, actionCancel);
        }
    }

}
