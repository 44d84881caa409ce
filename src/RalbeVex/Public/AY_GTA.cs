using System;

namespace RalbeVex.Public
{
    public class AY_GTA
    {
        /// <summary>
        /// UTC seconds since 1970.
        /// </summary>
        public static int GetUtcDtSec()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
