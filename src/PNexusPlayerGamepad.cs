/*
 * Sets one controller name and a ten-key mapping. Here Escape sits in the second and ninth
 * positions and JoystickButton1 comes last, an order none of the other ten-key profiles uses.
 */
using UnityEngine;

public class PNexusPlayerGamepad : IControlProfile
{

    public PNexusPlayerGamepad()
    {

        controllerNames = new string[]
        {
                "ASUS Gamepad"
            };


        mapping = new KeyCode[] 
        { 
            KeyCode.JoystickButton0, 
            KeyCode.Escape, 
            KeyCode.LeftArrow, 
            KeyCode.RightArrow, 
            KeyCode.UpArrow, 
            KeyCode.DownArrow, 
            KeyCode.JoystickButton4,
            KeyCode.JoystickButton5,
            KeyCode.Escape,
            KeyCode.JoystickButton1

        };

    }

}
