/*
 * Sets one controller name and the same ten-key mapping as PGenericAndroidGamepad, starting with
 * JoystickButton2 and ending with Escape.
 */
using UnityEngine;

public class PPlayStation4Android : IControlProfile
{


    public PPlayStation4Android()
    {

        controllerNames = new string[]
        {
                "Sony Computer Entertainment Wireless Controller"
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
