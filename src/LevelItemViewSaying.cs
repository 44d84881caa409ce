/*
 * Grid item view that lengthens its connector line on the first row and animates its first child
 * in and out. InitForEnterAnim sets the starting state (width at 85%, alpha 0) that PlayEnterAnim
 * tweens back to full size and opacity, so it is meant to run first. PlayExitAnim shrinks, lifts
 * and fades the child. Every animation method does nothing when the view has no children.
 */
using UnityEngine;

public class LevelItemViewSaying : LevelItemView
{
    [SerializeField] RectTransform m_Line;
    protected override void OnCommitData(AYUI.AY_GridView.GridItem item)
    {
        base.OnCommitData(item);
        if (item.itemIndex == 0)
        {
            m_Line.localPosition = new Vector2(m_Line.localPosition.x, m_Line.localPosition.y + 1000);
            m_Line.sizeDelta = new Vector2(m_Line.sizeDelta.x, m_Line.sizeDelta.y + 1000);
        }
    }
    GameObject GetAnimGameObject()
    {
        // The first child holds the animated content. Returning null lets callers skip an empty
        // item.
        return transform.childCount > 0 ? transform.GetChild(0).gameObject : null;
    }
    public override void InitForEnterAnim()
    {
        GameObject animGameObject = this.GetAnimGameObject();
        if (animGameObject == null)
            return;
        // Only x is narrowed, to 85%, which is the same width PlayExitAnim shrinks back to.
        animGameObject.transform.localScale = new Vector3(0.85f, 1, 1);
        // A CanvasGroup is added only when missing, so repeated calls reuse it. Its alpha fades
        // the whole child hierarchy at once.
        if (animGameObject.GetComponent<CanvasGroup>() == null)
            animGameObject.AddComponent<CanvasGroup>();
        animGameObject.GetComponent<CanvasGroup>().alpha = 0;
    }
    public override void PlayEnterAnim()
    {
        GameObject animGameObject = this.GetAnimGameObject();
        if (animGameObject == null)
            return;
        AY_Tween.ScaleTo(animGameObject, AY_Tween.Hash("time", 0.3f, "x", 1.0f, "y", 1.0f, "easetype", AY_Tween.EaseType.easeOutBack));
        AY_Tween.UGUIFadeTo(animGameObject, AY_Tween.Hash("time", 0.3f, "alpha", 1.0f, "easetype", AY_Tween.EaseType.easeOutSine));
    }
    public override void PlayExitAnim()
    {
        GameObject animGameObject = this.GetAnimGameObject();
        if (animGameObject == null)
            return;
        AY_Tween.ScaleTo(animGameObject, AY_Tween.Hash("time", 0.2f, "x", 0.85f, "y", 1.0f, "easetype", AY_Tween.EaseType.easeInSine));
        // The child moves to local y 100 while it shrinks and fades over the same 0.2 s.
        AY_Tween.MoveTo(animGameObject, AY_Tween.Hash("time", 0.2f, "y", 100, "islocal", true, "easetype", AY_Tween.EaseType.easeInSine));
        AY_Tween.UGUIFadeTo(animGameObject, AY_Tween.Hash("time", 0.2f, "alpha", 0f, "easetype", AY_Tween.EaseType.easeInSine));
    }
}
