/* Stands in for the Twitter Kit plugin: a post prints one [share] line. */
using UnityEngine;

namespace TwitterKit.Unity
{
    public static class TwitterManager
    {
        public static void PostMessage(string message, Texture2D image)
        {
            Host.Print("[share] Twitter " + message.Replace("\n", "\\n") + (image != null ? " (image)" : ""));
        }
    }
}
