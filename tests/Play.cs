// Test helper: every test starts from a reset engine, empty PlayerPrefs and the start's scene.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Builds the scene on a reset engine and plays the commands, as the start does.</summary>
    public static GameController Start(string commands = "wait 3")
    {
        Engine.Reset(1);
        LocalizationManager.instance = null;
        var gc = SceneBuilder.Build();
        Run(commands);
        return gc;
    }

    public static void Run(string commands) => Commands.Run(new StringReader(commands));

    public static string Text(string objectName) => GameObject.Find(objectName).GetComponent<tk2dTextMesh>().text;
}
