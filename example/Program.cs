using System;
using System.IO;
using UnityEngine;

// The start: builds the scene, points the game at the server stand-in, then reads the player's
// input as typed commands, one a line, until the input ends or the game quits. The end of the input
// quits the game, as closing its window does.
string server = "http://127.0.0.1:5080";
string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DominoesSandbox");
string scene = "game";
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--server") server = args[i + 1];
    else if (args[i] == "--data") data = args[i + 1];
    else if (args[i] == "--scene") scene = args[i + 1];
}

Utility.dominoesPath = Utility.telriviaPath = Utility.trackerPath = server.TrimEnd('/');
Application.persistentDataPath = data;
Directory.CreateDirectory(data);

Scene.Build(scene);
Commands.Frames(1);
Commands.Settle();

string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    try
    {
        Console.Write(Commands.Run(line));
    }
    catch (Exception e)
    {
        Console.Error.WriteLine($"{line}: {e.Message}");
    }
}
Application.Quit();
