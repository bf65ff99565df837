// Stand-in for the game's web server and the activation-key (licence) server, written from the game's requests;
// it keeps its data in memory. Start: dotnet run -- --urls http://127.0.0.1:5080 [--dominoCount 500]

DominoServer.Create(args).Run();
