/*
 * Sets one controller name and an eleven-key mapping, the only mapping in this set longer than ten
 * entries; its last three entries are all Escape.
 */
using UnityEngine;

public class PNexusPlayerRemote : IControlProfile
{

    public PNexusPlayerRemote()
    {

        controllerNames = new string[]
        {
                "Google Nexus Remote"
            };


        mapping = new KeyCode[] 
        { 
            KeyCode.JoystickButton0, 
            KeyCode.Escape, 
            KeyCode.LeftArrow, 
            KeyCode.RightArrow, 
            KeyCode.UpArrow, 
            KeyCode.DownArrow, 
            KeyCode.UpArrow,
            KeyCode.JoystickButton0,
            KeyCode.Escape,
            KeyCode.Escape,
            KeyCode.Escape
        };

    }

}
