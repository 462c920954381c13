/*
 * Sets four controller-name strings, kept exactly as written, and a ten-key mapping identical to
 * PGenericAndroidGamepad's, starting with JoystickButton2 and ending with Escape.
 */
using UnityEngine;

public class PPlayStation3Android : IControlProfile
{

    
	public PPlayStation3Android ()
	{
		
		controllerNames = new string[]
		{
				"",
				"PLAYSTATION(R)3 Controller",
				"SHENGHIC 2009/0708ZXW-V1Inc. PLAYSTATION(R)3Conteroller",
				"Sony PLAYSTATION(R)3 Controller"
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
