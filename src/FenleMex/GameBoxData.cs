/*
 * Serializable record holding an integer ID and six strings, such as a name, a description and
 * several links.
 */
using UnityEngine;
using System;





namespace FenleMex
{
	[Serializable]
	public class GameBoxData
	{
		public int ID;
		public string name;
		public string description;
		public string imageLink;
		public string imageData;
		public string downloadLink;
		public string trailerLink;
	}
}
