/*
 * Keeps a target RectTransform's bottom edge raised by a fraction of this object's height, and
 * reapplies it whenever this rect resizes.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class BoxFitter : MonoBehaviour
{
    #region Serialize
    [SerializeField]
    private RectTransform m_TargetTransform;

    [SerializeField]
    private float m_BottomRatio = 0.1f;
    #endregion

    private void SetBottom()
    {
        if (m_TargetTransform == null)
        {
            return;
        }

        Vector2 rect = (transform as RectTransform).rect.size;
        // The left offset becomes zero; a height of 200 with a ratio of 0.1 lifts the bottom by 20
        // units.
        m_TargetTransform.offsetMin = new Vector2(0, rect.y * m_BottomRatio);
    }


    private void OnRectTransformDimensionsChange()
    {
        SetBottom();
    }
}
