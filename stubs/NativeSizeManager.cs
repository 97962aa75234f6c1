/* Stands in for the native screen-size plugin: an iPhone X series screen is one taller than 2:1. */
using UnityEngine;

public static class NativeSizeManager
{
    public static bool IsIphoneXSeries() { return Screen.height > 2 * Screen.width; }
}
