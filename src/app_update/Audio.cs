/*
 * Plays the game's effects and music through two AudioSources that Awake adds to the Game object:
 * a looping one for music and one for one-shot effects, each gated by MainRoutine's sound or music
 * option and played at its saved volume.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
	public AudioClip s_gameBonus;
	public AudioClip s_gameEnd;
	public AudioClip s_menuClick;
	public AudioClip s_squardAppear;
	public AudioClip s_squardHover;
	public AudioClip s_squardReturn;
	public AudioClip s_squardTake;
	public AudioClip m_menu;
	public AudioClip m_game;

	public AudioSource channel_music;
	public AudioSource channel_sound;

	MainRoutine _Game;

	// MainRoutine.Start sets the volume and starts the music, so the channels exist before any Start
	void Awake ()
	{
		_Game = GetComponent<MainRoutine> ();
		channel_music = gameObject.AddComponent<AudioSource> ();
		channel_music.loop = true;
		channel_sound = gameObject.AddComponent<AudioSource> ();
	}

	public void SoundShot (AudioClip clip)
	{
		if (_Game.optionSounds) {
			channel_sound.PlayOneShot (clip, _Game.optionVolumeS);
		}
	}

	public void InitVolume ()
	{
		channel_music.volume = _Game.optionVolumeM;
	}

	public void MusicInit (int track)
	{
		// Track 0 is the menu music and any other number the game music; the clip changes even
		// when music is off.
		channel_music.clip = track == 0 ? m_menu : m_game;
		if (_Game.optionMusic) {
			channel_music.Play ();
		}
	}
}
