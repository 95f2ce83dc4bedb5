/*
 * Shows the texture image when the image comes from a URL and the sprite otherwise, or hides both
 * for the special case.
 */
using UnityEngine;

public class PollImageUIManager : MonoBehaviour
{
	public GameObject Poll_Sprite;

	public GameObject Poll_Texture;

	public void isPollImageURL(bool url)
	{
		if (url)
		{
			Poll_Sprite.SetActive(false);
			Poll_Texture.SetActive(true);
		}
		else
		{
			Poll_Sprite.SetActive(true);
			Poll_Texture.SetActive(false);
		}
	}

	public void PollImageSpecialCase()
	{
		Poll_Sprite.SetActive(false);
		Poll_Texture.SetActive(false);
	}
}
