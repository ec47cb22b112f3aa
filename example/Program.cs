// The host's part of the game, in place of Unity: registers the scenes, loads the first one and
// runs the commands read from standard input, one a line.
using System;
using Example;

Scenes.Register();
Commands.Run("scene menu");
string line;
while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
