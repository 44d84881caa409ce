/// <summary>
/// The player's progress: the top level reached, the pack selected and the last level won.
/// </summary>
public class Player
{
    public class LevelWinInfo
    {
        public int SelectedMainLevel = 1;
        public int SelectedSubLevel = 1;
        public bool IsNewLevel;
    }

    public LevelWinInfo lastLevelWinInfo = new LevelWinInfo();
    public int TopMainLevel = 1;
    public int TopSubLevel = 1;
    public int SelectedMainLevel = 1;
}
