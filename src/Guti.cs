/*
 * Drives the player-controlled guti. Each frame while the game is playing, it turns device tilt
 * into world gravity, orients and stretches the mesh from its velocity, and runs three timers for
 * voice clips, morph animations and machine effects. Machines call ChangeSpeed or ChangeTime,
 * which start a matching animation and particle effect through PlayAnimation and record that
 * machine in PlayerPrefsX. InstantDeath and InstantWin hide the mesh and pass the result to
 * Game.EndGame. Escape toggles a pause by freezing the rigidbody and later restoring its saved
 * velocity.
 */
using System;
using UnityEngine;

public class Guti : MonoBehaviour
{
    /// <summary>
    /// Velocity saved when Escape freezes the body, and written back when the body is unfrozen.
    /// </summary>
    private Vector3 velocityAtPause = Vector3.zero;
    /// <summary>
    /// Seconds left on the current machine effect; ModifierUpdate counts it down and switches
    /// gravity back on when it reaches zero.
    /// </summary>
    private float modifierTimeLeft;
    public bool isGameOver;

    private GameObject mesh;
    private Game game;

    private MeshMorpher morpher;

    /// <summary>
    /// True until the first sound pass, so a Go clip plays once at the start.
    /// </summary>
    private bool playStart = true;
    /// <summary>
    /// Number of numbered clip variants in each category; clips are picked with Random.Range(1, N +
    /// 1), so 3 gives Go1 to Go3.
    /// </summary>
    private int SoundGo = 3;
    private int SoundGlisse = 5;
    private int SoundSuperGlisse = 5;
    private int SoundHurry = 4;
    private int SoundCollision = 5;
    private int SoundWin = 4;
    private int SoundGameOver = 4;

    /// <summary>
    /// Gate shared by SoundUpdate, OnCollisionEnter and PlaySound; it is cleared after
    /// soundIdleTime has passed, not when the clip ends.
    /// </summary>
    private bool isPlayingSound;
    private float soundElapsedTime;
    private float soundIdleTime;

    /// <summary>
    /// animationElapsedTime runs in both states: while animating it is measured against
    /// animationTime, otherwise against animationIdleTime as the wait before the next idle
    /// animation.
    /// </summary>
    private bool isAnimating;
    private float animationElapsedTime;
    private float animationIdleTime;
    private float animationTime;

    private Animation previousAnimation;
    private Animation currentAnimation;
    
    private ParticleEmitter Drip;
    private ParticleEmitter Bubble;
    private ParticleEmitter Ice;
    private ParticleEmitter Steam;
    private TrailRenderer Wind1;
    private TrailRenderer Wind2;
    private ParticleEmitter Death;
    private ParticleEmitter Win;

    /// <summary>
    /// Emitter switched on by the last PlayAnimation call and switched off by the next one; it is
    /// null during Wind, which uses trails instead.
    /// </summary>
    private ParticleEmitter currentEmitter;

	// Use this for initialization
	private void Start ()
    {
        mesh = transform.FindChild("Mesh").gameObject;

        game = (Game) FindObjectOfType(typeof(Game));
        morpher = GetComponentInChildren<MeshMorpher>();

        // Drip is the emitter on the guti's own object and serves as the default effect; the
        // others are children of Mesh, found by name.
        Drip = particleEmitter;
        Bubble = mesh.transform.FindChild("Bubble").particleEmitter;
        Ice = mesh.transform.FindChild("Ice").particleEmitter;
        Steam = mesh.transform.FindChild("Steam").particleEmitter;
        Wind1 = mesh.transform.FindChild("Wind1").GetComponent<TrailRenderer>();
        Wind2 = mesh.transform.FindChild("Wind2").GetComponent<TrailRenderer>();
        Death = mesh.transform.FindChild("Death").particleEmitter;
        Win = mesh.transform.FindChild("Win").particleEmitter;

        // The mute flag is copied from SoundManager once, at start.
        audio.mute = SoundManager.Instance.Mute;
	}
	
