/*
 * Sets one controller name and a ten-key mapping that matches PGenericAndroidGamepad entry for
 * entry, including JoystickButton1 in both the second and the ninth position.
 */
using UnityEngine;


public class PMogaProAndroid : IControlProfile
{
   
    public PMogaProAndroid()
    {

        controllerNames = new string[]
        {
                "Moga Pro HID"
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
