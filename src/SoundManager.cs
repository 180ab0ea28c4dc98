/*
 * Persistent singleton, built by its static constructor on first use of the type, that loads its
 * clips from Resources, sets up one AudioSource for one-shot effects and one for looping
 * background music, and reads the sound and music settings from Data. Effects are skipped while
 * sound is off, and background music stays stopped while music is off. Because the flags are
 * cached, updateSound or updateMusic must be called after the settings change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
    public static SoundManager instance;

    /// <summary>
    /// Maps a collision code to its clip; only the codes added in initCollisionAudios exist, and
    /// playCollision looks them up directly.
    /// </summary>
    private Dictionary<int, AudioClip> collision = new Dictionary<int, AudioClip>();
    private List<AudioClip> bg_fight = new List<AudioClip>();

    private AudioSource oneShotAudio;
    private AudioSource bgAudio;

    private AudioClip bg_normal;

    private AudioClip click;
    private AudioClip weaponCollision;
    private AudioClip weaponAttack;
    private AudioClip bodyAttack;
    private AudioClip body;
    private AudioClip countdown;
    private AudioClip coinCollect;

    private bool soundOn;
    private bool musicOn;

    private bool bgMusicFight;

    /// <summary>
    /// Credit line of the current fight track, set by playBgMusic; musicInfos holds one entry per
    /// bg_fight clip at the same index.
    /// </summary>
    public string musicInfo;
    private List<string> musicInfos = new List<string>();

    static SoundManager(){
        GameObject go = new GameObject("SoundManager");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<SoundManager>();

        instance.oneShotAudio = go.AddComponent<AudioSource>();
        instance.bgAudio = go.AddComponent<AudioSource>();

        instance.click = Resources.Load("Musics/click") as AudioClip;
        instance.bg_normal = Resources.Load("Musics/bg_normal") as AudioClip;

        instance.weaponAttack = Resources.Load("Musics/weaponAttack") as AudioClip;
        instance.bodyAttack = Resources.Load("Musics/bodyAttack") as AudioClip;
        instance.body = Resources.Load("Musics/body") as AudioClip;
        instance.weaponCollision = Resources.Load("Musics/weaponCollision") as AudioClip;

        instance.countdown = Resources.Load("Musics/countdown") as AudioClip;
        instance.coinCollect = Resources.Load("Musics/coin") as AudioClip;

        // The fight tracks and the credit lines below must be added in the same order, since one
        // random index selects both.
        instance.bg_fight.Add(Resources.Load("Musics/Back_Heist_ArtistA") as AudioClip);
        instance.bg_fight.Add(Resources.Load("Musics/Back_Mad_Night_ArtistB") as AudioClip);
        instance.bg_fight.Add(Resources.Load("Musics/China_Change_ArtistC") as AudioClip);
        instance.bg_fight.Add(Resources.Load("Musics/Oxygen_ArtistD") as AudioClip);

        instance.musicInfos.Add("Background Music:Heist - ArtistA");
        instance.musicInfos.Add("Background Music:Mad Night - ArtistB");
        instance.musicInfos.Add("Background Music:China Change - ArtistC");
        instance.musicInfos.Add("Background Music:Oxygen - ArtistD");

        instance.bgAudio.clip = instance.bg_normal;
        instance.bgAudio.volume = 0.5f;
        instance.bgAudio.loop = true;

        instance.initCollisionAudios();

        instance.soundOn = Data.getSoundOn();
        instance.musicOn = Data.getMusicOn();
    }

    /// <summary>
    /// In every key the first digit is no larger than the second, so a code must be passed in that
    /// order; 52, for example, is absent.
    /// </summary>
    private void initCollisionAudios() {
        collision.Add(11, body);
        collision.Add(12, body);
        collision.Add(13, bodyAttack);
        collision.Add(14, bodyAttack);
        collision.Add(15, weaponAttack);
        collision.Add(16, bodyAttack);

        collision.Add(22, body);
        collision.Add(23, bodyAttack);
        collision.Add(24, bodyAttack);
        collision.Add(25, weaponAttack);
        collision.Add(26, bodyAttack);

        collision.Add(33, bodyAttack);
        collision.Add(34, weaponAttack);
        collision.Add(35, weaponAttack);
        collision.Add(36, bodyAttack);

        collision.Add(44, weaponCollision);
        collision.Add(45, weaponCollision);
        collision.Add(46, weaponCollision);

        collision.Add(55, weaponCollision);
        collision.Add(56, weaponCollision);

        collision.Add(66, bodyAttack);

    }

    public void updateSound() {
        soundOn = Data.getSoundOn();
    }

    public void updateMusic() {
        musicOn = Data.getMusicOn();
        // Replays the last requested kind, so turning music back on resumes fight or normal music;
        // a fight track is picked again at random.
        playBgMusic(bgMusicFight);
    }

    public void noSlowdown() {
        bgAudio.pitch = 1;
        oneShotAudio.pitch = 1;
    }

    public void playBgMusic(bool fight) {
        // The kind is stored before the music check, so updateMusic can start the right one later
        // even if music is off now.
        bgMusicFight = fight;

        bgAudio.Stop();
        if (!musicOn) return;

        if (fight) {
            // The int overload of Range excludes its maximum, so index runs from 0 to 3 for the
            // four tracks.
            int index = UnityEngine.Random.Range(0, bg_fight.Count);
            musicInfo = musicInfos[index];
            bgAudio.clip = bg_fight[index];
        } else {
            bgAudio.clip = bg_normal;
        }
        bgAudio.Play();
    }

    public bool isBgPlaying() {
        return bgAudio.isPlaying;
    }

    public void playClick() {
        if (!soundOn) return;
        oneShotAudio.PlayOneShot(click);
    }

    public void playCountDown() {
        if (!soundOn) return;
        oneShotAudio.PlayOneShot(countdown);
    }

    public void playCollision(int index) {
        if (!soundOn) return;
        // The indexer throws KeyNotFoundException for a code not in the table.
        oneShotAudio.PlayOneShot(collision[index]);
    }

    public void playCoinCollection() {
        if (!soundOn) return;
        oneShotAudio.PlayOneShot(coinCollect);
    }
}