	// Update is called once per frame
	private void Update ()
    {
        if (game.IsPlaying())
        {
            rigidbody.isKinematic = false;

            // Directional gravity
            var gravity = Vector3.zero;
            // The accelerometer axes are swapped: tilt reported on y pushes along world x and tilt
            // on x along world y, scaled by 9.81.
            gravity.x = Input.acceleration.y;
            gravity.y = Input.acceleration.x;
            Physics.gravity = gravity * 9.81f;

            // Rotation in the direction of the movement
            if (rigidbody.velocity.magnitude > 0)
            {
                // Points the mesh along its motion. Moving right gives atan2 = 0 and a z angle of
                // 90 degrees; moving up gives 180. The magnitude check avoids taking a direction
                // from a zero vector.
                mesh.transform.eulerAngles = new Vector3(0, 0, 90 + Mathf.Atan2(rigidbody.velocity.y, rigidbody.velocity.x) * Mathf.Rad2Deg);
            }

            // Deformation of the guti, during the whole level, it shrink
            float scale = Mathf.SmoothStep(1.0f, 0.1f, game.ElapsedLevelTime / game.LevelTime);
            // The overall scale shrinks from 1 to 0.1 as level time runs out, and height also
            // stretches by 1 + speed / 50, clamped to 1..4. At speed 100 the mesh is three times
            // taller than it is wide, and from speed 150 on the stretch stays at 4.
            mesh.transform.localScale = new Vector3(scale, scale * (Mathf.Clamp(1 + rigidbody.velocity.magnitude / 50, 1, 4)), scale);

            // Sounds
            SoundUpdate();

            // ModifierTime update
            ModifierUpdate();

            // Animation
            AnimationUpdate();

            // Update achievements
            if (rigidbody.velocity.magnitude >= 200)
                AchievementManager.Instance.UnlockAchievement(11);
            // Both thresholds are checked every frame, so UnlockAchievement is called again on
            // each frame the speed stays above them.
            if (rigidbody.velocity.magnitude >= 500)
                AchievementManager.Instance.UnlockAchievement(12);
        }
        else
        {
            // Sleep !
            rigidbody.isKinematic = true;
        }

        // On Android, the back button has the keycode Excape (http://developer.android.com/guide/faq/commontasks/code-javascript-back-button.html)
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The toggle follows the current kinematic flag: the first press saves velocity and
            // freezes the body, the next press restores it. While the game is not playing, the
            // body is already kinematic, so a press takes the restore branch. game.Pause is called
            // either way.
            if (!rigidbody.isKinematic)
            {
                velocityAtPause = rigidbody.velocity;
                rigidbody.isKinematic = true;
            }
            else
            {
                rigidbody.isKinematic = false;
                rigidbody.velocity = velocityAtPause;
            }
            game.Pause();
        }
    }

    /// <summary>
    /// A sleeping rigidbody is not simulated, so waking it every physics step keeps a resting guti
    /// responding when tilting changes Physics.gravity.
    /// </summary>
    void FixedUpdate()
    {
        // Workaround, wake up the rigidbody if it's sleeping
        if (rigidbody.IsSleeping()) rigidbody.WakeUp();
    }

    /*
     * 1. Collisions
     */

    private void OnCollisionEnter(Collision collision)
    {
        // Play collision animation and sound, if no other animation or sound
        if (!isAnimating && !isPlayingSound)
        {
            // A bump only reacts when both gates are free, so it never cuts into a running
            // animation or voice clip.
            PlayAnimation(Animation.Outch, 0.25f);
            PlaySound("Sound/Collision" + UnityEngine.Random.Range(1, SoundCollision + 1));
        }
    }

    /*
     * 2. Sounds
     */

    private void SoundUpdate()
    {
        // May we play a sound ?
        if (!isPlayingSound)
        {
            // Priority order: the opening Go clip, then the speed clips, then Hurry once 75% of
            // the level time has passed. A speed clip always wins over Hurry, and Glisse, at
            // speeds from 15 up to 30, also needs a 50% draw on that frame.
            if (playStart)
            {
                playStart = false;
                PlaySound("Sound/Go" + UnityEngine.Random.Range(1, SoundGo + 1));
            }

            else if (rigidbody.velocity.magnitude >= 15 && rigidbody.velocity.magnitude < 30 && UnityEngine.Random.value >= 0.5)
            {
                PlaySound("Sound/Glisse" + UnityEngine.Random.Range(1, SoundGlisse + 1));
            }
            else if (rigidbody.velocity.magnitude >= 30)
            {
                PlaySound("Sound/SuperGlisse" + UnityEngine.Random.Range(1, SoundSuperGlisse + 1));
            }
            else if (game.ElapsedLevelTime / game.LevelTime >= 0.75f)
            {
                PlaySound("Sound/Hurry" + UnityEngine.Random.Range(1, SoundHurry + 1));
            }
        }
        else
        {
            soundElapsedTime += Time.deltaTime;
            // soundIdleTime starts at 0, so the very first clip clears the gate on the next frame;
            // every later gap is a fresh 2 to 3 seconds.
            if (soundElapsedTime >= soundIdleTime)
            {
                soundElapsedTime = 0;
                soundIdleTime = UnityEngine.Random.Range(2.0f, 3.0f);
                isPlayingSound = false;   
            }
        }
    }

    /* 
     * playSound method with no parameters is not supported in Flash build. You have to use playSound with a AudioClip as the first parameter, or use audio.Play.
     * So, a workaround is to embed all the sounds from the resources directory (ie not using AudioClip) :
     */

    private void PlaySound(string name)
    {
        // Sets the gate so other callers hold off; each clip is loaded by path from Resources on
        // every call.
        isPlayingSound = true;
        audio.PlayOneShot((AudioClip) Resources.Load(name));
    }

    /*
     * 3. Animations
     */
    
    private void AnimationUpdate()
    {
        animationElapsedTime += Time.deltaTime;
        if (isAnimating)
        {
            switch (currentAnimation)
            {
                // Morph Idle
                case Animation.Idle:
                case Animation.Idle1:
                case Animation.Idle2:
                case Animation.Idle3:
                    if (animationElapsedTime <= animationTime)
                    {
                        // Blends linearly from the previous morph target to the new one over
                        // animationTime. When it ends, the clock resets so the idle wait counts
                        // from zero.
                        morpher.SetMorph((int) previousAnimation, (int) currentAnimation, Mathf.Clamp01(animationElapsedTime / animationTime));
                    }
                    else
                    {
                        isAnimating = false;
                        animationElapsedTime = 0;
                    }
                    break;

                // Make the guti blink for x seconds
                case Animation.Eyes:
                case Animation.Outch:
                    if (animationElapsedTime <= animationTime)
                    {
                        // PingPong(t / T * 2, 1) rises from 0 to 1 over the first half and falls
                        // back over the second; with T = 0.25 the weight peaks at 0.125 s and is 0
                        // again at 0.25 s. After that, the previous animation is restarted with
                        // zero duration.
                        morpher.SetMorph((int) previousAnimation, (int) currentAnimation, Mathf.PingPong(animationElapsedTime / animationTime * 2, 1));
                    }
                    else
                    {
                        PlayAnimation(previousAnimation, 0);
                    }
                    break;

                // Open the eyes and start the particle effect, wait, then close the eyes and stop particle effect
                case Animation.Bubble:
                case Animation.Wind:
                case Animation.Freeze:
                case Animation.Steam:
                    // Three phases with fixed 0.5 s ramps. For a 3 s effect the morph opens from 0
                    // to 1 until 0.5 s, holds at 1 until 2.5 s and closes to 0 by 3 s. Then
                    // PlayAnimation(Idle) also swaps the particle effect back to Drip.
                    if (animationElapsedTime <= 0.5f)
                    {
                        morpher.SetMorph((int) currentAnimation, Mathf.Clamp01(animationElapsedTime / 0.5f));
                    }
                    else if (animationElapsedTime <= animationTime - 0.5f)
                    {
                        morpher.SetMorph((int) currentAnimation, 1);
                    }
                    else if (animationElapsedTime <= animationTime)
                    {
                        morpher.SetMorph((int) currentAnimation, Mathf.Clamp01((animationTime - animationElapsedTime) / 0.5f));
                    }
                    else
                    {
                        PlayAnimation(Animation.Idle, 0);
                    }
                    break;

                default:
                    isAnimating = false;
                    animationElapsedTime = 0;
                    break;
            }
        }
        else
        {
            // Once every random time, play a random idle animation
            if (animationElapsedTime >= animationIdleTime)
            {
                // Integer Random.Range excludes 5, so the first five Animation values form the
                // idle pool. The next wait is 1 to 2 s; since animationIdleTime starts at 0, the
                // first idle animation starts on the first playing frame.
                PlayAnimation((Animation) UnityEngine.Random.Range(0, 5), 0.25f);
                animationIdleTime = UnityEngine.Random.Range(1f, 2f);
            }
        }
    }

    public void PlayAnimation(Animation animation, float time)
    {
        isAnimating = true;
        // Remembers the outgoing animation, which the idle and blink cases blend from, and
        // restarts the clock.
        previousAnimation = currentAnimation;
        currentAnimation = animation;
        animationElapsedTime = 0;
        animationTime = time;

        // Stops the outgoing effect before the new one is chosen.
        if (currentEmitter != null)
        {
            currentEmitter.emit = false;
        }

        switch (animation)
        {
            case Animation.Steam:
                currentEmitter = Steam;
                break;
            case Animation.Bubble:
                currentEmitter = Bubble;
                break;
            case Animation.Freeze:
                currentEmitter = Ice;
                break;
            // Wind shows the two trails instead of an emitter; every animation not listed falls to
            // Drip and hides the trails.
            case Animation.Wind:
                Wind1.enabled = true;
                Wind2.enabled = true;
                currentEmitter = null;
                break;
            default:
                Wind1.enabled = false;
                Wind2.enabled = false;
                currentEmitter = Drip;
                break;
        }

        if (currentEmitter != null)
        {
            currentEmitter.emit = true;
        }
        
    }

    /*
     * 4. Machines
     */

    public void ChangeSpeed(float modifier, float modifierTime)
    {
        // A modifier above 1 counts as a wind boost and anything else as a bubble; 2 doubles the
        // current velocity, 0.5 halves it. Gravity stays off for modifierTime seconds, so tilt
        // cannot steer until ModifierUpdate restores it.
        if (modifier > 1)
        {
            PlayAnimation(Animation.Wind, modifierTime);
            // The flags persist between sessions; CheckMachineAchievement needs all four of them
            // set.
            PlayerPrefsX.SetBool("WindMachine", true);
        }
        else
        {
            PlayAnimation(Animation.Bubble, modifierTime);
            PlaySound("Sound/Bubble");
            PlayerPrefsX.SetBool("BubbleMachine", true);
        }

        rigidbody.velocity *= modifier;
        rigidbody.useGravity = false;
        modifierTimeLeft = modifierTime;

        CheckMachineAchievement();
    }

    public void ChangeTime(float modifier, float modifierTime)
    {
        // A positive modifier plays steam, and zero or negative plays freeze; the modifier itself
        // goes to Game.ChangeTime.
        if(modifier > 0)
        {
            PlayAnimation(Animation.Steam, modifierTime);
            PlaySound("Sound/Steam");
            PlayerPrefsX.SetBool("SteamMachine", true);
        }
        else
        {
            PlayAnimation(Animation.Freeze, modifierTime);
            PlaySound("Sound/Freeze");
            PlayerPrefsX.SetBool("FreezeMachine", true);
        }

        game.ChangeTime(modifier);
        // Shares the countdown with ChangeSpeed, so when it expires ModifierUpdate also sets
        // gravity on.
        modifierTimeLeft = modifierTime;

        CheckMachineAchievement();
    }

    private void ModifierUpdate()
    {
        // Once elapsed, reset the gravity
        if (modifierTimeLeft >= 0)
        {
            modifierTimeLeft -= Time.deltaTime;
            if (modifierTimeLeft <= 0)
            {
                rigidbody.useGravity = true;
            }
        }
    }

    /*
     * Achievements
     */

    private void CheckMachineAchievement()
    {
        if (PlayerPrefsX.GetBool("WindMachine", false)
            && PlayerPrefsX.GetBool("BubbleMachine", false)
            && PlayerPrefsX.GetBool("SteamMachine", false)
            && PlayerPrefsX.GetBool("FreezeMachine", false))
        {
            AchievementManager.Instance.UnlockAchievement(14);
        }
    }

    /*
     * 5. Deaths and wins
     */

    public void InstantDeath()
    {
        // The mesh is hidden and the burst stands in for the guti; PlaySound is called without
        // checking the sound gate.
        mesh.GetComponentInChildren<MeshRenderer>().enabled = false;

        if (Death != null)
            Death.Emit();

        PlaySound("Sound/GameOver" + UnityEngine.Random.Range(1, SoundGameOver + 1));
        game.EndGame(false);
    }

    public void InstantWin()
    {
        // Same sequence as InstantDeath, with the win effect, a win clip and EndGame(true).
        mesh.GetComponentInChildren<MeshRenderer>().enabled = false;

        if (Win != null)
            Win.Emit();

        PlaySound("Sound/Win" + UnityEngine.Random.Range(1, SoundWin + 1));
        game.EndGame(true);
    }
}
