// A small working replacement for the SimpleInput asset (on-screen joysticks and buttons on
// Android), written from the game's calls; not the asset itself. A button pressed on the screen
// is "down" for the next frame, released "up" for the next frame; a joystick holds its axes.
using System.Collections.Generic;
using UnityEngine;

public static class SimpleInput
{
    class State { public bool held; public int down = -1, up = -1; }
    static readonly Dictionary<string, State> buttons = new Dictionary<string, State>();

    public class AxisInput
    {
        public float value;
    }

    // What an on-screen button does when a finger presses or lifts it.
    public static void SetButton(string name, bool pressed)
    {
        if (!buttons.TryGetValue(name, out var s)) buttons[name] = s = new State();
        if (s.held == pressed) return;
        s.held = pressed;
        if (pressed) s.down = Time.frameCount + 1; else s.up = Time.frameCount + 1;
    }

    public static void Reset() => buttons.Clear();

    static State Get(string name) => buttons.TryGetValue(name, out var s) ? s : new State();
    public static bool GetButtonDown(string name) => Get(name).down == Time.frameCount;
    public static bool GetButton(string name) => Get(name).held || Get(name).down == Time.frameCount;
    public static bool GetButtonUp(string name) => Get(name).up == Time.frameCount;
}

namespace SimpleInputNamespace
{
    // The on-screen stick: its axes hold where it is pushed, -1 to 1.
    public class Joystick : MonoBehaviour
    {
        public SimpleInput.AxisInput xAxis = new SimpleInput.AxisInput();
        public SimpleInput.AxisInput yAxis = new SimpleInput.AxisInput();
    }
}
