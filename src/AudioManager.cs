/*
 * Plays one-shot and looping sound effects and one crossfading music track. Each sound is an
 * AudioSource or CardboardAudioSource component added at runtime and destroyed when it is done.
 * PlaySound creates the component, records it as an ActiveClipType in SoundSources and starts a
 * coroutine that fades it in; for one-shots, that coroutine also removes and destroys it once the
 * clip ends. StopSound replaces that coroutine with a fade-out that does the same cleanup. Audible
 * volume is a per-sound or per-track volume times a master volume, and both masters are clamped,
 * pushed to live sources and saved in PlayerPrefs, which Initialize reads back before it can start
 * the first music clip.
 */
using ScriptingLibrary;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AudioManager
	:	Singleton<AudioManager>
{
	#region Components & Types

		#region Clips

			/// <summary>
			/// Inspector entry pairing a name with a sound clip; lookups take the first entry whose
			/// Name matches, via List.Find.
			/// </summary>
			[System.Serializable]
			public class AudioClipType
			{
				public AudioClipNameType Name;
				public AudioClip Clip;
			}
			public enum AudioClipNameType
			{
				Select,
				Go,
				Return,
			}

			/// <summary>
			/// Sound clips looked up by CreateSoundSourceUnity and CreateSoundSourceCardboard; each
			/// name passed to PlaySound needs an entry here, because a miss makes Find return null
			/// and reading its Clip throws.
			/// </summary>
			[Header("Components")]
			public List<AudioClipType> AudioClips;


			[System.Serializable]
			public class MusicClipType
			{
				public MusicClipNameType Name;
				public AudioClip Clip;
			}
			public enum MusicClipNameType
			{
				Main,
				Viewing
			}

			/// <summary>
			/// Music clips looked up by SetMusicSourceSettings; when PlayMusicOnStart is set,
			/// Initialize plays the entry at index 0, so the list must then hold at least one
			/// entry.
			/// </summary>
			public List<MusicClipType> MusicClips;

		#endregion
		#region Active Types

			/// <summary>
			/// Handle for one playing sound, returned by PlaySound and passed back to StopSound.
			/// PlaySound sets only one of the two source fields, and every branch below tests the
			/// Unity source first and otherwise uses the Cardboard one.
			/// </summary>
			[System.Serializable]
			public class ActiveClipType
			{
				public AudioClipNameType Name;
				/// <summary>
				/// Reads the clip from whichever of the two sources was set.
				/// </summary>
				public AudioClip Clip
				{
					get
					{
						if (AudioSourceUnity != null)
						{
							return AudioSourceUnity.clip;
						}
						else
						{
							return AudioSourceCardboard.clip;
						}
					}
				}
				public AudioSource AudioSourceUnity;
				public CardboardAudioSource AudioSourceCardboard;
				/// <summary>
				/// Per-sound volume before the master is applied; the audible level is Volume times
				/// MasterSFXVolume.
				/// </summary>
				public float Volume = 1;
				/// <summary>
				/// True while a coroutine is ramping the volume, so the MasterSFXVolume setter
				/// leaves this source alone instead of overwriting the ramp.
				/// </summary>
				public bool isFading;
				/// <summary>
				/// The play, fade-in or fade-out coroutine now driving this sound, kept so
				/// StopSound can halt it; set to null once a looping fade-in has finished.
				/// </summary>
				public Coroutine SourceCoroutine;
			}

			public enum AudioSourceType
			{
				Cardboard,
				Unity
			}

		#endregion
		#region Music

			/// <summary>
			/// The music source heard outside a crossfade; PlayMusic creates it on first use, and
			/// each crossfade replaces it with its new source.
			/// </summary>
			private AudioSource MusicAudioSource;
			/// <summary>
			/// Non-null while DoMusicCrossfade runs; PlayMusic refuses a new crossfade and the
			/// MasterMusicVolume setter skips the source until it is cleared.
			/// </summary>
			private Coroutine MusicCoroutine;

		#endregion

	#endregion
	#region Settings

		[Header("Settings")]
		public bool PlayMusicOnStart = true;
		/// <summary>
		/// Defaults used when PlayerPrefs has no saved value; Initialize writes them out in that
		/// case.
		/// </summary>
		private float _MasterSFXVolume = .5f;
		private float _MasterMusicVolume = .35f;

		public float MasterSFXVolume
		{
			get
			{
				return _MasterSFXVolume;
			}
			set
			{
				// Clamped to 0..1, so setting 1.4 stores 1. Each non-fading sound is then set to
				// its own Volume times the new master; for example, Volume 0.8 with master 0.5
				// gives 0.4.
				_MasterSFXVolume = Mathf.Clamp01(value);

				foreach (ActiveClipType CurrentSoundSource in SoundSources)
				{
					if (CurrentSoundSource.isFading)
						continue;

					if(CurrentSoundSource.AudioSourceCardboard != null)
						CurrentSoundSource.AudioSourceCardboard.volume = CurrentSoundSource.Volume * _MasterSFXVolume;
					else
						CurrentSoundSource.AudioSourceUnity.volume = CurrentSoundSource.Volume * _MasterSFXVolume;
				}
				PlayerPrefs.SetFloat("SFXVolume", _MasterSFXVolume);
			}
		}
		public float MasterMusicVolume
		{
			get
			{
				return _MasterMusicVolume;
			}
			set
			{
				_MasterMusicVolume = Mathf.Clamp01(value);
				// Skipped during a crossfade, which reads MasterMusicVolume itself each frame. For
				// example, MusicVolume 1 with master 0.35 sets the source to 0.35.
				if (MusicCoroutine == null && MusicAudioSource != null)
				{
					MusicAudioSource.volume = MusicVolume * _MasterMusicVolume;
				}
				PlayerPrefs.SetFloat("MusicVolume", _MasterMusicVolume);
			}
		}

	#endregion		
	#region Properties

		private List<ActiveClipType> SoundSources = new List<ActiveClipType>();

		/// <summary>
		/// Volume of the current track before the master; updated when a track starts immediately
		/// or when a crossfade ends.
		/// </summary>
		private float MusicVolume = 1;

	#endregion
	#region Functions

		#region Initialization

			/// <summary>
			/// With no saved key the default is written out; otherwise the saved value goes through
			/// the setter, which clamps it and writes it back. Music then starts with
			/// isPlayingImmediately true, so the first clip begins at volume 1 from position 0 with
			/// no crossfade.
			/// </summary>
			internal override void Initialize()
			{
				if (!PlayerPrefs.HasKey("MusicVolume"))
				{
					PlayerPrefs.SetFloat("MusicVolume", MasterMusicVolume);
				}
				else
				{
					MasterMusicVolume = PlayerPrefs.GetFloat("MusicVolume");
				}

				if (!PlayerPrefs.HasKey("SFXVolume"))
				{
					PlayerPrefs.SetFloat("SFXVolume", MasterSFXVolume);
				}
				else
				{
					MasterSFXVolume = PlayerPrefs.GetFloat("SFXVolume");
				}

				if (PlayMusicOnStart)
				{
					PlayMusic(MusicClips[0].Name, 1, 0, 1, true);
				}
			}

		#endregion

		#region Sound

			/// <summary>
			/// spatialBlend is used only for Unity sources. transformToPlayAt picks the GameObject
			/// that receives the component, and without it the manager's own object is used.
			/// </summary>
			public ActiveClipType	PlaySound(AudioClipNameType clipName, AudioSourceType sourceType, bool isLooping = false, float volume = 1, float spatialBlend = 1, float fadeInDuration = 0, Transform transformToPlayAt = null)
			{
				ActiveClipType soundSource = new ActiveClipType();
				soundSource.Name = clipName;
				soundSource.Volume = volume;

				// When fading in, the source starts silent and the coroutine ramps it up;
				// otherwise the Create method sets it straight to volume times the master.
				float initialClipVolume = fadeInDuration > 0 ? 0 : volume;

				if (sourceType == AudioSourceType.Unity)
				{
					soundSource.AudioSourceUnity = CreateSoundSourceUnity(clipName, isLooping, initialClipVolume, spatialBlend, transformToPlayAt);
				}
				else
				{
					soundSource.AudioSourceCardboard = CreateSoundSourceCardboard(clipName, isLooping, initialClipVolume, transformToPlayAt);
					
				}

				// Added before the coroutine starts, so StopSound and the master setter can find
				// the sound at once.
				SoundSources.Add(soundSource);

				if (isLooping)
				{
					soundSource.SourceCoroutine = StartCoroutine(DoPlaySoundLooping(soundSource, fadeInDuration));
				}
				else
				{
					soundSource.SourceCoroutine = StartCoroutine(DoPlaySound(soundSource, fadeInDuration));
				}

				return soundSource;
			}
			public void	StopSound(ActiveClipType soundToStop, float fadeOutDuration = 1)
			{
				// A one-shot removes itself from the list when its clip ends, so a handle kept
				// past that point fails this check.
				if (!SoundSources.Contains(soundToStop))
				{
					Debug.LogError("The sound you're trying to stop is not in the sound sources list! This probably means it has already ended and is no longer being managed.");
					return;
				}

				// A zero or negative duration removes and destroys the source at once. Otherwise
				// the running coroutine is stopped so it cannot fight the fade-out, and
				// DoStopSound does the removal at its end.
				if (fadeOutDuration <= 0)
				{
					SoundSources.Remove(soundToStop);
					// Its play or fade coroutine would otherwise go on with the destroyed source.
					if (soundToStop.SourceCoroutine != null)
					{
						StopCoroutine(soundToStop.SourceCoroutine);
					}

					if (soundToStop.AudioSourceUnity != null)
					{
						Destroy(soundToStop.AudioSourceUnity);
					}
					else
					{
						Destroy(soundToStop.AudioSourceCardboard);
					}
				}
				else
				{
					if (soundToStop.SourceCoroutine != null)
					{
						StopCoroutine(soundToStop.SourceCoroutine);
					}

					soundToStop.SourceCoroutine = StartCoroutine(DoStopSound(soundToStop, fadeOutDuration));
				}
			}

				/// <summary>
				/// Ramp progress advances by deltaTime divided by the duration each frame, so a 0.5
				/// s fade at 60 fps takes about 30 frames to reach Volume times the master.
				/// </summary>
				private IEnumerator DoPlaySound(ActiveClipType soundToPlay, float fadeInDuration)
				{
					if (soundToPlay.AudioSourceUnity != null)
					{
						soundToPlay.AudioSourceUnity.Play();
					}
					else
					{
						soundToPlay.AudioSourceCardboard.Play();
					}

					if (fadeInDuration > 0)
					{
						soundToPlay.isFading = true;

						float currentFadePosition = 0;

						while (currentFadePosition < 1)
						{
							//1. Update the current fade position based off of the fade duration
							currentFadePosition += Time.deltaTime / fadeInDuration;
							currentFadePosition = Mathf.Clamp01(currentFadePosition); //clamp it!

							//2. Interpolate the sounds initial volume with the set volume, using the fade position as the interpolation value
							float volumeToSet = Mathf.Lerp(0, soundToPlay.Volume * MasterSFXVolume, currentFadePosition);
							if(soundToPlay.AudioSourceUnity != null)
								soundToPlay.AudioSourceUnity.volume = volumeToSet;
							else
								soundToPlay.AudioSourceCardboard.volume = volumeToSet;

							//3. Wait one frame
							yield return null;
						}

						//4. Set fading to false
						soundToPlay.isFading = false;
					}

					//5. Wait for the remaining clip duration (accounting for time fast forwarded by fade)
					float remainingClipDuration = soundToPlay.AudioSourceUnity != null ? soundToPlay.Clip.length - soundToPlay.AudioSourceUnity.time : soundToPlay.Clip.length; ;

					// For a Unity source the seconds already played are subtracted, so a 3 s clip
					// after a 0.5 s fade waits about 2.5 s more. A Cardboard source waits the full
					// clip length.
					yield return new WaitForSeconds(remainingClipDuration);

					//6. Remove object from sound sources list
					SoundSources.Remove(soundToPlay);

					//7. Destroy the source
					if (soundToPlay.AudioSourceUnity != null)
					{
						Destroy(soundToPlay.AudioSourceUnity);
					}
					else
					{
						Destroy(soundToPlay.AudioSourceCardboard);
					}
				}

				/// <summary>
				/// The ramp runs even when fadeInDuration is 0: deltaTime divided by 0 is positive
				/// infinity, Clamp01 turns it into 1, and the source reaches full volume after one
				/// frame. The sound keeps playing after this ends until StopSound is called.
				/// </summary>
				private IEnumerator DoPlaySoundLooping(ActiveClipType soundToPlay, float fadeInDuration)
				{
					if (soundToPlay.AudioSourceUnity != null)
					{
						soundToPlay.AudioSourceUnity.Play();
					}
					else
					{
						soundToPlay.AudioSourceCardboard.Play();
					}

					soundToPlay.isFading = true;

					float currentFadePosition = 0;

					while (currentFadePosition < 1)
					{
						//1. Update the current fade position based off of the fade duration
						currentFadePosition += Time.deltaTime / fadeInDuration;
						currentFadePosition = Mathf.Clamp01(currentFadePosition); //clamp it!

						//2. Interpolate the sounds initial volume with the set volume, using the fade position as the interpolation value
						float volumeToSet = Mathf.Lerp(0, soundToPlay.Volume * MasterSFXVolume, currentFadePosition);
						if(soundToPlay.AudioSourceUnity != null)
							soundToPlay.AudioSourceUnity.volume =  volumeToSet;
						else
							soundToPlay.AudioSourceCardboard.volume =  volumeToSet;

						//3. Wait one frame
						yield return null;
					}

					//4. Set fading to false
					soundToPlay.isFading = false;

					//5. Remove the sourceCoroutine, this has now finished and its sound will persist until its stopped by the developer
					soundToPlay.SourceCoroutine = null;
				}
				/// <summary>
				/// Fades from whatever volume the source has when it is called, so a stop during a
				/// fade-in starts from the partly raised level. For example, from 0.4 over 1 s it
				/// is about 0.2 halfway through.
				/// </summary>
				private IEnumerator DoStopSound(ActiveClipType soundToStop, float fadeOutDuration = 1)
				{
					soundToStop.isFading = true;

					// The starting volume already includes the master.
					float startVolume = soundToStop.AudioSourceUnity != null ? soundToStop.AudioSourceUnity.volume : soundToStop.AudioSourceCardboard.volume;

					float currentPosition = 0;

					while (currentPosition < 1)
					{
						//1. Update the current position based off of the fade duration
						currentPosition += Time.deltaTime / fadeOutDuration;
						currentPosition = Mathf.Clamp01(currentPosition); //clamp it!

						//2. Interpolate the sounds initial volume with silence, using the fade position as the interpolation value
						if(soundToStop.AudioSourceUnity != null)
							soundToStop.AudioSourceUnity.volume = Mathf.Lerp(startVolume, 0, currentPosition);
						else
							soundToStop.AudioSourceCardboard.volume = Mathf.Lerp(startVolume, 0, currentPosition);

						//3. Wait one frame
						yield return null;
					}

					//4. Set fading to false
					soundToStop.isFading = false;

					//5. Destroy the sound object
					SoundSources.Remove(soundToStop);

					if (soundToStop.AudioSourceUnity !=null)
					{
						Destroy(soundToStop.AudioSourceUnity);
					}
					else
					{
						Destroy(soundToStop.AudioSourceCardboard);
					}

				}

			/// <summary>
			/// playOnAwake is cleared so the source stays silent until the play coroutine calls
			/// Play. The volume passed in is multiplied by MasterSFXVolume here, so callers pass
			/// the unscaled per-sound value.
			/// </summary>
			private AudioSource	CreateSoundSourceUnity(AudioClipNameType clipName, bool isLooping = false, float volume = 1, float spatialBlend = 1, Transform transformToPlayAt = null)
			{
				AudioSource newAudioSource = transformToPlayAt == null ? gameObject.AddComponent<AudioSource>() : transformToPlayAt.gameObject.AddComponent<AudioSource>();
				newAudioSource.clip = AudioClips.Find(c => c.Name == clipName).Clip;
				newAudioSource.loop = isLooping;
				newAudioSource.volume = volume * MasterSFXVolume;
				newAudioSource.spatialBlend = spatialBlend;
				newAudioSource.playOnAwake = false;

				return newAudioSource;
			}

			/// <summary>
			/// Same as CreateSoundSourceUnity but for a CardboardAudioSource, which gets no
			/// spatialBlend setting.
			/// </summary>
			private CardboardAudioSource CreateSoundSourceCardboard(AudioClipNameType clipName, bool isLooping = false, float volume = 1, Transform transformToPlayAt = null)
			{
				CardboardAudioSource newAudioSource = transformToPlayAt == null ? gameObject.AddComponent<CardboardAudioSource>() : transformToPlayAt.gameObject.AddComponent<CardboardAudioSource>();
				newAudioSource.clip = AudioClips.Find(c => c.Name == clipName).Clip;
				newAudioSource.loop = isLooping;
				newAudioSource.volume = volume * MasterSFXVolume;
				newAudioSource.playOnAwake = false;

				return newAudioSource;
			}

		#endregion

		#region Music

			/// <summary>
			/// Immediate mode reuses MusicAudioSource: it stops the source, points it at the new
			/// clip and plays it. Otherwise a crossfade coroutine starts, and only one may run at a
			/// time; a call made during a crossfade logs an error and is dropped. clipPosition is a
			/// start time in seconds.
			/// </summary>
			public void	PlayMusic(MusicClipNameType clipName, float volume = 1, float clipPosition = 0, float crossfadeDuration = 1, bool isPlayingImmediately = false)
			{
				if (MusicAudioSource == null)
				{
					MusicAudioSource = CreateMusicSource();
				}

				if (isPlayingImmediately)
				{
					//immediately play the reqeusted clip at the requested volume (without fading)

					MusicAudioSource.Stop();

					SetMusicSourceSettings(MusicAudioSource, clipName, volume, clipPosition);

					MusicAudioSource.Play();

					MusicVolume = volume;
				}
				else
				{
					//crossfade from the music currently playing to the requested clip at the requested volume
					if (MusicCoroutine == null)
					{
						MusicCoroutine = StartCoroutine(DoMusicCrossfade(clipName, volume, clipPosition, crossfadeDuration));
					}
					else
					{
						Debug.LogError("The music is already crossfading! You must wait for a crossfade to end before a new crossfade can begin.");
						return;
					}
				}
			}
				/// <summary>
				/// The new source rises from 0 to volume times the master while the old one falls
				/// from MusicVolume times the master, both on the same linear position. Halfway
				/// through with both volumes at 1 and master 0.35, each plays at about 0.175. The
				/// master is read every frame, so changing it mid-fade takes effect.
				/// </summary>
				private IEnumerator DoMusicCrossfade(MusicClipNameType clipName, float volume = 1, float clipPosition = 0, float crossfadeDuration = 1)
				{
					AudioSource newMusicSource = CreateMusicSource();

					SetMusicSourceSettings(newMusicSource, clipName, 0, clipPosition);

					newMusicSource.Play();

					float currentPosition = 0;

					while (currentPosition < 1)
					{
						//1. Update the current crossfade position based off of the fade duration
						currentPosition += Time.deltaTime / crossfadeDuration;
						currentPosition = Mathf.Clamp01(currentPosition); //clamp it!

						//2. Interpolate from the current music source volume to silence, using the crossfade position as the interpolation value
						MusicAudioSource.volume = Mathf.Lerp(MusicVolume * MasterMusicVolume, 0, currentPosition);

						//3. Interpolate from silence to the requested volume on the new music source, using the crossfade position as the interpolation value
						newMusicSource.volume = Mathf.Lerp(0, volume * MasterMusicVolume, currentPosition);

						//4. Wait one frame
						yield return null;
					}

					// The old source is destroyed only after the loop, and MusicCoroutine is
					// cleared last, so a new crossfade is allowed only from here on.
					Destroy(MusicAudioSource);
					MusicAudioSource = newMusicSource;
					MusicVolume = volume;
					MusicCoroutine = null;
				}
				/// <summary>
				/// Added to the manager's own GameObject, looping, with spatialBlend 0 so the track
				/// plays as non-positional 2D sound.
				/// </summary>
				private AudioSource CreateMusicSource()
				{
					AudioSource newAudioSource = gameObject.AddComponent<AudioSource>();
					newAudioSource.loop = true;
					newAudioSource.spatialBlend = 0;
					newAudioSource.playOnAwake = false;

					return newAudioSource;
				}
				/// <summary>
				/// The volume passed in is the unscaled track volume and is multiplied by
				/// MasterMusicVolume here; clipPosition is written to time in seconds.
				/// </summary>
				private void SetMusicSourceSettings(AudioSource musicSourceToSet, AudioManager.MusicClipNameType clipName, float volume = 1, float clipPosition = 0)
				{
					musicSourceToSet.clip = MusicClips.Find(c => c.Name == clipName).Clip;
					musicSourceToSet.volume = volume * MasterMusicVolume;
					musicSourceToSet.time = clipPosition;
				}

		#endregion

	#endregion
}
