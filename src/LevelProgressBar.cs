/*
 * Fills a circular sector to show progress through the level pack of the last won level, driven by
 * named clips through IAY_AnimClip. The "init" clip must come first: it reads the win info, works
 * out the from/to fractions and sets the starting angle. The "enter" clip then tweens between
 * those fractions, but only for a newly won level. Each tween update arrives in OnValueUpdate. Any
 * other clip name is ignored.
 */
using UnityEngine;
using AYUI.UIFrame;

public class LevelProgressBar : MonoBehaviour, IAY_AnimClip
{
    SectorGraphic sectorGraphic;
    /// <summary>
    /// This value is read when the object is created. "init" reads it again so the value is current
    /// when the clip plays.
    /// </summary>
    Player.LevelWinInfo winInfo = GameApp.player.lastLevelWinInfo;
    float from, to;


    public void Play(string animName)
    {
        if (animName == "init")
        {
            sectorGraphic = GetComponent<SectorGraphic>();

            this.winInfo = GameApp.player.lastLevelWinInfo;
            Player player = GameApp.player;
            LevelMgr levelMgr = GameApp.levelMgr;
            int selectedMainLevel = this.winInfo.SelectedMainLevel;
            int selectedSubLevel = this.winInfo.SelectedSubLevel;
            // Packs are indexed from zero, while main levels count from one.
            int levelCount = levelMgr.packs[selectedMainLevel - 1].levelCount;
            if (this.winInfo.IsNewLevel)
            {
                // For example, sub level 3 of 10 gives from 0.2 and to 0.3, so the sector starts
                // at 72°.
                from = (float)(selectedSubLevel - 1) / levelCount;
                to = (float)selectedSubLevel / levelCount;
                sectorGraphic.Degrees = 360f * from;
            }
            else
            {
                // An earlier pack shows a full circle.
                if (this.winInfo.SelectedMainLevel < player.TopMainLevel)
                {
                    sectorGraphic.Degrees = 360f;
                }
                else if (player.SelectedMainLevel == player.TopMainLevel)
                {
                    // The top pack shows only the levels before the top sub level. For example,
                    // top sub level 4 of 8 gives 360·3/8 = 135°.
                    sectorGraphic.Degrees = (float)(360 * (player.TopSubLevel - 1)) / levelCount;
                }
            }
        }
        else if (animName == "enter" && this.winInfo.IsNewLevel)
        {
            // OnValueUpdate is called by name with values running from `from` to `to`.
            AY_Tween.ValueTo(gameObject, AY_Tween.Hash("from", from, "to", to, "time", 0.8f, "onupdate", "OnValueUpdate"));
        }
    }
    void OnValueUpdate(float v)
    {
        // Converts the tweened fraction to degrees.
        sectorGraphic.Degrees = 360f * v;
    }
}
