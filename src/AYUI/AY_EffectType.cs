namespace AYUI.UIData
{
    public enum AY_EffectType
    {
        None
    }
}
