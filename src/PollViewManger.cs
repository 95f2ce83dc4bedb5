/*
 * Holds inspector references to the multiple-choice, open-ended and image poll layouts, with
 * matching properties that read or replace them.
 */
using UnityEngine;

public class PollViewManger : MonoBehaviour
{
	public GameObject multiChoiceView;

	public GameObject openEndView;

	public GameObject imagePollView;

	public GameObject MultiChoiceView
	{
		get
		{
			return multiChoiceView;
		}
		set
		{
			multiChoiceView = value;
		}
	}

	public GameObject OpenEndView
	{
		get
		{
			return openEndView;
		}
		set
		{
			openEndView = value;
		}
	}

	public GameObject ImagePollView
	{
		get
		{
			return imagePollView;
		}
		set
		{
			imagePollView = value;
		}
	}
}
