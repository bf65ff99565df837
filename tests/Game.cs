using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test: the server stand-in on a free loopback port, a temporary data folder, and the
/// example's scene started as a new process of the game would be, its splash closed.
/// </summary>
public abstract class Game : IDisposable
{
    protected WebApplication server;
    protected string data = Directory.CreateTempSubdirectory("dominoes").FullName;

    protected virtual bool closeSplash => true;
    protected virtual string scene => "game";
    protected virtual int dominoCount => 500;

    protected Game()
    {
        server = DominoServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--dominoCount", dominoCount.ToString() });
        server.StartAsync().Wait();
        Utility.dominoesPath = Utility.telriviaPath = Utility.trackerPath = server.Urls.First();
        Application.persistentDataPath = data;
        Restart();
        if (closeSplash) Run("ui SplashDialog.Hide");
    }

    /// <summary>
    /// A new start of the game in the same data folder: the game's statics as a new process has
    /// them, then the scene and its first frames.
    /// </summary>
    protected void Restart()
    {
        Dialog.openCount = 0;
        CameraController.active = true;
        CreationManager.info = null;
        CreationManager.isOnline = false;
        DominoManager.place = 0;
        DominoManager.maxDominoes = 500;
        DominoManager.dominoType = DominoManager.DominoType.Normal;
        StoreController.paid = false;
        Scene.Build(scene);
        Commands.Frames(1);
        Commands.Settle();
        // The history is static; the test scene has no UIManager and no history.
        if (scene == "game") StateManager.Clear();
    }

    protected string Run(string commands)
    {
        return string.Concat(commands.Split('\n').Select(Commands.Run));
    }

    protected static List<GameObject> Dominoes() => DominoManager.GetDominoes();

    protected static bool IsOpen(string name) => GameObject.Find(name) != null;

    protected static Vector3 Floor(float x, float y) => DominoManager.CastRay(new Vector2(x, y));

    protected void BuyFullVersion()
    {
        StoreController.paid = true;
        Run("ui StoreManager.BuyProductID com.telrivia.dominoessandbox.activate3\nui MessageDialog.Hide");
    }

    public void Dispose()
    {
        server.StopAsync().Wait();
        Directory.Delete(data, true);
    }
}
