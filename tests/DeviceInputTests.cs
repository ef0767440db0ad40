using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>F37 bsGyro and bsAndroidKey: values from the device's input.</summary>
public class DeviceInputTests
{
    /// <summary>A game script that updates the Android keys every frame and reads them.</summary>
    class KeyReader : MonoBehaviour
    {
        public List<string> Seen = new List<string>();

        void Update()
        {
            bsAndroidKey.Update();
            // One line per frame: back pressed, back time, menu pressed, home time.
            Seen.Add(bsAndroidKey.GetBackKey() + " " + bsAndroidKey.GetBackKeyTime() + " " + bsAndroidKey.GetMenuKey() + " " + bsAndroidKey.GetHomeKeyTime());
        }
    }

    [Fact]
    public void GyroGivesTheGravityAndKeysTheirPressTime()
    {
        Play.Scene("Framework");
        // bsGyro reads the gravity straight from Input.gyro.
        Input.gyro.gravity = new Vector3(0.1f, -0.9f, 0.4f);
        Assert.Equal(new Vector3(0.1f, -0.9f, 0.4f), new Vector3(bsGyro.x, bsGyro.y, bsGyro.z));

        KeyReader reader = bsWindow.CreateGameObject(null, "keys").AddComponent<KeyReader>();
        // This first frame records the state before any key is held.
        Assert.True(Player.Frames(1));
        Input.SetKey(KeyCode.Escape, true);
        // Escape is held two frames: pressed and timed 1 on the first, timed 2 on the second.
        Assert.True(Player.Frames(2));
        Input.SetKey(KeyCode.Escape, false);
        Input.SetKey(KeyCode.Menu, true);
        Input.SetKey(KeyCode.Home, true);
        Assert.True(Player.Frames(1));
        Input.SetKey(KeyCode.Menu, false);
        Input.SetKey(KeyCode.Home, false);
        Assert.True(Player.Frames(1));
        // the press is true on its first frame only; the time counts the frames held
        Assert.Equal(new[] { "False 0 False 0", "True 1 False 0", "False 2 False 0", "False 0 True 1", "False 0 False 0" }, reader.Seen.ToArray());
        Play.NoErrors();
    }
}
