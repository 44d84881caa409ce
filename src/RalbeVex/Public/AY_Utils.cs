namespace RalbeVex.Public
{
    public class AY_Utils
    {
        /// <summary>
        /// The build's target platform: 1 Android, 2 iOS, 0 any other.
        /// </summary>
        public static int GetTargetType()
        {
#if UNITY_ANDROID
            return 1;
#elif UNITY_IOS
            return 2;
#else
            return 0;
#endif
        }
    }
}
