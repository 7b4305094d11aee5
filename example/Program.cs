// The start: builds the scene, then plays the commands read from standard input (see README.md).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Engine.Reset(Environment.TickCount);
        PlayerPrefs.Open("playerprefs.txt");
        SceneBuilder.Build();
        Commands.Run(Console.In);
    }
}
