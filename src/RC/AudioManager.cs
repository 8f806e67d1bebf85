using UnityEngine;
using System.Xml.Linq;
using System.Collections.Generic;
using System;
#if UNITY_IPHONE
using UnityEngine.iOS;
#endif

namespace RC
{
    /// <summary>
    /// Audio manager is singleton.
    /// Must be placed on game Main scene.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// The FX clips.
        /// </summary>
        [SerializeField] List<AudioClipExt> FXClips = new List<AudioClipExt>();

        [SerializeField] List<AudioClipExt> MenuOSTClips = new List<AudioClipExt>();
        [SerializeField] List<AudioClipExt> ConstructorOSTClips = new List<AudioClipExt>();
        [SerializeField] List<AudioClipExt> GameOSTClips = new List<AudioClipExt>();
        [SerializeField] List<AudioClipExt> TournamentOSTClips = new List<AudioClipExt>();

        [SerializeField] AudioSource fxAudioSourcePref;
        [SerializeField] AudioSource ostAudioSource;

        private List<AudioSource> poolOfFxAudioSources = new List<AudioSource>();

        private Dictionary<OSTClipsCategory, int> indexOfClipInCategory =
            new Dictionary<OSTClipsCategory, int>();

        private Dictionary<OSTClipsCategory, List<AudioClipExt>> listOfClipsPerCategory =
            new Dictionary<OSTClipsCategory, List<AudioClipExt>>();

        OSTClipsCategory activeOSTCategory = OSTClipsCategory.Menu;
        OSTClipsCategory activeOSTCategoryOld = OSTClipsCategory.Menu;

        public enum OSTClipsCategory
        {
            Menu,
            Constructor,
            InGame,
            Tournament
        }

        public enum ClipNameID
        {
            //Music
            MenuOST_1 = 10000, MenuOST_2,
            ConstructorOST_1 = 20000,
            GameOST_1 = 30000, GameOST_2,
            TournamentOST_1 = 40000,

            //FX
            Click_base = 50000, Click_clothes, Click_getpart,
            Click_putpart, Click_sold,
            Loot_battary, Loot_checkpoint, Loot_coins,
            Loot_dropbox, Loot_newrecord,
            Part_boost, Part_crash, Part_energylow, Part_explosion,
            Part_hithead, Part_metallbox, Part_motorA, Part_motorB,
            Part_motorC, Part_otherHitGround, Part_otherHitPart,
            Part_sleightBell, Part_smithersHit, Part_wheelgroundHit,
            UI_LevelEndFail, UI_LevelEndFinish, Part_energylowlong = 50027
        }


        private static bool playAnywayFlightFx = false;
        public static bool PlayAnywayFlightFx
        {
            set
            {
                playAnywayFlightFx = value;
            }
        }

        /// <summary>
        /// Instance of AudioManager
        /// </summary>
        private static AudioManager instanceCache;


        public static AudioManager Instance
        {
            get
            {
                return instanceCache;
            }
        }

        private Dictionary<SpecialAudioEffect, bool> activeSpecialEffect =
            new Dictionary<SpecialAudioEffect, bool>();

        private Dictionary<SpecialAudioEffect, AudioSource> specialEffectSource =
            new Dictionary<SpecialAudioEffect, AudioSource>();

        public static bool controlFxAudioEnabled = false;

        private AudioManager()
        {
        }

        public static void InitAudio(AudioManager audioManager)
        {
            if (instanceCache == null)
            {
                Debug.Log("RC AudioManager: initAudio");
                AudioManager am = Instantiate(audioManager);

                Debug.Log("RC AudioManager: instance Audio");
                instanceCache = am;
            }
        }

        private void Start()
        {
            InvokeRepeating("playOstClip", 0f, 0.5f);
        }

