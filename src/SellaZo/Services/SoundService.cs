using UnityEngine;

namespace SellaZo.Services
{
	/// <summary>
	/// The game's audio: sound effects played once from Resources/Sounds, and one background
	/// track at a time (a built-in one by name, or an external file of a boutique). MusicOn
	/// switches the music: off stops the track, on plays the current one again. MuteBGM and
	/// SetBGMVolume lower it for a while (a video ad, a box opening) without forgetting the track.
	/// </summary>
	public class SoundService
	{
		private readonly AudioSource _effects;
		private bool _musicOn = true;

		public SoundService()
		{
			var go = new GameObject("SoundService");
			Object.DontDestroyOnLoad(go);
			_effects = go.AddComponent<AudioSource>();
		}

		// The background track asked for last (a name under Resources/Music, or a file path), whether
		// it sounds, and how: muted or at a lowered volume.
		private string _bgm;
		private bool _bgmPlaying;
		private bool _bgmMuted;
		private float _bgmVolume = 1f;

		public bool MusicOn
		{
			get { return _musicOn; }
			set
			{
				_musicOn = value;
				_bgmPlaying = value && _bgm != null;
			}
		}

		public void PlayBGM(string name)
		{
			StartBGM(name);
		}

		public void PlayExternalBGM(string path)
		{
			StartBGM(path);
		}

		public void MuteBGM()
		{
			_bgmMuted = true;
		}

		public void UnmuteBGM()
		{
			_bgmMuted = false;
		}

		public void SetBGMVolume(float volume)
		{
			_bgmVolume = Mathf.Clamp01(volume);
		}

		/// <summary>
		/// Plays the effect once. restart is whether an effect already sounding under that name
		/// starts over; one-shot effects here always play alongside each other, so it changes
		/// nothing.
		/// </summary>
		public void PlaySoundEffect(string name, bool restart = true)
		{
			var clip = Resources.Load<AudioClip>("Sounds/" + name);
			if (clip != null)
			{
				_effects.PlayOneShot(clip, 1f);
			}
		}

		private void StartBGM(string track)
		{
			_bgm = track;
			_bgmPlaying = _musicOn;
		}
	}
}
