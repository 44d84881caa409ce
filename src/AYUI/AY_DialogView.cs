using AYUI.UIController;

namespace AYUI.UIFrame
{
    /// <summary>
    /// A dialog opened by viewManager; its buttons are added in InitButton.
    /// </summary>
    public class AY_DialogView : AY_ViewController
    {
        public AY_ViewManager viewManager;

        public override void OnInit()
        {
            base.OnInit();
            InitButton();
        }

        protected virtual void InitButton()
        {
        }
    }
}