        private void OnEnable()
        {
            indexOfClipInCategory.Add(OSTClipsCategory.Menu, 0);
            indexOfClipInCategory.Add(OSTClipsCategory.Constructor, 0);
            indexOfClipInCategory.Add(OSTClipsCategory.InGame, 0);
            indexOfClipInCategory.Add(OSTClipsCategory.Tournament, 0);

            listOfClipsPerCategory.Add(OSTClipsCategory.Menu, MenuOSTClips);
            listOfClipsPerCategory.Add(OSTClipsCategory.Constructor, ConstructorOSTClips);
            listOfClipsPerCategory.Add(OSTClipsCategory.InGame, GameOSTClips);
            listOfClipsPerCategory.Add(OSTClipsCategory.Tournament, TournamentOSTClips);

            Debug.Log("RC AudioManager: Start");

            //Events
            CoreDataOptions.soundEffectActiveCacheWasChanged += soundEffectStateChanged;
            CoreDataOptions.soundMusicActiveWasChanged += soundMusicStateChanged;
            CoreData.GameStateChanged += gameStateChanged;

            startAudio();
        }

        private void Update()
        {

            plaingMotorFx();
            plaingBoostFx();
            plaingFlightFx();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
                PauseAudio();
            else
                PlayAudio();
        }

