using System.Collections.Generic;
using UnityEngine;
using AYUI.UIController;
using AYUI.UIData;

namespace AYUI.UIFrame
{
    /// <summary>
    /// The main view: it opens views under itself, keeps the dialogs on a stack and the one
    /// loading overlay, and turns its own input on and off.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class AY_ViewManager : MonoBehaviour
    {
        public static AY_ViewManager main;

        LoadingHud loadingHud;
        List<AY_DialogView> dialogs = new List<AY_DialogView>();

        void Awake()
        {
            main = this;
        }

        public static void SetLoadingHud(bool show, float cancelTime = 8f, bool allowAndroidBackDirectly = true)
        {
            if (main.loadingHud != null)
            {
                Destroy(main.loadingHud.gameObject);
                main.loadingHud = null;
            }
            if (show)
            {
                Dictionary<string, object> args = new Dictionary<string, object>();
                args["cancel_time"] = cancelTime;
                args["allow_android_back_directly"] = allowAndroidBackDirectly;
                main.loadingHud = main.OpenView<LoadingHud>(args);
            }
        }

        public T OpenView<T>(object args = null) where T : AY_ViewController
        {
            GameObject view = new GameObject(typeof(T).Name, typeof(RectTransform), typeof(T));
            view.transform.SetParent(transform);
            T controller = view.GetComponent<T>();
            AY_DialogView dialog = controller as AY_DialogView;
            if (dialog != null)
            {
                dialog.viewManager = this;
                dialogs.Add(dialog);
            }
            controller.OnInit();
            controller.OnLoad(args);
            controller.PlayOpenAnim();
            return controller;
        }

        public void CloseCurrDialog(AY_EffectType effectType)
        {
            if (dialogs.Count == 0)
                return;
            AY_DialogView dialog = dialogs[dialogs.Count - 1];
            dialogs.RemoveAt(dialogs.Count - 1);
            Destroy(dialog.gameObject);
        }

        public void SetEnable()
        {
            GetComponent<CanvasGroup>().interactable = true;
        }

        public void SetDisable()
        {
            GetComponent<CanvasGroup>().interactable = false;
        }
    }
}
