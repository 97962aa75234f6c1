/* Stands in for the IGAWorks (Adbrix) analytics plugin: each event prints one [analytics] line. */
using UnityEngine;

public static class IgaworksInitManager
{
    public static void LogEventFirstLogin() { Host.Print("[analytics] FirstLogin"); }
    public static void LogEventSelectStage(int stage) { Host.Print("[analytics] SelectStage " + stage); }
    public static void LogEventClearStage(int stage) { Host.Print("[analytics] ClearStage " + stage); }
    public static void LogEventRetryStage(int stage) { Host.Print("[analytics] RetryStage " + stage); }
    public static void LogEventHintStage(int stage) { Host.Print("[analytics] HintStage " + stage); }
}
