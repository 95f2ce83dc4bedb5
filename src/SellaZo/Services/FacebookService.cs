using System;
using UnityEngine;

namespace SellaZo.Services
{
	/// <summary>
	/// The player's Facebook sign-in. The SDK is not part of this build: this stand-in signs a
	/// local player in when the player asks (Login, from the profile), for this session; the id is
	/// the device's user id. There is no picture to fetch.
	/// View models expose the one instance (Instance) to their views.
	/// </summary>
	public class FacebookService
	{
		public static readonly FacebookService Instance = new FacebookService();

		private static bool _signedIn;

		public static bool Inited
		{
			get { return _signedIn; }
		}

		public static string FacebookId
		{
			get { return _signedIn ? DynamoDBService.UserId : string.Empty; }
		}

		/// <summary>Raised when the signed-in user's picture arrives (never: the stand-in has none).</summary>
		public event Action<Texture2D> OnProfilePicChanged;

		/// <summary>The signed-in user (their id); null when not signed in.</summary>
		public object Me
		{
			get { return _signedIn ? FacebookId : null; }
		}

		/// <summary>Signs the local player in, as the SDK's login dialog would on the player's yes.</summary>
		public void Login()
		{
			_signedIn = true;
			Debug.Log("Facebook: signed in " + FacebookId);
		}

		/// <summary>Signs the player out.</summary>
		public void Logout()
		{
			_signedIn = false;
		}

		/// <summary>The signed-in user's picture; null until one has been fetched.</summary>
		public Texture2D ProfilePic { get; private set; }

		/// <summary>Fetches the signed-in user's picture; without a user there is none to fetch.</summary>
		public void GetProfilePic()
		{
		}
	}
}
