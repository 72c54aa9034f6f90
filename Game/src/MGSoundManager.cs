/*
 * Plays named clips loaded from Resources as one-shot effects, attached loops and a single music
 * track. Effects cycle through eight AudioSources added to this object as needed, while each loop
 * gets its own source on an owner's GameObject and is tracked by sound name. The volume asked for
 * by each effect and loop is kept unscaled so ChangeVolume can rescale them all by the master
 * effect volume; music has its own separate volume. Awake sets the instance and creates the music
 * source, so it must run before any music call.
 */
using System.Collections.Generic;
using UnityEngine;

public class MGSoundManager : MonoBehaviour
{
	public static MGSoundManager instance;

	// Master volume of sound effects: 0 when the player has switched them off.
	public float _audioSoundVolume = 1f;
	/// <summary>
	/// Independent of the effects volume; ChangeVolume never touches music.
	/// </summary>
	private float _musicVolume = 1f;
	private string _musicName = string.Empty;
	private AudioSource _music;
	/// <summary>
	/// Eight effect slots, each null until first used.
	/// </summary>
	private AudioSource[] _sfx = new AudioSource[8];
	private int _nextSfx = 0;
	/// <summary>
	/// Keyed by clip name, so a later folder with a clip of the same name replaces the earlier
	/// clip.
	/// </summary>
	private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
	private Dictionary<string, AudioSource> _loops = new Dictionary<string, AudioSource>();
	/// <summary>
	/// Requested volumes before master scaling; one-shot sources stay listed as they are reused,
	/// loop sources are removed when stopped.
	/// </summary>
	private Dictionary<AudioSource, float> _baseVolumes = new Dictionary<AudioSource, float>();

	private void Awake()
	{
		instance = this;
		// Only the stored on/off flag is restored: any positive value gives full volume, otherwise
		// effects are silent.
		_audioSoundVolume = MGLocalStorage.getInt("sfxOn", 1) > 0 ? 1f : 0f;
		_music = gameObject.AddComponent<AudioSource>();
		_music.loop = true;
	}

	public void loadSoundsInFolder(string resourcesFolder)
	{
		foreach (AudioClip clip in Resources.LoadAll<AudioClip>(resourcesFolder))
		{
			_clips[clip.name] = clip;
		}
	}

	public MGSoundObj getSoundObjByName(string inName)
	{
		AudioClip clip;
		if (inName == null || !_clips.TryGetValue(inName, out clip))
		{
			return null;
		}
		MGSoundObj snd = new MGSoundObj();
		snd.soundName = inName;
		snd.aClip = clip;
		return snd;
	}

	// One-shot effects share a small ring of sources; the oldest is reused for the next sound.
	public void playSoundByName(string inName, float vol = 1, float pitch = 1)
	{
		AudioClip clip;
		// While the master volume is 0, effects are not started at all, so raising it later does
		// not bring back sounds skipped meanwhile.
		if (_audioSoundVolume <= 0 || inName == null || !_clips.TryGetValue(inName, out clip))
		{
			return;
		}
		AudioSource src = _sfx[_nextSfx];
		if (src == null)
		{
			src = gameObject.AddComponent<AudioSource>();
			_sfx[_nextSfx] = src;
		}
		// After slot 7 the index wraps to 0, so the ninth effect stops whatever slot 0 is still
		// playing.
		_nextSfx = (_nextSfx + 1) % _sfx.Length;
		src.Stop();
		src.clip = clip;
		src.loop = false;
		src.pitch = pitch;
		// Stored unscaled: vol 0.5 with master 0.8 plays at 0.4, and a later ChangeVolume(1)
		// raises it to 0.5.
		_baseVolumes[src] = vol;
		src.volume = vol * _audioSoundVolume;
		src.Play();
	}

	public void stopSoundByName(string inName)
	{
		foreach (AudioSource src in _sfx)
		{
			// Matches by clip name among the effect slots only; loops are stopped through
			// stopLoopByName.
			if (src != null && src.clip != null && src.clip.name == inName)
			{
				src.Stop();
			}
		}
	}

	public void playGenericOpenScreenSound(float vol)
	{
		playSoundByName("UI_toggle", vol);
	}

	// A looping sound on its own source on the owner's object, so it follows it and dies with it;
	// loops are addressed by sound name.
	public void startAttachedLoop(MonoBehaviour owner, MGSoundObj snd, float vol)
	{
		if (owner == null || snd == null)
		{
			return;
		}
		// One loop per sound name: starting it again replaces the previous loop, even on another
		// owner.
		stopLoopByName(snd.soundName);
		AudioSource src = owner.gameObject.AddComponent<AudioSource>();
		src.clip = snd.aClip;
		src.loop = true;
		_baseVolumes[src] = vol;
		src.volume = vol * _audioSoundVolume;
		src.Play();
		// If the owner is destroyed, the entry stays but its source compares equal to null, so
		// loopIsActive returns false.
		_loops[snd.soundName] = src;
	}

	public bool loopIsActive(string inName)
	{
		AudioSource src;
		return inName != null && _loops.TryGetValue(inName, out src) && src != null && src.isPlaying;
	}

	public void stopLoopByName(string inName)
	{
		AudioSource src;
		if (inName == null || !_loops.TryGetValue(inName, out src))
		{
			return;
		}
		_loops.Remove(inName);
		_baseVolumes.Remove(src);
		if (src != null)
		{
			src.Stop();
			// Removes only the AudioSource component; the owner's object stays.
			Destroy(src);
		}
	}

	public void setSoundVolByName(string inName, float vol)
	{
		AudioSource src;
		if (inName != null && _loops.TryGetValue(inName, out src) && src != null)
		{
			_baseVolumes[src] = vol;
			src.volume = vol * _audioSoundVolume;
		}
	}

	// The same track keeps playing unless a restart is asked for.
	public void setMusic(string inName, bool forceRestart = false)
	{
		AudioClip clip;
		if (inName == null || !_clips.TryGetValue(inName, out clip))
		{
			return;
		}
		// A track with the same name that has stopped is started again.
		if (inName == _musicName && _music.isPlaying && !forceRestart)
		{
			return;
		}
		_musicName = inName;
		_music.Stop();
		_music.clip = clip;
		_music.volume = _musicVolume;
		_music.Play();
	}

	public void stopMusic()
	{
		_music.Stop();
	}

	public void resumeMusic()
	{
		// The musicOn flag is read on each call, so music stays silent while it is switched off.
		if (MGLocalStorage.getInt("musicOn", 1) > 0 && _music.clip != null && !_music.isPlaying)
		{
			_music.Play();
		}
	}

	public void ChangeMusicVolume(float vol)
	{
		_musicVolume = vol;
		_music.volume = vol;
	}

	public void ChangeVolume(float vol)
	{
		_audioSoundVolume = vol;
		foreach (KeyValuePair<AudioSource, float> kvp in _baseVolumes)
		{
			if (kvp.Key != null)
			{
				kvp.Key.volume = kvp.Value * vol;
			}
		}
	}
}
