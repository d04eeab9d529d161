// The start: dotnet run --project example -- SCENE, then one command a line on standard input.
using System;

Scene scene = Scene.Build(args.Length > 0 ? args[0] : "");
if (scene == null)
{
    Console.WriteLine("Scenes: " + string.Join(", ", Scene.Names));
    return 1;
}
string line;
while ((line = Console.ReadLine()) != null) scene.Run(line);
return 0;
