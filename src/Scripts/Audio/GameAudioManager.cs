/*
 * Maps the BGM, SE and mute flags onto two exposed AudioMixer parameters, where -80 dB silences a
 * group. Mute overrides both flags; when it is cleared, each group is restored from its own flag.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameAudioManager : MonoBehaviour {

	[SerializeField]
	private AudioMixer audioMixer;
	[SerializeField]
	private AudioSource mainBGM;

	private float bgmVolume;
	private bool isOnBGM;
	private bool isOnSE;

	private bool isMute;

	#region Public Property

	public bool BGM {
		get {
			return isOnBGM;
		}
		set {
			isOnBGM = value;
			// bgmVolume stays 0 dB until SetBGMVolume runs, so turning BGM on before that plays it
			// at 0 dB.
			audioMixer.SetFloat("BGMVolume", isOnBGM && !isMute ? bgmVolume : -80f);
		}
	}

	#endregion Public Property

	public bool SE {
		get {
			return isOnSE;
		}
		set {
			isOnSE = value;
			audioMixer.SetFloat("SEVolume", isOnSE && !isMute ? 0f : -80f);
		}
	}

	public bool mute {
		get {
			return isMute;
		}
		set {
			isMute = value;
			if (isMute) {
				audioMixer.SetFloat("SEVolume", -80f);
				audioMixer.SetFloat("BGMVolume", -80f);
			} else {
				audioMixer.SetFloat("SEVolume", isOnSE ? 0f : -80f);
				audioMixer.SetFloat("BGMVolume", isOnBGM ? bgmVolume : -80f);
			}
		}
	}


	public void Init(bool BGM, bool SE) {
		this.BGM = BGM;
		this.SE = SE;
	}

	public void SetBGMVolume(float volume) {
		// The volume is stored even while BGM is off or muted, so it takes effect when BGM is next
		// turned on or mute is cleared.
		bgmVolume = volume;

		if (isOnBGM && !isMute) {
			audioMixer.SetFloat("BGMVolume", bgmVolume);
		}
	}

	public void PlayMainBGM() {
		if (!mainBGM.isPlaying) {
			mainBGM.Play();
		}
	}

	public void StopMainBGM() {
		if (mainBGM.isPlaying) {
			mainBGM.Stop();
		}
	}
}
