using UnityEngine;
using AYUI.UIFrame;
using RalbeVex.Private;

/// <summary>
/// The object the engine starts first: it sets up the player, the level packs, the main view and
/// the analytics uploader, whose queue is saved when the app pauses or quits.
/// </summary>
public class GameApp : MonoBehaviour
{
    public static Player player;
    public static LevelMgr levelMgr;

    void Awake()
    {
        player = new Player();
        levelMgr = new LevelMgr();
        new GameObject("AY_ViewManager", typeof(RectTransform), typeof(AY_ViewManager));

        AY_GTA_Uploader.Init();
        AY_Helper.AddOnSystem((pause) => {
            if (pause) {
                AY_GTA_Uploader.WriteGtaLogList();
            }
        });
        AY_Helper.AddOnQuit(AY_GTA_Uploader.WriteGtaLogList);
        Debug.Log("GameApp: " + levelMgr.packs.Count + " level packs");
    }
}
