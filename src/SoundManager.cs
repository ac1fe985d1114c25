using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects, looped sounds, the ambient loop, sound batches and voice-overs. Used through
/// its static members; the AudioSources live on one object kept across scenes, made on first use.
/// Every source plays at Volume (the options' sound volume).
/// </summary>
public class SoundManager : MonoBehaviour
{
	protected static SoundManager _instance;
	protected static float _volume = 1f;

	protected List<AudioSource> oneShotSources = new List<AudioSource>();
	protected List<AudioSource> loopedSources = new List<AudioSource>();
	protected AudioSource ambientSource;
	protected AudioSource batchSource;
	protected AudioSource voiceSource;
	protected Queue<AudioClip> batch = new Queue<AudioClip>();

	protected static SoundManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<SoundManager>();
			}
			return _instance;
		}
	}

	protected void Awake()
	{
		ambientSource = CreateSource(true);
		batchSource = CreateSource(false);
		voiceSource = CreateSource(false);
	}

	/// <summary>
	/// Starts the next clip of the batch once the one before has ended.
	/// </summary>
	protected void Update()
	{
		if (batch.Count > 0 && !batchSource.isPlaying)
		{
			PlayOn(batchSource, batch.Dequeue(), false);
		}
	}

	protected AudioSource CreateSource(bool loop)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.loop = loop;
		source.volume = _volume;
		return source;
	}

	/// <summary>
	/// A source of the list that is not playing, or a new one added to it.
	/// </summary>
	protected AudioSource GetFreeSource(List<AudioSource> sources, bool loop)
	{
		foreach (AudioSource source in sources)
		{
			if (!source.isPlaying)
			{
				return source;
			}
		}
		AudioSource created = CreateSource(loop);
		sources.Add(created);
		return created;
	}

	protected static void PlayOn(AudioSource source, AudioClip clip, bool loop)
	{
		source.Stop();
		source.clip = clip;
		source.loop = loop;
		source.volume = _volume;
		source.Play();
	}

	/// <summary>
	/// Sound effects volume, 0..1; setting it changes the sources that play now too.
	/// </summary>
	public static float Volume
	{
		get { return _volume; }
		set
		{
			_volume = value;
			if (_instance != null)
			{
				foreach (AudioSource source in _instance.oneShotSources)
				{
					source.volume = value;
				}
				foreach (AudioSource source in _instance.loopedSources)
				{
					source.volume = value;
				}
				_instance.ambientSource.volume = value;
				_instance.batchSource.volume = value;
				_instance.voiceSource.volume = value;
			}
		}
	}

	/// <summary>
	/// Plays the clip once; a null clip plays nothing.
	/// </summary>
	public static void PlaySound(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		PlayOn(Instance.GetFreeSource(Instance.oneShotSources, false), clip, false);
	}

	/// <summary>
	/// Plays a clip from Resources/Sounds once, e.g. "GUI/Fanfare" for Sounds/GUI/Fanfare.
	/// A missing clip is logged and nothing plays.
	/// </summary>
	public static void PlaySound(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		string path = name.StartsWith("Sounds/") ? name : "Sounds/" + name;
		AudioClip clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			Debug.LogWarning("Can't find sound " + path);
			return;
		}
		PlaySound(clip);
	}

	/// <summary>
	/// Plays the clip in a loop until StopSound, StopLoopedSounds or StopAllSounds; returns its
	/// source (null for a null clip).
	/// </summary>
	public static AudioSource PlaySoundLooped(AudioClip clip)
	{
		if (clip == null)
		{
			return null;
		}
		AudioSource source = Instance.GetFreeSource(Instance.loopedSources, true);
		PlayOn(source, clip, true);
		return source;
	}

	/// <summary>
	/// Plays the clips one after another, after any batch still playing; null clips are skipped.
	/// </summary>
	public static void PlaySoundBatch(params AudioClip[] clips)
	{
		if (clips == null)
		{
			return;
		}
		SoundManager manager = Instance;
		foreach (AudioClip clip in clips)
		{
			if (clip != null)
			{
				manager.batch.Enqueue(clip);
			}
		}
		manager.Update();
	}

	/// <summary>
	/// Loops the clip as the ambient sound, replacing the one before; the clip already playing
	/// goes on undisturbed, and null stops the ambient sound.
	/// </summary>
	public static void PlayAmbient(AudioClip clip)
	{
		if (clip == null)
		{
			StopAmbient();
			return;
		}
		AudioSource source = Instance.ambientSource;
		if (source.clip == clip && source.isPlaying)
		{
			return;
		}
		PlayOn(source, clip, true);
	}

	public static void StopAmbient()
	{
		Instance.ambientSource.Stop();
		Instance.ambientSource.clip = null;
	}

	/// <summary>
	/// Stops every effect and looped sound playing this clip.
	/// </summary>
	public static void StopSound(AudioClip clip)
	{
		SoundManager manager = Instance;
		foreach (AudioSource source in manager.oneShotSources)
		{
			if (source.clip == clip)
			{
				source.Stop();
			}
		}
		foreach (AudioSource source in manager.loopedSources)
		{
			if (source.clip == clip)
			{
				source.Stop();
			}
		}
	}

	public static void StopLoopedSounds()
	{
		foreach (AudioSource source in Instance.loopedSources)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// Stops effects, looped sounds, the batch and the voice-over; the ambient sound goes on.
	/// </summary>
	public static void StopAllSounds()
	{
		SoundManager manager = Instance;
		foreach (AudioSource source in manager.oneShotSources)
		{
			source.Stop();
		}
		StopLoopedSounds();
		manager.batch.Clear();
		manager.batchSource.Stop();
		StopVoiceOver();
	}

	/// <summary>
	/// Plays Resources/Sounds/Voiceover/[id] in place of the voice-over before it and returns its
	/// length in seconds; 0 when there is no such clip (the source's clip is then null).
	/// </summary>
	public static float PlayVoiceOver(string id)
	{
		AudioSource source = Instance.voiceSource;
		source.Stop();
		source.clip = null;
		if (string.IsNullOrEmpty(id))
		{
			return 0f;
		}
		AudioClip clip = Resources.Load("Sounds/Voiceover/" + id, typeof(AudioClip)) as AudioClip;
		if (clip == null)
		{
			return 0f;
		}
		PlayOn(source, clip, false);
		return clip.length;
	}

	public static void StopVoiceOver()
	{
		Instance.voiceSource.Stop();
	}

	/// <summary>
	/// The source voice-overs play on (lip sync follows it).
	/// </summary>
	public static AudioSource VoiceOverSource
	{
		get { return Instance.voiceSource; }
	}
}
