using UnityEngine;

namespace RalbeVex.Public
{
    public class AY_Debug
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }
    }
}
