/*
 * The first Shoot stops the main particles and plays the whoosh; later calls do nothing.
 */
using UnityEngine;

public class SoldierFlare : MonoBehaviour 
{
	public ParticleSystem mainP;
	public ParticleSystem whooshP;
	bool shot;
	
	float counter;
	
	void Start()
	{
		shot = false;
	}
	
	public void Shoot ()
	{
		if (shot == false)
		{
			mainP.Stop();
			whooshP.Play();
			shot = true;
		}
	}
}
