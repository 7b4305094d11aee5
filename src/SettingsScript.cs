/*
 * Settings panel. Enabling it resets alpha to 1, plays its animation and sets
 * GameController.i.gamePaused. Closing it, by button or by Escape when input isn't blocked, saves
 * the settings, fades out, then unpauses and hides the panel. The music and sound toggles flip the
 * flags on GameController.i: music resumes or stops, and fabricPrefab is shown or hidden along
 * with sounds.
 */
using UnityEngine;
using System.Collections;

public class SettingsScript : MonoBehaviour {
    public tk2dUIToggleButton btnMusic;
    public tk2dUIToggleButton btnSound;
    public tk2dTextMesh steeringTextMesh;
    public tk2dTextMesh accTextMesh;

    private tk2dAlphaControl alphaControl;
    private Animation anim;

    string[] steeringText;
    string[] accText;

    /// <summary>
    /// Steering cycles from 0 to 4 and is shown as 1 to 5. acc is 0 or 1 and indexes accText,
    /// manual first.
    /// </summary>
    int maxSteering = 4;
    int maxAcc = 1;

    void Awake()
    {
        btnMusic.IsOn = GameController.i.music;
        btnSound.IsOn = GameController.i.sounds;

        alphaControl = GetComponent<tk2dAlphaControl>();
        alphaControl.initLists();
        anim = GetComponent<Animation>();

        steeringText = new string[] { "Tilt", "Touch" };
        // accText must be filled before the UpdateText call below reads it.
        accText = new string[] { LocalizationManager.i.GetText("MANUAL").ToLowerInvariant(), LocalizationManager.i.GetText("AUTOMATIC").ToLowerInvariant() };

        UpdateText();
    }

    void OnEnable()
    {
        alphaControl.setAlpha(1);
        anim.Play();
        GameController.i.gamePaused = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !GameController.i.blockedInput)
        {
            Close();
        }
    }

    public void MusicClick()
    {
        GameController.i.music = !GameController.i.music;
        btnMusic.IsOn = GameController.i.music;
        if (GameController.i.music)
        {
            GameController.i.ResumeMusic();
        }
        else
        {
            GameController.i.StopMusic();
        }
    }

    public void SoundsClick()
    {
        GameController.i.sounds = !GameController.i.sounds;
        btnSound.IsOn = GameController.i.sounds;
        GameController.i.fabricPrefab.SetActive(GameController.i.sounds);
    }


    public void SteerNext()
    {
        // The value wraps: from 4, next gives 0; from 0, previous gives 4. Acceleration wraps the
        // same way between 0 and 1.
        GameController.i.steering++;
        if (GameController.i.steering > maxSteering)
        {
            GameController.i.steering = 0;
        }

        UpdateText();
    }

    public void SteerPrevious()
    {
        GameController.i.steering--;
        if (GameController.i.steering < 0)
        {
            GameController.i.steering = maxSteering;
        }

        UpdateText();
    }

    public void AccNext()
    {
        GameController.i.acc++;
        if (GameController.i.acc > maxAcc)
        {
            GameController.i.acc = 0;
        }

        UpdateText();
    }

    public void AccPrevious()
    {
        GameController.i.acc--;
        
        if (GameController.i.acc < 0)
        {
            GameController.i.acc = maxAcc;
        }

        UpdateText();
    }

    public void Close()
    {
        StartCoroutine(CloseWindow());
    }

    private IEnumerator CloseWindow()
    {
        if (GameController.i.gameScript != null)
        {
            // Throttle is released only when a game script exists, so no held throttle carries
            // over after the panel closes.
            GameController.i.gameScript.throttle = false;
        }
        GameController.i.SaveSettings();
        StartCoroutine(alphaControl.Fade(1, 0f, 0.3f));
        yield return new WaitForSeconds(0.3f);
        // Unpausing waits out the 0.3 s fade, so play resumes only once the panel has gone.
        GameController.i.gamePaused = false;
        this.gameObject.SetActive(false);
    }

    private void UpdateText()
    {
        // steering + 1 is added as numbers before string.Empty makes it text, so steering 0 shows
        // "1".
        steeringTextMesh.text = GameController.i.steering + 1 + string.Empty;
        accTextMesh.text = accText[GameController.i.acc];
    }
}
