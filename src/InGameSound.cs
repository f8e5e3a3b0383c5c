/*
 * Maps each game event to one serialized clip and hands it to SoundManager: one-shot clips go
 * through PlaySound, looping clips through the private Loop helper, and the sound tracks through
 * PlayMusic. Instance is only set in Awake and never creates an object, so it stays null until an
 * InGameSound has awoken in a scene. Every call reaches the sound system through
 * SoundManager.Instance.
 */
using UnityEngine;

/// <summary>
/// Persistent holder of the in-game clips, like OutGameSound. Every method plays its clip through
/// SoundManager.Instance; the methods taking a bool start (true) or stop (false) a looping clip.
/// </summary>
public class InGameSound : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first instance awakes; a caller running before that gets null from
    /// Instance.
    /// </summary>
    private static InGameSound instance = null;
    /// <summary>
    /// Clips are assigned in the inspector; most methods below play the field of the same name.
    /// </summary>
    [SerializeField]
    private AudioClip bossAsteroidFallDown, bossAsteroidThrough, bossBulletHell, bossBulletMedium, bossClawThrough;
    [SerializeField]
    private AudioClip bossExplodeDead, bossGetHit, bossPartExplode, bossPoison, bossRoar;
    [SerializeField]
    private AudioClip buttonBack, buttonClick, buttonMainMenu, buttonNext, buttonPlay;
    [SerializeField]
    private AudioClip buttonReplay, buttonRevive, eliteGetHit, eliteShoot, eliteTankGetHit;
    [SerializeField]
    private AudioClip enemyCharge, enemyDive, enemyShoot, fizardGunOverLoad, fizardGunShot;
    [SerializeField]
    private AudioClip fizardMissile, fulgurosLightBeam, lightningSound, miniBossCharge, miniBossDie;
    [SerializeField]
    private AudioClip miniBossDive, miniBossGetHit, miniBossShootMedium, miniBossShootSmall, miniBossTargetBomb;
    [SerializeField]
    private AudioClip proximoTurret, redtailGunOverload, redtailGunShot, retreatCast, retreatCharge;
    [SerializeField]
    private AudioClip rocketLaunch, shieldDownEffect, shipEngineWarp, shipExplode, shipWarpFlight;
    [SerializeField]
    private AudioClip spitfireGunOverload, spitfireMissile, spitfireMissileHit, spitfireShot, valiantGunOverload;
    [SerializeField]
    private AudioClip valiantGunShot, valiantTurretShot, bossBulletSmall, bossLaser, bossWarningSound;
    [SerializeField]
    private AudioClip eliteLaser, laserLaser, miniBossLaser, redtailRedLaser, shieldHitEffect;
    [SerializeField]
    private AudioClip shipEngine, ambienceWind, soundTrack, bossSoundTrack, victory;
    [SerializeField]
    private AudioClip defeat, noiseScapeVictory, noiseScapeDefeat, textIn, textOut;
    [SerializeField]
    private AudioClip getMagnet, getMissile, getOverload, getShield, magnetLoop;
    [SerializeField]
    private AudioClip eliteCharge;

    /// <summary>
    /// Only returns the stored instance and never creates one, unlike EventDispatcher.Instance.
    /// </summary>
    public static InGameSound Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // The first instance wins and survives scene loads, as OutGameSound does.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // The duplicate's whole GameObject is destroyed, not just this component, so Instance
            // keeps pointing at the first holder and its assigned clips.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Shared by the flag-taking methods: true hands the clip to PlayLoopSound and false to
    /// StopLoopSound, so each start needs a later call with false for the same clip.
    /// </summary>
    private void Loop(AudioClip clip, bool on)
    {
        if (on)
        {
            SoundManager.Instance.PlayLoopSound(clip);
        }
        else
        {
            SoundManager.Instance.StopLoopSound(clip);
        }
    }

    /// <summary>
    /// One-shot clips: each of these plays its clip once through PlaySound and needs no stop call.
    /// </summary>
    public void BossAsteroidFallDown()
    {
        SoundManager.Instance.PlaySound(bossAsteroidFallDown);
    }

    public void BossAsteroidThrough()
    {
        SoundManager.Instance.PlaySound(bossAsteroidThrough);
    }

    public void BossBulletHell()
    {
        SoundManager.Instance.PlaySound(bossBulletHell);
    }

    public void BossBulletMedium()
    {
        SoundManager.Instance.PlaySound(bossBulletMedium);
    }

    public void BossClawThrough()
    {
        SoundManager.Instance.PlaySound(bossClawThrough);
    }

    public void BossExplodeDead()
    {
        SoundManager.Instance.PlaySound(bossExplodeDead);
    }

    public void BossGetHit()
    {
        SoundManager.Instance.PlaySound(bossGetHit);
    }

    public void BossPartExplode()
    {
        SoundManager.Instance.PlaySound(bossPartExplode);
    }

    public void BossPoison()
    {
        SoundManager.Instance.PlaySound(bossPoison);
    }

    public void BossRoar()
    {
        SoundManager.Instance.PlaySound(bossRoar);
    }

    /// <summary>
    /// Button clicks take the same one-shot path; since this object survives scene loads, these
    /// stay callable through Instance after a scene change.
    /// </summary>
    public void ButtonBack()
    {
        SoundManager.Instance.PlaySound(buttonBack);
    }

    public void ButtonClick()
    {
        SoundManager.Instance.PlaySound(buttonClick);
    }

    public void ButtonMainMenu()
    {
        SoundManager.Instance.PlaySound(buttonMainMenu);
    }

    public void ButtonNext()
    {
        SoundManager.Instance.PlaySound(buttonNext);
    }

    public void ButtonPlay()
    {
        SoundManager.Instance.PlaySound(buttonPlay);
    }

    public void ButtonReplay()
    {
        SoundManager.Instance.PlaySound(buttonReplay);
    }

    public void ButtonRevive()
    {
        SoundManager.Instance.PlaySound(buttonRevive);
    }

    /// <summary>
    /// Elite and enemy sounds here are one-shots; the elite laser and charge loops come later with
    /// the flag methods.
    /// </summary>
    public void EliteGetHit()
    {
        SoundManager.Instance.PlaySound(eliteGetHit);
    }

    public void EliteShoot()
    {
        SoundManager.Instance.PlaySound(eliteShoot);
    }

    public void EliteTankGetHit()
    {
        SoundManager.Instance.PlaySound(eliteTankGetHit);
    }

    public void EnemyCharge()
    {
        SoundManager.Instance.PlaySound(enemyCharge);
    }

    public void EnemyDive()
    {
        SoundManager.Instance.PlaySound(enemyDive);
    }

    public void EnemyShoot()
    {
        SoundManager.Instance.PlaySound(enemyShoot);
    }

    public void FizardGunOverLoad()
    {
        SoundManager.Instance.PlaySound(fizardGunOverLoad);
    }

    public void FizardGunShot()
    {
        SoundManager.Instance.PlaySound(fizardGunShot);
    }

    public void FizardMissile()
    {
        SoundManager.Instance.PlaySound(fizardMissile);
    }

    public void FulgurosLightBeam()
    {
        SoundManager.Instance.PlaySound(fulgurosLightBeam);
    }

    public void LightningSound()
    {
        SoundManager.Instance.PlaySound(lightningSound);
    }

    /// <summary>
    /// The mini boss has one-shots for its charge, dive, hits and shots here, while its laser is a
    /// loop further down.
    /// </summary>
    public void MiniBossCharge()
    {
        SoundManager.Instance.PlaySound(miniBossCharge);
    }

    public void MiniBossDie()
    {
        SoundManager.Instance.PlaySound(miniBossDie);
    }

    public void MiniBossDive()
    {
        SoundManager.Instance.PlaySound(miniBossDive);
    }

    public void MiniBossGetHit()
    {
        SoundManager.Instance.PlaySound(miniBossGetHit);
    }

    public void MiniBossShootMedium()
    {
        SoundManager.Instance.PlaySound(miniBossShootMedium);
    }

    public void MiniBossShootSmall()
    {
        SoundManager.Instance.PlaySound(miniBossShootSmall);
    }

    public void MiniBossTargetBomb()
    {
        SoundManager.Instance.PlaySound(miniBossTargetBomb);
    }

    /// <summary>
    /// Ship weapon one-shots; each ship has separate shot and overload clips, played through
    /// separate methods.
    /// </summary>
    public void ProximoTurret()
    {
        SoundManager.Instance.PlaySound(proximoTurret);
    }

    public void RedtailGunOverload()
    {
        SoundManager.Instance.PlaySound(redtailGunOverload);
    }

    public void RedtailGunShot()
    {
        SoundManager.Instance.PlaySound(redtailGunShot);
    }

    public void RetreatCast()
    {
        SoundManager.Instance.PlaySound(retreatCast);
    }

    public void RetreatCharge()
    {
        SoundManager.Instance.PlaySound(retreatCharge);
    }

    public void RocketLaunch()
    {
        SoundManager.Instance.PlaySound(rocketLaunch);
    }

    public void ShieldDownEffect()
    {
        SoundManager.Instance.PlaySound(shieldDownEffect);
    }

    public void ShipEngineWarp()
    {
        SoundManager.Instance.PlaySound(shipEngineWarp);
    }

    public void ShipExplode()
    {
        SoundManager.Instance.PlaySound(shipExplode);
    }

    public void ShipWarpFlight()
    {
        SoundManager.Instance.PlaySound(shipWarpFlight);
    }

    public void SpitfireGunOverload()
    {
        SoundManager.Instance.PlaySound(spitfireGunOverload);
    }

    public void SpitfireMissile()
    {
        SoundManager.Instance.PlaySound(spitfireMissile);
    }

    public void SpitfireMissileHit()
    {
        SoundManager.Instance.PlaySound(spitfireMissileHit);
    }

    public void SpitfireShot()
    {
        SoundManager.Instance.PlaySound(spitfireShot);
    }

    public void ValiantGunOverload()
    {
        SoundManager.Instance.PlaySound(valiantGunOverload);
    }

    public void ValiantGunShot()
    {
        SoundManager.Instance.PlaySound(valiantGunShot);
    }

    public void ValiantTurretShot()
    {
        SoundManager.Instance.PlaySound(valiantTurretShot);
    }

    /// <summary>
    /// From here the methods take a flag and go through Loop, so a clip started with true plays
    /// until the same method is called with false.
    /// </summary>
    public void BossBulletSmall(bool on)
    {
        Loop(bossBulletSmall, on);
    }

    public void BossLaser(bool on)
    {
        Loop(bossLaser, on);
    }

    public void BossWarningSound(bool on)
    {
        Loop(bossWarningSound, on);
    }

    public void EliteLaser(bool on)
    {
        Loop(eliteLaser, on);
    }

    public void LaserLaser(bool on)
    {
        Loop(laserLaser, on);
    }

    public void MiniBossLaser(bool on)
    {
        Loop(miniBossLaser, on);
    }

    public void RedtailRedLaser(bool on)
    {
        Loop(redtailRedLaser, on);
    }

    /// <summary>
    /// The shield hit effect is a loop, not a one-shot like ShieldDownEffect, so it needs its own
    /// call with false to end.
    /// </summary>
    public void ShieldHitEffect(bool on)
    {
        Loop(shieldHitEffect, on);
    }

    /// <summary>
    /// The elite charge is split into a start and a stop method instead of one flag, but both still
    /// go through Loop on the same clip.
    /// </summary>
    public void EliteCharge()
    {
        Loop(eliteCharge, true);
    }

    /// <summary>
    /// Ends the loop that EliteCharge started.
    /// </summary>
    public void EliteStopCharge()
    {
        Loop(eliteCharge, false);
    }

    /// <summary>
    /// A restart begins the engine hum anew at this volume; otherwise only the running hum's volume
    /// changes (SoundManager.PlayLoopSound keeps one source per clip).
    /// </summary>
    public void PlayShipEngine(float volume, bool restart)
    {
        if (restart)
        {
            SoundManager.Instance.StopLoopSound(shipEngine);
        }
        SoundManager.Instance.PlayLoopSound(shipEngine, volume);
    }

    /// <summary>
    /// The end of the loop PlayShipEngine starts; the hum keeps going until this is called.
    /// </summary>
    public void StopShipEngine()
    {
        SoundManager.Instance.StopLoopSound(shipEngine);
    }

    public void PlayAmbienceWind()
    {
        SoundManager.Instance.PlayLoopSound(ambienceWind);
    }

    /// <summary>
    /// Music goes through PlayMusic rather than the loop path, and StopSoundTrack ends it with
    /// StopAllMusic rather than per clip.
    /// </summary>
    public void PlaySoundTrack()
    {
        SoundManager.Instance.PlayMusic(soundTrack);
    }

    public void PlayBossSoundTrack()
    {
        SoundManager.Instance.PlayMusic(bossSoundTrack);
    }

    /// <summary>
    /// Passes no clip, so it ends whatever StopAllMusic covers rather than soundTrack alone.
    /// </summary>
    public void StopSoundTrack()
    {
        SoundManager.Instance.StopAllMusic();
    }

    /// <summary>
    /// Victory and defeat pass explicit arguments to PlayMusic, where the sound tracks take its
    /// defaults.
    /// </summary>
    public void PlayVictory()
    {
        SoundManager.Instance.PlayMusic(victory, 1f, 1f, false);
    }

    public void PlayDefeat()
    {
        SoundManager.Instance.PlayMusic(defeat, 1f, 1f, false);
    }

    /// <summary>
    /// The background noise under the victory (true) or defeat (false) popup.
    /// </summary>
    public void NoiseScape(bool victory)
    {
        // The clip is picked by the flag, so StopNoiseScape must get the same flag as the start,
        // or it stops the other clip and this one keeps looping.
        Loop(victory ? noiseScapeVictory : noiseScapeDefeat, true);
    }

    public void StopNoiseScape(bool victory)
    {
        Loop(victory ? noiseScapeVictory : noiseScapeDefeat, false);
    }

    /// <summary>
    /// The wave text sliding in (true) or out (false).
    /// </summary>
    public void TextInOut(bool textIn)
    {
        // this.textIn names the clip field because the parameter textIn hides it; a true flag
        // gives the slide-in clip.
        SoundManager.Instance.PlaySound(textIn ? this.textIn : textOut);
    }

    /// <summary>
    /// The pickup clip of "magnet", "missile", "overload" or "shield". The magnet also starts its
    /// loop, which StopMagnetLoop ends when the magnet runs out.
    /// </summary>
    public void GetItemSound(string item)
    {
        // An item name outside the four cases plays nothing, and the match is case-sensitive, so
        // "Magnet" is silent.
        switch (item)
        {
            case "magnet":
                SoundManager.Instance.PlaySound(getMagnet);
                // Only the magnet starts a loop; a second magnet pickup before StopMagnetLoop
                // calls PlayLoopSound again on the same clip.
                Loop(magnetLoop, true);
                break;
            case "missile":
                SoundManager.Instance.PlaySound(getMissile);
                break;
            case "overload":
                SoundManager.Instance.PlaySound(getOverload);
                break;
            case "shield":
                SoundManager.Instance.PlaySound(getShield);
                break;
        }
    }

    /// <summary>
    /// The only way this class ends magnetLoop.
    /// </summary>
    public void StopMagnetLoop()
    {
        Loop(magnetLoop, false);
    }
}
