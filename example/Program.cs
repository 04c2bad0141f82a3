// Host example: starts the game's scene and reads a player's commands from standard input, one a
// line, until the input ends or Quit is pressed.
using System;

using var host = new Host();
host.Run(Console.In, Console.Out);
