using System;
using UnityEngine;
using UnityEngine.UI;

// Starts the game at its first scene, Launch, and prints what the screen shows. Like the player, it reads
// ./Hit1Get4_Data/config.dat from the working directory.
public static class Program
{
    public static void Main() {
        LaunchScene scene = new LaunchScene();
        scene.Run();
        Console.WriteLine("Launch (" + Screen.width + "x" + Screen.height + ")");
        foreach (Transform shown in scene.canvas.GetComponentsInChildren<Transform>()) {
            Text text = shown.GetComponent<Text>();
            Console.WriteLine("  " + shown.name + (text != null ? ": " + text.text.Replace("\n", " ") : ""));
        }
    }
}
