/*
 * Gives two controller names a ten-key mapping built only from JoystickButton0, Escape and the
 * four arrow keys.
 */
using UnityEngine;

public class PAndroidTVRemote : IControlProfile
{

	public PAndroidTVRemote ()
	{
		
		controllerNames = new string[]
		{
				"touch-input",
				"navigation-input"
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
            KeyCode.Escape
		};
		
	}
	
}
