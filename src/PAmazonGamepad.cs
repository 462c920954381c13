/*
 * Sets the inherited name list to a single controller name and builds a ten-key mapping in which
 * Escape holds both the second and the last position.
 */
using UnityEngine;

public class PAmazonGamepad : IControlProfile
{    

	public PAmazonGamepad ()
	{
		
		controllerNames = new string[]
		{
				"Amazon Fire Game Controller"
			};
		
		
		mapping = new KeyCode[] 
		{ 
			KeyCode.JoystickButton0, 
			KeyCode.Escape, 
			KeyCode.JoystickButton4, 
			KeyCode.JoystickButton5, 
			KeyCode.UpArrow, 
			KeyCode.DownArrow, 
			KeyCode.JoystickButton2,
			KeyCode.JoystickButton3,
			KeyCode.JoystickButton1,
            KeyCode.Escape
		};
		
	}
	
}
