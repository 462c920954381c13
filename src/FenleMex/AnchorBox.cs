/*
 * Serializable holders: AnchorSetting pairs a RectTransform with an AnchorType, and AnchorBox
 * holds one setting plus four further RectTransforms.
 */
using UnityEngine;
using System;

namespace FenleMex
{
	[Serializable]
	public class AnchorSetting
	{
		public RectTransform anchorObject;
		public AnchorType type;
	}

	[Serializable]
	public class AnchorBox
	{
		public AnchorSetting anchorSetting;
		
		public RectTransform top;
		public RectTransform righ;
		public RectTransform buttom;
		public RectTransform left;
	}
}
