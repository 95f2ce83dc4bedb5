/*
 * Handles clicks on poll UI objects and picks the action by the clicked object's name. The close
 * and collect-reward buttons either advance to the next poll or dismiss: they call
 * PollWillDismiss, destroy Polljoy.polljoyUI and then call PollDismiss. Answer buttons read a
 * label's text, send it with SendPollResponse and then call performNextAcion.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class PollSelectScript : MonoBehaviour
{
	public void OnClick()
	{
		bool flag = false;
		// Matches any name that contains the image-option prefix followed by a digit from 1 to 4,
		// because the pattern is not anchored.
		Regex regex = new Regex(PolljoyConstants.POLL_IMAGEPOLL_TEXTURE + "[1-4]");
		if (base.gameObject.name.Equals(PolljoyConstants.POLL_CLOSE_BUTTON))
		{
			if (!base.gameObject.name.Equals(PolljoyConstants.POLL_CLOSE_BUTTON))
			{
				return;
			}
			if (Polljoy.isMorePollsToShow())
			{
				// A skip is reported only while a question is showing, not on the thank-you or
				// reward screen.
				if (!Polljoy.isThankYouScreen && !Polljoy.isRewardScreen)
				{
					Polljoy.PollSkipped();
				}
				Polljoy.ShowNextPoll();
			}
			else
			{
				if (!Polljoy.isThankYouScreen && !Polljoy.isRewardScreen)
				{
					Polljoy.PollSkipped();
				}
				Polljoy.PollWillDismiss();
				UnityEngine.Object.Destroy(Polljoy.polljoyUI);
				Polljoy.PollDismiss();
				Polljoy.polljoyUI = null;
			}
		}
		else
		{
			string text = null;
			if (base.gameObject.name.Equals(PolljoyConstants.POLL_MC_OPTION_PREFIX + "1"))
			{
				UILabel component = GameObject.Find(PolljoyConstants.POLL_MC_LABEL_PREFIX + "1").GetComponent<UILabel>();
				text = component.text;
			}
			else if (base.gameObject.name.Equals(PolljoyConstants.POLL_MC_OPTION_PREFIX + "2"))
			{
				UILabel component2 = GameObject.Find(PolljoyConstants.POLL_MC_LABEL_PREFIX + "2").GetComponent<UILabel>();
				text = component2.text;
			}
			else if (base.gameObject.name.Equals(PolljoyConstants.POLL_MC_OPTION_PREFIX + "3"))
			{
				UILabel component3 = GameObject.Find(PolljoyConstants.POLL_MC_LABEL_PREFIX + "3").GetComponent<UILabel>();
				text = component3.text;
			}
			else if (base.gameObject.name.Equals(PolljoyConstants.POLL_MC_OPTION_PREFIX + "4"))
			{
				UILabel component4 = GameObject.Find(PolljoyConstants.POLL_MC_LABEL_PREFIX + "4").GetComponent<UILabel>();
				text = component4.text;
			}
			else if (base.gameObject.name.Equals(PolljoyConstants.POLL_SUBMIT_BUTTON))
			{
				// Marks an open-ended answer so that its text is not passed to OpenExternelURL
				// below.
				flag = true;
				UILabel component5 = GameObject.Find(PolljoyConstants.POLL_OPEN_RESPONSE).GetComponent<UILabel>();
				text = component5.text;
				// If the field is empty or still holds the placeholder, the placeholder is shown
				// and the method returns without sending anything.
				if (text.Equals(string.Empty) || text.Equals(PolljoyConstants.POLL_EMPTY_MESSAGE))
				{
					component5.text = PolljoyConstants.POLL_EMPTY_MESSAGE;
					return;
				}
				component5.text = string.Empty;
			}
			else if (base.gameObject.name.Equals(PolljoyConstants.POLL_COLLECT_REWARD_BUTTON))
			{
				if (!Polljoy.isThankYouScreen && Polljoy.isMorePollsToShow())
				{
					Polljoy.ShowNextPoll();
				}
				else
				{
					Polljoy.PollWillDismiss();
					UnityEngine.Object.Destroy(Polljoy.polljoyUI);
					Polljoy.PollDismiss();
				}
			}
			else if (base.gameObject.name.Equals(PolljoyConstants.POLL_IMAGEPOLL_MAIN_TEXTURE))
			{
				// Clicking the main image only resets the confirm button to full scale; it gives
				// no answer.
				GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).transform.localScale = new Vector3(1f, 1f, 1f);
			}
			else if (base.gameObject.name.Equals(PolljoyConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON))
			{
				text = GameObject.Find(PolljoyConstants.POLL_IMAGEPOLL_MAIN_TEXTURE).GetComponent<UILabel>().text;
			}
			else if (regex.IsMatch(base.gameObject.name))
			{
				string reward = base.gameObject.GetComponent<UILabel>().text;
				// This branch leaves text null, so nothing is sent here; the confirm-button branch
				// sends the main image label's text instead.
				Polljoy.changeSelectedImagePoll(reward);
			}
			// Branches that set no text, such as close, reward and image selection, send nothing.
			if (text != null)
			{
				Polljoy.SendPollResponse(text);
				if (Polljoy.getRewardThankyouMessageStyle() == PJRewardThankyouMessageStyle.PJRewardThankyouMessageStylePopup && !flag)
				{
					Polljoy.OpenExternelURL(text);
				}
				Polljoy.performNextAcion(base.gameObject);
			}
		}
	}
}
