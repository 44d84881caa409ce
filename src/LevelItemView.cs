/// <summary>
/// A row of the level list.
/// </summary>
public class LevelItemView : AYUI.AY_GridItemView
{
}
