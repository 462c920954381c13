// Stand-in for EZ GUI's SpriteText: keeps the text it shows and its border colour; nothing is drawn.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = string.Empty;
	public Color borderColor;

	public string Text { get { return text; } }

	public void SetText(string t)
	{
		text = t;
	}
}
