// Stand-in for Unity: the engine's statics (Debug, Time, Screen, Application, Input) and the plain components the scripts touch.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // Like a Unity player, the log goes to a file, Player.log in the working directory.
        private static readonly TextWriter log = TextWriter.Synchronized(new StreamWriter("Player.log", true) { AutoFlush = true });

        public static void Log(object message) {
            log.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static event Action quitting;

        // The host hears of it through quitting; the process goes on.
        public static void Quit() {
            quitting?.Invoke();
        }
    }

    public enum KeyCode
    {
        None,
        Tab
    }

    public static class Input
    {
        // The keyboard: the key that the host presses for the frame it runs now, None when none.
        public static KeyCode keyDownThisFrame = KeyCode.None;

        public static bool GetKeyDown(KeyCode key) {
            return key != KeyCode.None && key == keyDownThisFrame;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }

    public class Sprite : Object
    {
    }
}
