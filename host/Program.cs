using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then reads one command a line from standard input and runs the
/// frame loop between them.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scene.Start();
        string line;
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
                break;
        }
        return 0;
    }
}
