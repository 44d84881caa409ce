using UnityEngine;
using AYUI.UIFrame;

namespace AYUI
{
    /// <summary>
    /// A list whose rows are the AY_GridItemView components among its children. "init" commits each
    /// row's data and readies its enter animation; "enter" and "exit" play the rows' animations.
    /// </summary>
    public class AY_GridView : MonoBehaviour, IAY_AnimClip
    {
        public class GridItem
        {
            public int itemIndex;
        }

        public void Play(string animName)
        {
            AY_GridItemView[] rows = GetComponentsInChildren<AY_GridItemView>();
            for (int i = 0; i < rows.Length; i++)
            {
                if (animName == "init")
                {
                    rows[i].CommitData(new GridItem { itemIndex = i });
                    rows[i].InitForEnterAnim();
                }
                else if (animName == "enter")
                    rows[i].PlayEnterAnim();
                else if (animName == "exit")
                    rows[i].PlayExitAnim();
            }
        }
    }
}
