using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What every test shares: a working directory and an application data folder (XDG_CONFIG_HOME) of its own, never the user's.
public abstract class HostTest
{
    private static readonly string home = Path.Combine(Path.GetTempPath(), "hit1get4-tests");

    /// <summary>
    /// Runs once per test process. Deleting the whole folder first means nothing left by an earlier
    /// run reaches these tests.
    /// </summary>
    static HostTest() {
        if (Directory.Exists(home)) {
            Directory.Delete(home, true);
        }
        Directory.CreateDirectory(Path.Combine(home, "Hit1Get4_Data"));
        Directory.CreateDirectory(Path.Combine(home, "config"));
        // Relative paths the game uses now resolve under this folder.
        Environment.CurrentDirectory = home;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
    }

    /// <summary>
    /// Each test starts without config.dat or a saved team. File.Delete does not throw when the
    /// file is absent.
    /// </summary>
    protected HostTest() {
        File.Delete(ConfigController.configPath);
        File.Delete(new ConfigController().teamPath);
    }

    // GameManager as a scene holds it, with the settings of an offline contest (the launch check lies before it).
    public static GameManager Manager() {
        GameObject managerObject = new GameObject("GameManager");
        managerObject.AddComponent<GameManager>();
        managerObject.SendMessage("Awake");
        managerObject.SendMessage("Start");
        // Set after Start, so this config replaces whatever Start left.
        GameManager.manager.config = new Config(true, 0, false, true, true);
        return GameManager.manager;
    }

    // config.dat as the organisers issue it, with ConfigController's own AES scheme.
    protected static void WriteConfig(string values) {
        // Encrypt is private and looked up by name. Renaming it makes this null, and Invoke then
        // throws.
        MethodInfo encrypt = typeof(ConfigController).GetMethod("Encrypt", BindingFlags.Instance | BindingFlags.NonPublic);
        File.WriteAllText(ConfigController.configPath, (string)encrypt.Invoke(new ConfigController(), new object[] { values }));
    }
}
