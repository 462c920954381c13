/*
 * Sets one controller name and a ten-key mapping in which JoystickButton1 fills the second and
 * ninth positions. The same ten keys, in the same order, recur in several other profiles in this
 * set.
 */
using UnityEngine;


public class PGenericAndroidGamepad : IControlProfile
{

    

    public PGenericAndroidGamepad()
    {

        controllerNames = new string[]
        {
                "Broadcom Bluetooth HID"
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
