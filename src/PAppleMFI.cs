/*
 * Leaves the controller-name list empty and builds a ten-key mapping from JoystickButton12 to
 * JoystickButton15, the arrows and Escape; JoystickButton13 appears in both the second and the
 * ninth position.
 */
using UnityEngine;

public class PAppleMFI : IControlProfile
{

    public PAppleMFI()
    {

        controllerNames = new string[]
        {
                
            };

        mapping = new KeyCode[] 
        { 
            KeyCode.JoystickButton14, 
            KeyCode.JoystickButton13, 
            KeyCode.LeftArrow, 
            KeyCode.RightArrow, 
            KeyCode.UpArrow, 
            KeyCode.DownArrow, 
            KeyCode.JoystickButton15,
            KeyCode.JoystickButton12,
            KeyCode.JoystickButton13,
            KeyCode.Escape
        };
    }
}
