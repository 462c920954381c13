/*
 * Sets one controller name and a ten-key mapping identical to PGenericAndroidGamepad's. The
 * trailing comma after the single name is allowed in C# and adds no element.
 */
using UnityEngine;


public class PNVidiaShieldController : IControlProfile
{

    

    public PNVidiaShieldController()
    {

        controllerNames = new string[]
        {
                "nvidia_Corporation nvidia_joypad",
            };


        mapping = new KeyCode[] 
        { 
            KeyCode.JoystickButton2, 
            KeyCode.JoystickButton1, 
            KeyCode.LeftArrow, 
            KeyCode.RightArrow, 
            KeyCode.UpArrow, 
            KeyCode.DownArrow, 
            KeyCode.JoystickButton4,
            KeyCode.JoystickButton5,
            KeyCode.JoystickButton1,
            KeyCode.Escape
        };
    }
}
