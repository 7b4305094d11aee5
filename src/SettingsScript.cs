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
    /// Steering cycles through 0 to 4, shown as 1 to 5; acceleration through 0 and 1, which index
    /// accText.
    /// </summary>
    int maxSteering = 4;
    int maxAcc = 1;

    void Awake()
    {
        btnMusic.IsOn = X.i.music;
        btnSound.IsOn = X.i.sounds;

        alphaControl = GetComponent<tk2dAlphaControl>();
        alphaControl.initLists();
        anim = GetComponent<Animation>();

        steeringText = new string[] { "Tilt", "Touch" };
        accText = new string[] { LocalizationManager.i.GetText("MANUAL").ToLowerInvariant(), LocalizationManager.i.GetText("AUTOMATIC").ToLowerInvariant() };

        UpdateText();
    }

    void OnEnable()
    {
        alphaControl.setAlpha(1);
        anim.Play();
        // Opening the panel pauses the game; it is unpaused only when the close fade ends.
        X.i.gamePaused = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !X.i.blockedInput)
        {
            Close();
        }
    }

    public void MusicClick()
    {
        X.i.music = !X.i.music;
        btnMusic.IsOn = X.i.music;
        if (X.i.music)
        {
            X.i.ResumeMusic();
        }
        else
        {
            X.i.StopMusic();
        }
    }

    public void SoundsClick()
    {
        X.i.sounds = !X.i.sounds;
        btnSound.IsOn = X.i.sounds;
        // Turning sounds off deactivates the Fabric object too.
        X.i.fabricPrefab.SetActive(X.i.sounds);
    }


    public void SteerNext()
    {
        X.i.steering++;
        if (X.i.steering > maxSteering)
        {
            X.i.steering = 0;
        }

        UpdateText();
    }

    public void SteerPrevious()
    {
        X.i.steering--;
        if (X.i.steering < 0)
        {
            X.i.steering = maxSteering;
        }

        UpdateText();
    }

    public void AccNext()
    {
        X.i.acc++;
        if (X.i.acc > maxAcc)
        {
            X.i.acc = 0;
        }

        UpdateText();
    }

    public void AccPrevious()
    {
        X.i.acc--;
        
        if (X.i.acc < 0)
        {
            X.i.acc = maxAcc;
        }

        UpdateText();
    }

    public void Close()
    {
        StartCoroutine(CloseWindow());
    }

    private IEnumerator CloseWindow()
    {
        if (X.i.gameScript != null)
        {
            // Throttle is dropped so the car does not keep accelerating after the panel closes.
            X.i.gameScript.throttle = false;
        }
        X.i.SaveSettings();
        StartCoroutine(alphaControl.Fade(1, 0f, 0.3f));
        yield return new WaitForSeconds(0.3f);
        X.i.gamePaused = false;
        this.gameObject.SetActive(false);
    }

    private void UpdateText()
    {
        steeringTextMesh.text = X.i.steering + 1 + string.Empty;
        accTextMesh.text = accText[X.i.acc];
    }
}
