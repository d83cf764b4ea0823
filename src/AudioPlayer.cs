/*
 * Plays music, overlapping one-shot sounds and one looping auxiliary sound through three sources,
 * and registers itself as the static Instance in Awake. Each volume is either 1 or 0, recomputed
 * from the user's music and sound settings and a mute flag whenever either changes.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour {
  private bool mIsMute;

  [SerializeField]
  private AudioSource mMusicSource;

  [SerializeField]
  private AudioSource mSoundSource;

  [SerializeField]
  private AudioSource mAuxSoundSource;

  public static AudioPlayer Instance { get { return smInstance; } }

  private static AudioPlayer smInstance;

  public void Mute() {
    mIsMute = true;
    UpdateVolume();
  }

  public void Unmute() {
    mIsMute = false;
    UpdateVolume();
  }

  public void PlaySound(AudioClip[] audio) {
    // PlayOneShot lets several sounds overlap on the same source.
    mSoundSource.PlayOneShot(GetRandomClip(audio));
  }

  public void PlaySound(AudioClip audio) {
    mSoundSource.PlayOneShot(audio);
  }

  public void PlayAuxSound(AudioClip audio) {
    // Replaces any current aux clip and loops it until StopAuxSound.
    mAuxSoundSource.clip = audio;
    mAuxSoundSource.loop = true;
    mAuxSoundSource.Play();
  }

  public void StopAuxSound() {
    mAuxSoundSource.Stop();
  }

  public void PlayMusic(AudioClip[] audio, PlayMode playMode) {
    PlayMusic(GetRandomClip(audio), playMode);
  }

  public void PlayMusic(AudioClip audio, PlayMode playMode) {
    mMusicSource.clip = audio;
    mMusicSource.loop = (playMode == PlayMode.Looped);
    mMusicSource.Play();
  }

  private AudioClip GetRandomClip(AudioClip[] audio) {
    // Integer Random.Range leaves out the upper bound, so a 3-clip array gives 0, 1 or 2; an empty
    // array gives 0 and the index throws.
    var clipIndex = Random.Range(0, audio.Length);
    return audio[clipIndex];
  }

  private void Awake() {
    smInstance = this;

    // Removed in OnDestroy so the static Settings event never calls a destroyed player.
    Settings.OnSettingsChanged += OnSettingsChanged;

    UpdateVolume();
  }

  private void OnDestroy() {
    Settings.OnSettingsChanged -= OnSettingsChanged;
  }

  private void OnSettingsChanged() {
    UpdateVolume();
  }

  private void UpdateVolume() {
    // Mute overrides both settings; the aux source follows the sound setting.
    mMusicSource.volume = (Settings.IsMusicEnabled && !mIsMute) ? 1 : 0;
    mSoundSource.volume = (Settings.IsSoundEnabled && !mIsMute) ? 1 : 0;
    mAuxSoundSource.volume = (Settings.IsSoundEnabled && !mIsMute) ? 1 : 0;
  }
}
