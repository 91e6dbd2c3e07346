// A small working replacement for the SimpleInput asset (on-screen joysticks and buttons on
// Android), written from the game's calls; not the asset itself. An on-screen button is kept as
// the engine keeps a button: "down" for the next frame, released "up" for the next frame.
using UnityEngine;

public static class SimpleInput
{
    public class AxisInput
    {
        public float value;
    }

    // What an on-screen button does when a finger presses or lifts it.
    public static void SetButton(string name, bool pressed) => Input.SetButton("SimpleInput " + name, pressed);

    public static bool GetButtonDown(string name) => Input.GetButtonDown("SimpleInput " + name);
    public static bool GetButton(string name) => Input.GetButton("SimpleInput " + name);
    public static bool GetButtonUp(string name) => Input.GetButtonUp("SimpleInput " + name);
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
