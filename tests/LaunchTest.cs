/*
 * Drives the Launch scene through its refusals and its sign-in form. One test runs it without
 * config.dat and then with an encrypted one, and expects the message box and no Enter button both
 * times, though the second config is read into GameManager's Config. The other test presses Tab
 * frame by frame and follows the focus. Each run builds a fresh LaunchScene and calls Run before
 * reading its launch controller.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LaunchTest : HostTest
{
    [Fact]
    public void LaunchRefusesWithoutConfigAndWhenTheDateRangeHasEnded() {
        LaunchScene scene = new LaunchScene();
        scene.Run();
        Assert.StartsWith("실행 정보가 유효하지 않습니다.", scene.launch.messageBox.GetComponentInChildren<Text>().text);
        Assert.True(scene.launch.messageBox.activeSelf);
        Assert.False(scene.launch.enterButton.activeSelf);

        // The fields are read back by the asserts below as stage mode off, online, the API URL and
        // the end date, yet Enter stays hidden.
        WriteConfig("False|Normal|True|http://127.0.0.1:9|admin|contest|league|league2|True|True|2020-01-01|2020-12-31");
        scene = new LaunchScene();
        scene.Run();
        Assert.True(scene.launch.messageBox.activeSelf);
        Assert.False(scene.launch.enterButton.activeSelf);
        Config config = GameManager.manager.config;
        Assert.False(config.isStageOn);
        Assert.True(config.isOnline);
        Assert.Equal("http://127.0.0.1:9", config.apiUrl);
        Assert.Equal(new DateTime(2020, 12, 31), config.endDate);
    }

    [Fact]
    public void TabMovesFocusFromIdToTokenToEnterAndBack() {
        LaunchScene scene = new LaunchScene();
        scene.Run();
        GameObject[] order = { scene.launch.idInputfield.gameObject, scene.launch.tokenInputfield.gameObject, scene.launch.enterButton, scene.launch.idInputfield.gameObject };
        foreach (GameObject focused in order) {
            // The key is set for exactly one Update and cleared right after, because the stub's
            // GetKeyDown matches any frame while keyDownThisFrame holds Tab; the fourth press
            // wraps from Enter back to the id field.
            Input.keyDownThisFrame = KeyCode.Tab;
            scene.canvas.SendMessage("Update");
            Input.keyDownThisFrame = KeyCode.None;
            Assert.Same(focused, EventSystem.current.currentSelectedGameObject);
        }
    }
}
