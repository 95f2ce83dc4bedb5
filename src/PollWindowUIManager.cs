/*
 * Holds inspector references to the poll window's border texture, background sprite, border sprite
 * and background panel, with pass-through properties for each.
 */
using UnityEngine;

public class PollWindowUIManager : MonoBehaviour
{
	public GameObject textureBorder;

	public GameObject uiSpriteBG;

	public GameObject uiSpriteBorder;

	public GameObject backgroundPanel;

	public GameObject UISpriteBorder
	{
		get
		{
			return uiSpriteBorder;
		}
		set
		{
			uiSpriteBorder = value;
		}
	}

	public GameObject UISpriteBG
	{
		get
		{
			return uiSpriteBG;
		}
		set
		{
			uiSpriteBG = value;
		}
	}

	public GameObject TextureBorder
	{
		get
		{
			return textureBorder;
		}
		set
		{
			textureBorder = value;
		}
	}

	public GameObject BackgroundPanel
	{
		get
		{
			return backgroundPanel;
		}
		set
		{
			backgroundPanel = value;
		}
	}

	/// <summary>
	/// Passing true shows the texture border and hides the sprite border, and false does the
	/// reverse, so exactly one of the two is active after the call.
	/// </summary>
	public void isBorderURL(bool url)
	{
		if (url)
		{
			uiSpriteBorder.SetActive(false);
			textureBorder.SetActive(true);
		}
		else
		{
			uiSpriteBorder.SetActive(true);
			textureBorder.SetActive(false);
		}
	}
}
