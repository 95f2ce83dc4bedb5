using System;

/// <summary>
/// Marks a method as a button of the developer menu: the button's title, and the width and height
/// of the panel it opens.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class DevGUICallBack : Attribute
{
	public DevGUICallBack(string title, int width, int height)
	{
		Title = title;
		Width = width;
		Height = height;
	}

	public string Title { get; private set; }
	public int Width { get; private set; }
	public int Height { get; private set; }
}
