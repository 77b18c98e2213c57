// The console host of CTOR Mobile: it plays the Unity player's part, starting CtorEngine and running
// its frames, with the mouse and the commands read from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public class Host
{
    public const float FrameTime = 0.02F;

    private readonly CtorEngine Engine = new CtorEngine();

    public Host()
    {
        Time.deltaTime = FrameTime;

        this.Call("Start");
        this.Frame();
    }

    public static void Main()
    {
        new Host().Run(Console.In, Console.Out);
    }

    // Unity finds a MonoBehaviour's Start, Update and OnGUI by name, private as they are.
    private void Call(string Name)
    {
        typeof(CtorEngine).GetMethod(Name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this.Engine, null);
    }

    public void Frame()
    {
        GUI.Elements.Clear();

        this.Call("Update");
        this.Call("OnGUI");

        Input.LeftButtonDown = false;
        Input.LeftButtonUp = false;
    }

    // Pressed at the first point and released at the second, in screen pixels from the top-left.
    public void Drag(float X1, float Y1, float X2, float Y2)
    {
        Input.mousePosition = new Vector3(X1, Screen.height - Y1, 0);
        Input.LeftButtonDown = true;
        this.Frame();

        Input.mousePosition = new Vector3(X2, Screen.height - Y2, 0);
        Input.LeftButtonUp = true;
        this.Frame();

        // CtorEngine acts in Update on the stage that a button chose in OnGUI.
        this.Frame();
    }

    public void Wait(float Seconds)
    {
        for (var Count = Math.Round(Seconds / FrameTime); Count > 0; Count--)
        {
            this.Frame();
        }
    }

    public void Run(TextReader Commands, TextWriter Output)
    {
        string Line;

        while ((Line = Commands.ReadLine()) != null)
        {
            var Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var Numbers = new float[Words.Length];
            var Valid = Words.Length > 0;

            for (var i = 1; i < Words.Length; i++)
            {
                Valid &= float.TryParse(Words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out Numbers[i]);
            }

            switch (Valid ? Words[0] + " " + (Words.Length - 1) : String.Empty)
            {
                case "click 2":
                    this.Drag(Numbers[1], Numbers[2], Numbers[1], Numbers[2]);
                    break;

                case "drag 4":
                    this.Drag(Numbers[1], Numbers[2], Numbers[3], Numbers[4]);
                    break;

                case "wait 1":
                    this.Wait(Numbers[1]);
                    break;

                case "show 0":
                    foreach (var Element in GUI.Elements)
                    {
                        Output.WriteLine(Element);
                    }
                    break;

                default:
                    Output.WriteLine("Not a command: " + Line);
                    break;
            }
        }
    }
}
