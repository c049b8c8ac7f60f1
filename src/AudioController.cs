/*
 * Manages audio in named layers. Each AudioController adds a fixed pool of AudioSources for short
 * clips, drives one music source, and registers itself in the static layers map under its object's
 * name. The first instance loads the global music and sound flags from PlayerPrefs. The static
 * SetMusic and SetSound toggle those flags, save them and push them to every registered layer and
 * to event listeners. Play hands out pooled sources and FixedUpdate returns finished ones, while
 * music changes fade through an added FadeAudio component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioController : MonoBehaviour {
	public static AudioController self;
	
	public delegate void SoundEvent(bool _enabled);
	
	/// <summary>
	/// Static, so it outlives scene loads; FXSource looks layers up here by name, and the indexer
	/// throws KeyNotFoundException for an unknown name.
	/// </summary>
	public static Dictionary<string, AudioController> layers = new Dictionary<string, AudioController>();
	
	
	public static bool music = true;
	public static bool sound = true;
	public static event SoundEvent soundChange;
	public static event SoundEvent musicChange;
	
	/// <summary>
	/// Flips the global flag and stores it as 1 or 0, then applies it to each layer and raises
	/// musicChange before flushing PlayerPrefs to disk.
	/// </summary>
	public static void SetMusic() {
		music = !music;
		
		PlayerPrefs.SetInt("music", (music) ? 1 : 0);
		
		foreach (KeyValuePair<string, AudioController> pair in layers) {
			pair.Value.SetMusic(music);
		}

		if (musicChange!=null) {
			musicChange(music);
		}
		
		PlayerPrefs.Save();
	}
	
	public static void SetSound() {
		sound = !sound;
		
		PlayerPrefs.SetInt("sound", (sound) ? 1 : 0);
		
		foreach (KeyValuePair<string, AudioController> pair in layers) {
			pair.Value.SetSound(sound);
		}
		
		
		if (soundChange!=null) {
			soundChange(sound);
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Per-layer switches: a source is muted while either the matching global flag or this switch
	/// is off.
	/// </summary>
	[HideInInspector]
	public bool playMusic = true;
	[HideInInspector]
	public bool playSound = true;
	
	// list of audio clips
	public AudioClip[] clips;
	[HideInInspector]
	public Dictionary<string, AudioClip> clips_names; // named list for easy triggering by name
	
	[HideInInspector]
	public List<AudioSource> sources3D;
	
	// music source
	public AudioSource musicSource;
	public AudioClip[] musicClips; // music clips
	[HideInInspector]
	public Dictionary<string, AudioClip> musicClips_names; // named list for easy triggering by name
	
	[HideInInspector]
	public FadeAudio fade;
	
	// pool management
	public Stack<AudioSource> available;
	/// <summary>
	/// Sources currently handed out by Play, oldest first; all holds every pooled source, whether
	/// free or in use.
	/// </summary>
	public List<AudioSource> used;
	public List<AudioSource> all;
	
	/// <summary>
	/// Number of AudioSource components Awake adds to this object as the pool.
	/// </summary>
	public int poolSize;
	
	/// <summary>
	/// Scratch list reused each step, so FixedUpdate never removes from used while enumerating it.
	/// </summary>
	List<AudioSource> toremove = new List<AudioSource>();
	
	void Awake() {
		// The first layer reads the saved choice (on when nothing is saved) into the global flags.
		if (self==null) {
			music = PlayerPrefs.GetInt("music", 1)==1;
			sound = PlayerPrefs.GetInt("sound", 1)==1;
		}
		playMusic = music;
		playSound = sound;
		
		// Dictionary.Add throws ArgumentException when two clips share a name, which ends Awake
		// before the pool is built.
		clips_names = new Dictionary<string, AudioClip>();
		
		foreach(AudioClip clip in clips) {
			if (clip!=null) {
				clips_names.Add(clip.name, clip);
			}
		}
		
		sources3D = new List<AudioSource>();
		
		musicClips_names = new Dictionary<string, AudioClip>();
		// Music starts muted when the global music flag was saved as off.
		musicSource.mute = !playMusic;
		
		foreach(AudioClip clip in musicClips) {
			if (clip!=null) {
				musicClips_names.Add(clip.name, clip);
			}
		}
		
		available = new Stack<AudioSource>(poolSize);
		used = new List<AudioSource>(poolSize);
		all = new List<AudioSource>(poolSize);
		
		AudioSource source = null;
		for (int a=0; a<poolSize; a++) {
			source = gameObject.AddComponent<AudioSource>();
			available.Push(source);
			all.Add(source);
			
			source.mute = !playSound;
		}
		
		fade = gameObject.AddComponent<FadeAudio>();
		
		// Only the first live layer with a given name is registered in `layers`; a destroyed one,
		// as after a scene reload, gives its place to the new one.
		if (!layers.ContainsKey(this.name) || !layers[this.name]) {
			layers[this.name] = this;
		}
		
		// self is the first layer to wake, and the saved flags are read only while self is still
		// null.
		if (self==null) {
			self = this;
		}
	}
	
	void FixedUpdate() {
		toremove.Clear();
		
		// Any source that has stopped, including one given an unknown clip name, goes back to
		// available here.
		foreach(AudioSource source in used) {
			if (!source.isPlaying) {
				toremove.Add(source);
				available.Push(source);
			}
		}
		
		for(int a=0;a<toremove.Count;a++) {
			used.Remove(toremove[a]);
		}
	}
	
	public AudioSource Play(string clip_name, float volume = 1.0f, float pitch = 1.0f, bool loop = false) {
		AudioSource source = null;
		
		// With no free source, the newest one in used (the last added) is taken back and popped
		// below, which cuts off its clip.
		if (available.Count==0) {
			source = used[used.Count-1];
			used.Remove(source);
			available.Push(source);
		}
		
		source = available.Pop();
		
		used.Add(source);
		
		// An unknown name still takes a source and returns it without playing anything.
		if (clips_names.ContainsKey(clip_name)) {
			source.clip = clips_names[clip_name]; // assign clip to sound
			source.volume = volume;
			source.mute = !sound || !playSound;
			source.pitch = pitch;
			source.loop = loop;
			source.Play();
		}
		
		return source;
	}
	
	/// <summary>
	/// Skips the call if any in-use source holds a clip with that name, so one effect does not
	/// stack; a finished source counts until the next FixedUpdate frees it.
	/// </summary>
	public void PlayOne(string clip_name, float volume = 1.0f, float pitch = 1.0f) {
		bool playing = false;
		foreach(AudioSource source in used) {
			playing = playing || (source.clip!=null && source.clip.name == clip_name);
		}
		if (!playing) {
			Play(clip_name, volume, pitch, false);
		}
	}
	
	public void PlayMusic(string clip_name, float volume = 1.0f, float pitch = 1.0f, float fadeTime = 0.25f) {
		// Throws KeyNotFoundException for a name that is not in musicClips.
		PlayMusic(musicClips_names[clip_name], volume, pitch, fadeTime);
	}
	
	public void PlayMusic(AudioClip clip, float volume = 1.0f, float pitch = 1.0f, float fadeTime = 0.25f) {
		// If music is already playing, the change runs as a coroutine that fades out, swaps the
		// clip and fades back in; otherwise the clip starts at once.
		if (musicSource.isPlaying) {
			StartCoroutine(_PlayMusic(clip, volume, pitch, fadeTime));
		} else {
			musicSource.clip = clip;
			// With global music off the clip still starts, at zero volume, and the fade target is
			// left unchanged.
			if (music) {
				musicSource.volume = volume;
				fade.Set(volume);
			} else {
				musicSource.volume = 0;
			}
			musicSource.pitch = pitch;
			musicSource.Play();
		}
	}
	/// <summary>
	/// The clip swap waits fadeTime, so with the default 0.25 the new clip starts a quarter second
	/// after the call; when playMusic is off, no fade runs and the volume stays as it was.
	/// </summary>
	IEnumerator _PlayMusic(AudioClip clip, float volume = 1.0f, float pitch = 1.0f, float fadeTime = 0.25f) {
		if (playMusic) {
			fade.Init(0, fadeTime);
		}
		
		yield return new WaitForSeconds(fadeTime);
		
		musicSource.clip = clip;
		musicSource.pitch = pitch;
		musicSource.Play();
	
		if (playMusic) {
			fade.Init(volume, fadeTime);
		}
	}
	
	/// <summary>
	/// Fades the volume to zero but never stops the source, so ResumeMusic can fade the same clip
	/// back in.
	/// </summary>
	public void StopMusic(float fadeTime = 0.25f) {
		if (playMusic && musicSource.isPlaying) {
			fade.Init(0, fadeTime);
		}
	}
	
	public void ResumeMusic(float volume = 1.0f, float fadeTime = 0.25f) {
		if (playMusic) {
			fade.Init(volume, fadeTime);
		}
	}
	
	/// <summary>
	/// The music source stays muted while either this switch or the global music flag is off.
	/// </summary>
	public void SetMusic(bool _enabled) {
		playMusic = _enabled;
		
		musicSource.mute = !music || !playMusic; 
	}
	
	public void SetSound(bool _enabled) {
		playSound = _enabled;
		
		// Covers the whole pool, free or in use, plus the 3D sources that FXSource registers.
		foreach(AudioSource source in all) {
			source.mute = !sound || !playSound; 
		}
		
		foreach(AudioSource source in sources3D) {
			source.mute = !sound || !playSound;
		}
	}
}
