/*
 * Sets the inherited name list to one controller name and builds a nine-key mapping in which
 * UpArrow and Escape each appear twice.
 */
using UnityEngine;

public class PAmazonRemote : IControlProfile
{
		
	public PAmazonRemote ()
	{
		
		controllerNames = new string[]
		{
				"Amazon Fire TV Remote"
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
			KeyCode.JoystickButton1,
            KeyCode.Escape
		};
		
	}
	
}
