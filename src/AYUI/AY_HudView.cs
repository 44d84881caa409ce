using AYUI.UIController;

namespace AYUI.UIFrame
{
    /// <summary>
    /// A view shown over the others, such as the loading overlay.
    /// </summary>
    public class AY_HudView : AY_ViewController
    {
    }
}
