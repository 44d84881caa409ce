/*
 * Stretches a RectTransform to fill its parent by putting its anchors on the parent's corners.
 */
using UnityEngine;

namespace AYUI.UIFrame
{
    public class AY_ViewUtil
    {
        /// <summary>
        /// Stretches the view over its whole parent.
        /// </summary>
        public static void TransformFullParent(RectTransform rectTransform)
        {
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
            // Zero offsets leave no margin, so each edge sits exactly on its anchor.
            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
        }
    }
}
