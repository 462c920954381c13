/*
 * Gives three controller names one shared ten-key mapping, in which JoystickButton4,
 * JoystickButton5 and JoystickButton1 each fill two positions.
 */
using UnityEngine;

public class PAndroidTVGamepad : IControlProfile
{
	
	
	public PAndroidTVGamepad ()
	{
		
		controllerNames = new string[]
		{
				"Gamepad",
				"ASUS GAMEPAD TV500BG",
				"NVIDIA"
			};
		
		
		mapping = new KeyCode[] 
		{ 
			KeyCode.JoystickButton0, 
			KeyCode.JoystickButton1, 
			KeyCode.JoystickButton4, 
			KeyCode.JoystickButton5, 
			KeyCode.UpArrow, 
			KeyCode.DownArrow, 
			KeyCode.JoystickButton4,
			KeyCode.JoystickButton5,
			KeyCode.JoystickButton1,
            KeyCode.Escape
		};
		
	}
	
}
