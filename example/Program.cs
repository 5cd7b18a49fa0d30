// The host's part: loads the room scene as Unity would, then runs it at 60 frames per second from typed commands.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        var room = RoomScene.Load();
        Console.WriteLine(room.Status());
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) { continue; }
            Console.WriteLine(room.Command(line));
        }
    }
}