        void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
                PlayAudio();
            else
                PauseAudio();
        }

        void OnDisable()
        {
            PauseAudio();

            //Events
            CoreDataOptions.soundEffectActiveCacheWasChanged -= soundEffectStateChanged;
            CoreDataOptions.soundMusicActiveWasChanged -= soundMusicStateChanged;
            CoreData.GameStateChanged -= gameStateChanged;
        }

        void OnApplicationQuit()
        {
            PauseAudio();
        }

        private void soundEffectStateChanged()
        {
            setMuteForFx(!CoreDataOptions.soundEffectActive);
        }

        private void soundMusicStateChanged()
        {
            setMuteForAudio(!CoreDataOptions.soundMusicActive);
        }

        //Also Init Level Music Theme
        private void gameStateChanged(object sender, EventArgs e)
        {
            if (Instance == null)
                return;

            Debug.Log("RC AudioManager: gameStateChanged " + CoreData.gameState.ToString());

            switch (CoreData.gameState)
            {
                case CoreData.GameState.mainMenu:
                case CoreData.GameState.startLoadingMenu:
                    //Music 
                    activeOSTCategory = OSTClipsCategory.Menu;
                    break;
                case CoreData.GameState.carBuild:
                case CoreData.GameState.roverBuilderMenu:
                    //Music 
                    activeOSTCategory = OSTClipsCategory.Constructor;
                    break;
                case CoreData.GameState.startGame:
                    //IF GAME
                    switch(CoreData.gameMode.Id)
                    {
                        case CoreData.GameModeId.Tournament:
                            activeOSTCategory = OSTClipsCategory.Tournament;
                        break;
                        
                        default:
                            activeOSTCategory = OSTClipsCategory.InGame;
                        break;
                    }
                break;
            }
        }

        /// <summary>
        /// Determines whether FX is active by the specified clipName.
        /// </summary>
        /// <returns><c>true</c> if this instance is fx active the specified clipName; otherwise, <c>false</c>.</returns>
        /// <param name="clipName">Clip name.</param>
        public static bool IsFxActive(AudioManager.ClipNameID clipName)
        {
            if (Instance == null)
                return false;

            return Instance.isFxActive(clipName);
        }

        /// <summary>
        /// Plays the fx.
        /// </summary>
        /// <param name="clipName">Clip name.</param>
        public static void PlayFx(AudioManager.ClipNameID clipName)
        {
            if (Instance == null)
                return;

            if (SceneSwitcher.CrossFadeActive)
                return;

            Instance.playFx(clipName);
            Debug.Log("RC AudioManager: PlayFx");
        }

        /// <summary>
        /// Stops the fx.
        /// </summary>
        /// <param name="clipName">Clip name.</param>
        public static void StopFx(AudioManager.ClipNameID clipName)
        {
            if (Instance == null)
                return;

            Instance.stopFx(clipName);

            Debug.Log("RC AudioManager: StopFx");
        }

        /// <summary>
        /// Plays the loot fx.
        /// /// </summary>
        public static void PlayLootFx(BaseLoot.LootType lootType)
        {
            if (Instance == null)
                return;

            if (SceneSwitcher.CrossFadeActive)
                return;

            AudioManager.ClipNameID clipName = AudioManager.ClipNameID.Loot_coins;

            switch (lootType)
            {
                case BaseLoot.LootType.Battary:
                    clipName = AudioManager.ClipNameID.Loot_battary;
                break;
                
                case BaseLoot.LootType.DropBox:
                    clipName = AudioManager.ClipNameID.Loot_dropbox;
                break;
                
                case BaseLoot.LootType.Money01:
                case BaseLoot.LootType.Money03:
                case BaseLoot.LootType.Money05:
                case BaseLoot.LootType.Pumpkin:
                case BaseLoot.LootType.Token:
                    clipName = AudioManager.ClipNameID.Loot_coins;
                break;
            }

            Instance.stopFx(clipName);
            Instance.playFx(clipName);
            
            Debug.Log("RC AudioManager: PlayFx");
        }

        /// <summary>
        /// Plays the fx.
        /// </summary>
        /// <param name="clipName">Clip name.</param>
        public static void PlayHitFx(AudioManager.ClipNameID clipName, float force = -1)
        {
            if (Instance == null)
                return;

            if (SceneSwitcher.CrossFadeActive)
                return;

            Instance.playHitFx(clipName, force);

            Debug.Log("RC AudioManager: PlayFx");
        }

        /// <summary>
        /// Mute audio.
        /// Invoke on Application Focus(false), Application Pause and Application Quit.
        /// </summary>
        public static void PauseAudio()
        {
            if (Instance == null)
                return;

            Instance.setMuteForFx(true);
            Instance.setMuteForAudio(true);

            Debug.Log("RC AudioManager: pause audio");
        }

        /// <summary>
        /// Play disabled audio cache.
        /// Invoke on Application Focus(true).
        /// </summary>
        public static void PlayAudio()
        {
            if (Instance == null)
                return;

            Instance.setMuteForFx(!CoreDataOptions.soundEffectActive);
            Instance.setMuteForAudio(!CoreDataOptions.soundMusicActive);

            Debug.Log("RC AudioManager: play audio");
        }

        public static void PlaySpecialFx(AudioManager.SpecialAudioEffect spFx)
        {
            if (Instance == null)
                return;

            Instance.playSpecialFx(spFx);
        }

        public static void StopSpecialFx(AudioManager.SpecialAudioEffect spFx)
        {
            if (Instance == null)
                return;

            Instance.stopSpecialFx(spFx);
        }

        public static void StartControlFxAudio()
        {
            if (Instance == null)
                return;

            if (!controlFxAudioEnabled)
                controlFxAudioEnabled = true;
            else
                return;

            Instance.turnOffAllFx();
        }

        public static void StopControlFxAudio()
        {
            if (Instance == null)
                return;

            if (controlFxAudioEnabled)
                controlFxAudioEnabled = false;
            else
                return;

            Instance.turnOffAllFx();
        }


        /// <summary>
        /// Starts the audio.
        /// </summary>
        private void startAudio()
        {
            Debug.Log("RC AudioManager: Start Audio");

            MenuOSTClips = MenuOSTClips.Shuffle();
            GameOSTClips = GameOSTClips.Shuffle();
            ConstructorOSTClips = ConstructorOSTClips.Shuffle();

            DontDestroyOnLoad(gameObject);
            PlayAudio();
            playOstClip();
        }

        /// <summary>
        /// Play OST track.
        /// </summary>
        private void playOstClip()
        {
            int indexOSTClip = 0;
            if (indexOfClipInCategory.ContainsKey(activeOSTCategory))
            {
                indexOSTClip = indexOfClipInCategory[activeOSTCategory];
            }
            else
            {
                Debug.LogError("RC AudioManager: playOstClip category " + activeOSTCategory.ToString() + " not registered.");
                return;
            }

            if (!listOfClipsPerCategory.ContainsKey(activeOSTCategory))
            {
                Debug.LogError("RC AudioManager: playOstClip category clips " + activeOSTCategory.ToString() + " not added.");
                return;
            }

            if (activeOSTCategoryOld != activeOSTCategory && !ostAudioSource.mute)
            {
                ostAudioSource.Stop();
                activeOSTCategoryOld = activeOSTCategory;
            }

            if (!ostAudioSource.mute && !ostAudioSource.isPlaying)
            {
                Debug.Log("RC AudioManager: playOstClip from: " + ostAudioSource.gameObject.name +
                    " trackID: " + indexOSTClip);
                AudioClipExt track = listOfClipsPerCategory[activeOSTCategory][indexOSTClip];
                playTrack(ostAudioSource, track, 0f, false, true);
                indexOSTClip = (indexOSTClip + 1 >= listOfClipsPerCategory[activeOSTCategory].Count) ? 0 : indexOSTClip + 1;

                indexOfClipInCategory[activeOSTCategory] = indexOSTClip;
            }
        }

        /// <summary>
        /// Plays the hit fx.
        /// </summary>
        /// <param name="clipName">Clip name.</param>
        /// <param name="force">Force</param>
        private void playHitFx(AudioManager.ClipNameID clipName, float force = -1f)
        {
            Debug.Log("RC AudioManager: playFx: " + clipName.ToString());

            AudioSource fxSource = getVacantAudioSource();

            foreach (AudioClipExt clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    float minValue = 10f;
                    float maxValue = 20f;
                    float defVolume = 0.2f;
                    float baseVolume = clip.Volume;
                    if (force != -1)
                    {
                        if (force < minValue)
                        {
                            // if we don't need to play - break
                            return;
                        }
                        var r = (force - minValue) / (maxValue - minValue);
                        var newVolume = r * (baseVolume - defVolume);
                        newVolume =  (newVolume < defVolume) ? defVolume : newVolume;
                        clip.Volume = newVolume;
                    }
                    playTrack(fxSource, clip);
                    clip.Volume = baseVolume;
                    return;
                }
            }
        }

        private bool isFxActive(AudioManager.ClipNameID clipName)
        {
            foreach (AudioClipExt clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    foreach (AudioSource fxSource in poolOfFxAudioSources)
                    {
                        if (fxSource.isPlaying && fxSource.clip.name.Equals(clip.Clip.name))
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Plays the fx.
        /// </summary>
        /// <param name="clipName">Clip name.</param>
        private void playFx(AudioManager.ClipNameID clipName)
        {
            Debug.Log("RC AudioManager: playFx: " + clipName.ToString());

            AudioSource fxSource = getVacantAudioSource();

            foreach (AudioClipExt clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    playTrack(fxSource, clip);
                    return;
                }
            }
        }

        /// <summary>
        /// Stops the fx.
        /// </summary>
        /// <param name="clipName">Clip name.</param>
        private void stopFx(AudioManager.ClipNameID clipName)
        {
            Debug.Log("RC AudioManager: stopFx: " + clipName.ToString());

            foreach (AudioClipExt clip in FXClips)
            {
                if (clip.ClipName == clipName)
                {
                    foreach (AudioSource fxSource in poolOfFxAudioSources)
                    {
                        if (fxSource.isPlaying && fxSource.clip.name.Equals(clip.Clip.name))
                            fxSource.mute = true;
                    }
                }
            }
        }

        /// <summary>
        /// Plays the track for audio source.
        /// </summary>
        /// <param name="audioSource">Audio source.</param>
        /// <param name="audioClip">Audio clip.</param>
        private void playTrack(AudioSource audioSource, AudioClipExt audioClip,
                           float startState = 0, bool usePitch = false, bool isAudioClip = false)
        {
            if (audioClip != null)
            {
                Debug.Log("RC AudioManager: playClip from: " + audioSource.gameObject.name +
                    " clipName: " + audioClip.Clip.name +
                    " state: " + startState);
                if (!usePitch)
                {
                    audioSource.pitch = audioClip.Pitch;
                    audioSource.pitch = (audioSource.pitch < -3f) ? -3f : audioSource.pitch;
                    audioSource.pitch = (audioSource.pitch > 3f) ? 3f : audioSource.pitch;
                }
                audioSource.clip = audioClip.Clip;
                audioSource.volume = (audioClip.Volume < 0f) ? 0f : audioClip.Volume;
                audioSource.volume = (audioClip.Volume > 1f) ? 1f : audioClip.Volume;
                audioSource.time = (startState < 0f) ? 0f : startState;
                audioSource.time = (startState > audioClip.Clip.length) ? 0f : startState;
                audioSource.loop = false;

                if (isAudioClip)
                    audioSource.mute = !CoreDataOptions.soundMusicActive;
                else
                    audioSource.mute = !CoreDataOptions.soundEffectActive;
                
                audioSource.Play();
            }
        }

        private void playSpecialFx(AudioManager.SpecialAudioEffect spFx)
        {
            if (activeSpecialEffect.ContainsKey(spFx) && activeSpecialEffect[spFx])
                return;

            activeSpecialEffect[spFx] = true;
            specialEffectSource[spFx] = getVacantAudioSource();
            specialEffectSource[spFx].tag = TagPresets.SoundActive;
        }

        private void stopSpecialFx(AudioManager.SpecialAudioEffect spFx)
        {
            if (activeSpecialEffect.ContainsKey(spFx))
                activeSpecialEffect[spFx] = false;

            if (specialEffectSource.ContainsKey(spFx))
            {
                specialEffectSource[spFx].mute = true;
                specialEffectSource[spFx].tag = TagPresets.SoundFree;
                specialEffectSource.Remove(spFx);
            }
        }

        private void setMuteForFx(bool mute)
        {
            foreach (AudioSource fxSource in poolOfFxAudioSources)
            {
                if (fxSource != null)
                {
                    fxSource.mute = mute;
                    fxSource.pitch = 1;
                }
            }
        }

        private void setMuteForAudio(bool mute)
        {
            if (ostAudioSource != null)
            {
                ostAudioSource.mute = mute;
                ostAudioSource.pitch = 1;
            }
        }

        private void turnOffAllFx()
        {
            foreach (AudioSource fxSource in poolOfFxAudioSources)
            {
                fxSource.Stop();
                fxSource.tag = TagPresets.SoundFree;
            }

            activeSpecialEffect.Clear();
            specialEffectSource.Clear();
        }

        /// <summary>
        /// Create FX audio source or find free in collection.
        /// </summary>
        ///
        private AudioSource getVacantAudioSource()
        {
            foreach (AudioSource fxSource in poolOfFxAudioSources)
            {
                if (!fxSource.isPlaying && fxSource.tag.Equals(TagPresets.SoundFree))
                {
                    fxSource.pitch = 1f;
                    fxSource.volume = 1f;
                    fxSource.time = 0f;
                    fxSource.mute = !CoreDataOptions.soundEffectActive;
                    return fxSource;
                }
            }

            GameObject go = new GameObject("FxAudioSource");
            AudioSource fxAudioSource = go.AddComponent<AudioSource>();
            go.transform.parent = gameObject.transform;

            poolOfFxAudioSources.Add(fxAudioSource);
            fxAudioSource.tag = TagPresets.SoundFree;

            return fxAudioSource;
        }

        private void plaingMotorFx()
        {
            if (!activeSpecialEffect.ContainsKey(SpecialAudioEffect.MotorFx))
                return;

            if (!specialEffectSource.ContainsKey(SpecialAudioEffect.MotorFx))
                return;

            if (specialEffectSource[SpecialAudioEffect.MotorFx] == null)
                return;

            if (CoreData.gameState != CoreData.GameState.gameRuning)
                return;

            AudioClipExt motorB = new AudioClipExt();
            foreach(AudioClipExt aux in FXClips)
            {
                if (aux.ClipName == AudioManager.ClipNameID.Part_motorB)
                    motorB = aux;
                else
                    continue;
            }

            if (motorB == null)
                return;

            if (activeSpecialEffect[SpecialAudioEffect.MotorFx]
                && !specialEffectSource[SpecialAudioEffect.MotorFx].mute)
            {
                float pitch = Mathf.Abs(CarBlackBox.speed) / 10;
                specialEffectSource[SpecialAudioEffect.MotorFx].pitch = pitch;

                if (!specialEffectSource[SpecialAudioEffect.MotorFx].isPlaying)
                {
                    playTrack(specialEffectSource[SpecialAudioEffect.MotorFx], motorB);
                }
                else if (specialEffectSource[SpecialAudioEffect.MotorFx].time >= (motorB.Clip.length - 0.005f))
                {
                    playTrack(specialEffectSource[SpecialAudioEffect.MotorFx], motorB);
                }
            }
        }

        private void plaingBoostFx()
        {
            if (!activeSpecialEffect.ContainsKey(SpecialAudioEffect.BoostFx))
                return;

            if (!specialEffectSource.ContainsKey(SpecialAudioEffect.BoostFx))
                return;

            if (specialEffectSource[SpecialAudioEffect.BoostFx] == null)
                return;

            if (CoreData.gameState != CoreData.GameState.gameRuning)
                return;

            AudioClipExt boostFx = new AudioClipExt();
            foreach(AudioClipExt aux in FXClips)
            {
                if (aux.ClipName == AudioManager.ClipNameID.Part_boost)
                    boostFx = aux;
                else
                    continue;
            }
            
            if (boostFx == null)
                return;

            if (activeSpecialEffect[SpecialAudioEffect.BoostFx]
                && !specialEffectSource[SpecialAudioEffect.BoostFx].mute)
            {
                if (!specialEffectSource[SpecialAudioEffect.BoostFx].isPlaying)
                {
                    playTrack(specialEffectSource[SpecialAudioEffect.BoostFx], boostFx, 0.1f);
                }
                else if (specialEffectSource[SpecialAudioEffect.BoostFx].time >= (boostFx.Clip.length - 0.5f))
                {
                    playTrack(specialEffectSource[SpecialAudioEffect.BoostFx], 
                        boostFx, 2.3f);
                }
            }
        }


        private void plaingFlightFx()
        {
            if (!activeSpecialEffect.ContainsKey(SpecialAudioEffect.FlightFx))
                return;

            if (!specialEffectSource.ContainsKey(SpecialAudioEffect.FlightFx))
                return;

            if (specialEffectSource[SpecialAudioEffect.FlightFx] == null)
                return;

            if (!CoreData.EventActive("Xmas2015") && !playAnywayFlightFx)
                return;

            if (CoreData.gameState != CoreData.GameState.gameRuning)
                return;
            
            AudioClipExt flightFx = new AudioClipExt();
            foreach(AudioClipExt aux in FXClips)
            {
                if (aux.ClipName == AudioManager.ClipNameID.Part_sleightBell)
                    flightFx = aux;
                else
                    continue;
            }
            
            if (flightFx == null)
                return;
            
            
            if (activeSpecialEffect[SpecialAudioEffect.FlightFx]
                && !specialEffectSource[SpecialAudioEffect.FlightFx].mute)
            {
                if (!specialEffectSource[SpecialAudioEffect.FlightFx].isPlaying)
                {
                    playTrack(specialEffectSource[SpecialAudioEffect.FlightFx], flightFx);
                }
                else if (specialEffectSource[SpecialAudioEffect.FlightFx].time >= (flightFx.Clip.length - 0.755f))
                {
                    playTrack(specialEffectSource[SpecialAudioEffect.FlightFx], flightFx);
                }
            }
        }




        public enum SpecialAudioEffect
        {
            BoostFx = 0,
            FlightFx = 1,
            MotorFx = 2
        }
    }
}
