// The host program: loads the scene, then runs the commands read from standard input until quit.
using System;

HammerScene.Load();
string line;
while ((line = Console.ReadLine()) != null && HammerScene.Run(line))
{
}
UnityEngine.Player.Quit();
