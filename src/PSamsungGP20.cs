/*
 * Sets one controller name and a ten-key mapping identical to PGenericAndroidGamepad's, starting
 * with JoystickButton2.
 */
using UnityEngine;

public class PSamsungGP20 : IControlProfile
{

    
	public PSamsungGP20 ()
	{
		
		controllerNames = new string[]
		{
				"Samsung Game Pad EI-GP20"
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
