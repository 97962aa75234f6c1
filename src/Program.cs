/*
 * 起動.
 * Hands the engine stand-in the build's scene list and the resource table (prefab layouts by their
 * Resources path), then runs the host from scene Init with the device input of the file named as the
 * argument, or of standard input.
 */
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// シーンとプレハブの登録.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Init", InitLayout.Build);
        Host.RegisterScene("Title", TitleLayout.Build);
        Host.RegisterScene("StageSelect", StageSelectLayout.Build);
        Host.RegisterScene("Game", GameLayout.Build);
        foreach (var prefab in PrefabLayout.Table)
        {
            Host.RegisterResource(prefab.Key, prefab.Value);
        }
    }

    static void Main(string[] args)
    {
        Register();
        using (TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In)
        {
            Host.Run("Init", input);
        }
    }
}
