/*
 * Test helper: starts the game the way src/Program.cs does (the same registration, from scene Init)
 * in a fresh data folder, and drives the host frame by frame with the device-input commands.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class GameRun
{
    static StringWriter _Output;

    /// <summary>Everything the host printed since the start.</summary>
    public static string Output => _Output.ToString();

    /// <summary>Starts the game in a fresh data folder and runs until Init has loaded the stage.</summary>
    /// <param name="prepare">runs before the boot, e.g. to write save data</param>
    public static void Start(Action<string> prepare = null, float seconds = 4f)
    {
        Host.Reset();
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        typeof(Main).GetField("_IsInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        GameManager.NextStageNo = -1;
        _Output = new StringWriter();
        Host.Out = _Output;
        prepare?.Invoke(data);
        Program.Register();
        Host.Boot("Init");
        Host.Wait(seconds);
    }

    /// <summary>Runs input commands, one a line, as the start reads them.</summary>
    public static void Input(string lines)
    {
        foreach (var line in lines.Split('\n'))
        {
            Host.Command(line);
        }
    }

    /// <summary>Records stage n as the selection, makes the change and saves.</summary>
    public static void Record(int stage, Action<SaveManager> change = null)
    {
        var save = SaveManager.Instance;
        save.Config.RecordSelectStageIndex = stage;
        change?.Invoke(save);
        save.Save();
    }

    /// <summary>Starts the game and plays stage n with the tutorials seen; change runs before the save.</summary>
    public static GameManager PlayStage(int stage, Action<SaveManager> change = null)
    {
        Start();
        Record(stage, save =>
        {
            save.Config.IsTutorial1 = save.Config.IsTutorial2 = true;
            for (int i = 0; i < save.Config.IsGimmickTutorial.Length; i++)
            {
                save.Config.IsGimmickTutorial[i] = true;
            }
            change?.Invoke(save);
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        Host.Wait(3f);
        Xunit.Assert.Equal(stage, GameManager.Instance.StageNo);
        return GameManager.Instance;
    }

    /// <summary>Taps the screen point of a world position, as a person taps what the screen shows.</summary>
    public static void Tap(Vector3 world)
    {
        var p = Camera.main.WorldToScreenPoint(world);
        Host.Command(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
    }

    /// <summary>The active object of a hierarchy path.</summary>
    public static GameObject Find(string path) => GameObject.Find(path);
}
