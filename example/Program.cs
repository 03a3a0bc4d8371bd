using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Plays the engine's part: loads the scene into the folder given (else one beside the program), runs
/// frames until the ad system has started, then pauses, resumes and quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scene.Load(args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(AppContext.BaseDirectory, "PersistentData"));

        for (int frame = 0; frame < 1000 && !VeltaliaAdSystem.Initialized; frame++)
        {
            EngineHost.RunFrame();
            Thread.Sleep(10);
        }
        if (!VeltaliaAdSystem.Initialized)
        {
            Console.Error.WriteLine("The ad system did not start.");
            return 1;
        }

        Console.WriteLine("Sessions: " + GameSave.Sessions + ", launches: " + GameSave.GameLaunch);
        EngineHost.SendPause(true);
        EngineHost.SendPause(false);
        EngineHost.RunFrame();
        return 0;
    }
}
