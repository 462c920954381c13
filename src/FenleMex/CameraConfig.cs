/*
 * Pairs a Camera with a Rect; the constructor leaves rect zeroed.
 */
using UnityEngine;

namespace FenleMex
{
	public class CameraConfig
	{
		public Camera camera;
		public Rect rect;

		public CameraConfig(Camera camera)
		{
			this.camera = camera;
		}
	}
}
