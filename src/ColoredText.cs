/*
 * Holds a string and a color and returns the text wrapped in NGUI color markup, opened by the
 * encoded color and closed by [-].
 */
using UnityEngine;

public class ColoredText {
	public string text;
	public Color color;
	
	public ColoredText(string text, Color color)
	{
		this.text = text;
		this.color = color;
	}
	
	public string GetColoredString()
	{
		return "[" + NGUIText.EncodeColor(color) +"]" + text + "[-]";
	}
}
