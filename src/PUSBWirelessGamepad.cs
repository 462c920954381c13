/*
 * Sets one controller name, kept with its trailing space, and the same ten-key mapping as
 * PGenericAndroidGamepad.
 */
using UnityEngine;

public class PUSBWirelessGamepad : IControlProfile
{

    

	public PUSBWirelessGamepad ()
	{
		
		controllerNames = new string[]
		{
				"USB WirelessGamepad "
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
