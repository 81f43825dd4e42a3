using System;

// The start: loads the menu, prints the screen, then runs the typed commands.
Host.Start();
Console.Write(Host.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    string output = Host.Execute(line);
    if (output != "")
    {
        Console.WriteLine(output.TrimEnd());
    }
}
