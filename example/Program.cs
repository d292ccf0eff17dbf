using System;

// Starts the game in MainMenu and reads commands, one a line, until the end of the input.
Scenes.Register();
Host.Command("scene MainMenu");
for (string line; (line = Console.ReadLine()) != null;)
    Console.Write(Host.Command(line));
