using System;
using UnityEngine;

namespace SellaZo.Services
{
	/// <summary>
	/// The player's Facebook sign-in. Sign-in is not part of this build: the SDK is never
	/// initialised and nobody is signed in, so there is no Facebook id, user or picture.
	/// View models expose the one instance (Instance) to their views.
	/// </summary>
	public class FacebookService
	{
		public static readonly FacebookService Instance = new FacebookService();

		public static bool Inited
		{
			get { return false; }
		}

		public static string FacebookId
		{
			get { return string.Empty; }
		}

		/// <summary>Raised when the signed-in user's picture arrives (never: nobody is signed in).</summary>
		public event Action<Texture2D> OnProfilePicChanged;

		/// <summary>The signed-in user; null when not signed in.</summary>
		public object Me
		{
			get { return null; }
		}

		/// <summary>The signed-in user's picture; null until one has been fetched.</summary>
		public Texture2D ProfilePic { get; private set; }

		/// <summary>Fetches the signed-in user's picture; without a user there is none to fetch.</summary>
		public void GetProfilePic()
		{
		}
	}
}
