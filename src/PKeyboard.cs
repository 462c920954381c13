/*
 * Keyboard profile: one controller name and a ten-key mapping of Return, Escape, the arrows,
 * LeftControl, LeftShift and P, with Escape in the second and last positions.
 */
using UnityEngine;


public class PKeyboard : IControlProfile
{
    
	public PKeyboard ()
	{
		
		controllerNames = new string[]
		{
				"Keyboard"
			};
		
		
		mapping = new KeyCode[] 
        { 
            KeyCode.Return, 
            KeyCode.Escape, 
            KeyCode.LeftArrow, 
            KeyCode.RightArrow, 
            KeyCode.UpArrow, 
            KeyCode.DownArrow, 
            KeyCode.LeftControl,
            KeyCode.LeftShift,
            KeyCode.P,
            KeyCode.Escape
        };
	}
	
}
