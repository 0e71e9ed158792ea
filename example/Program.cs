// The one start: loads the pen, then takes the player's input, one command a line, until it ends.
using System;

Game.Start();
Console.WriteLine("commands: click NAME, type NAME TEXT, pick LABEL, tilt X, touch NAME, wait SECONDS, show NAME");
for (string line; (line = Console.ReadLine()) != null;) Game.Do(line);
