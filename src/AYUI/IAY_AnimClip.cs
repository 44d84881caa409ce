namespace AYUI.UIFrame
{
    public interface IAY_AnimClip
    {
        void Play(string animName);
    }
}
