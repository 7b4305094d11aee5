/*
 * Shows the end-of-run results. Start computes four score rows and their coin rewards from the
 * game script, adds the coins to GameController.i and stores them in PlayerPrefs, and records a
 * new best score for modes 1 to 3. It then counts each text up from zero in staggered coroutines.
 * The rows start at 2 s, 0.2 s apart, the totals at 3.2 s, and the best-score badge appears once
 * the totals have finished.
 */
using UnityEngine;
using System.Collections;

public class ResultScreen : MonoBehaviour {
    public tk2dTextMesh totalScore;
    public tk2dTextMesh totalCoins;
    public tk2dTextMesh totalDistance;
    public tk2dTextMesh closeOvertakes;
    public tk2dTextMesh highSpeedDistance;
    public tk2dTextMesh opositeLine;
    public tk2dTextMesh totalDistanceCoins;
    public tk2dTextMesh closeOvertakesCoins;
    public tk2dTextMesh highSpeedDistanceCoins;
    public tk2dTextMesh opositeLineCoins;
    public tk2dTextMesh opositeLineTxt;
    public int iTotalDistance;
    public int iCloseOvertakes;
    public int iHighSpeedDistance;
    public int iOpositeLine;
    public int iTotalDistanceCoins;
    public int iCloseOvertakesCoins;
    public int iHighSpeedDistanceCoins;
    public int iOpositeLineCoins;
    public tk2dSprite darkBg;
    private tk2dAlphaControl bgAlpha;
    public GameObject bestScore;
    
    private int iTotalScore;
    private bool showRecord;

    void Awake()
    {
        darkBg.gameObject.SetActive(true);

        bgAlpha = darkBg.gameObject.GetComponent<tk2dAlphaControl>();
        bgAlpha.initLists();
    }

	/// <summary>
	/// The order matters: values first, then texts reset to "0", then animations, which also sum
	/// and save the results.
	/// </summary>
	void Start () {
        InitValues();
        RestTextMeshValues();
        StartAnimations();
	}

    private void InitValues()
    {
        // Raw distances are scaled by 2/100, so 1250 becomes 25.
        iTotalDistance = Mathf.RoundToInt(GameController.i.gameScript.distanceTraveledUI * 2 / 100);
        iHighSpeedDistance = Mathf.RoundToInt(GameController.i.gameScript.highSpeedUI * 2 / 100);
        iCloseOvertakes = GameController.i.gameScript.iOvertakes;

        // Coins are truncated: 25 distance gives (int)8.825 = 8. Each close overtake is worth 12.
        iTotalDistanceCoins = (int)(iTotalDistance * 0.353f);
        iHighSpeedDistanceCoins = (int)(iHighSpeedDistance * 0.553f);
        iCloseOvertakesCoins = iCloseOvertakes * 12;

        // Mode 3 uses the opposite-line row as a time bonus: distance times the share of 60 s
        // used. With timeLeft 0, a distance of 25 gives a bonus of 25 and 18 coins.
        if (GameController.i.gameMode == 3)
        {
            Debug.Log("time coef "+(60 - GameController.i.gameScript.timeLeft) / 60);
            opositeLineTxt.text = LocalizationManager.i.GetText("TIME_BONUS");
            iOpositeLine = Mathf.RoundToInt(iTotalDistance * ((60- GameController.i.gameScript.timeLeft) / 60));
            iOpositeLineCoins = (int)(iOpositeLine * 0.72f);
        }
        else
        {
            opositeLineTxt.text = LocalizationManager.i.GetText("OPOSITE_LINE");
            iOpositeLine = Mathf.RoundToInt(GameController.i.gameScript.opositLine * 2 / 100);
            iOpositeLineCoins = (int)(iOpositeLine * 0.72f);
        }
    }

    private void RestTextMeshValues()
    {
        totalScore.text = "0";
        totalCoins.text = "0";
        totalDistance.text = "0";
        closeOvertakes.text = "0";
        highSpeedDistance.text = "0";
        opositeLine.text = "0";
        totalDistanceCoins.text = "0";
        closeOvertakesCoins.text = "0";
        highSpeedDistanceCoins.text = "0";
        opositeLineCoins.text = "0";
    }
     
    private void StartAnimations()
    {
        StartCoroutine(bgAlpha.Fade(0, 0.8f, 0.3f));

        float globalDuration = 0.5f;
        float delay = 2;
        float textDelay = 0.2f;

        int totalCoinsInt = iTotalDistanceCoins + iCloseOvertakesCoins + iHighSpeedDistanceCoins + iOpositeLineCoins;
        // Coins are added and saved here, before any animation plays, so they are kept even if the
        // screen is left early.
        GameController.i.coins += totalCoinsInt;
        PlayerPrefs.SetInt("coins", GameController.i.coins);

        iTotalScore = iTotalDistance + iCloseOvertakes + iHighSpeedDistance + iOpositeLine;

        // This must follow the iTotalScore sum; it sets showRecord, which is read at the end of
        // this method.
        UpdateRecord();

        StartCoroutine(AnimateText(totalDistance, 0, iTotalDistance, delay, globalDuration));
        StartCoroutine(AnimateText(totalDistanceCoins, 0, iTotalDistanceCoins, delay , globalDuration));

        delay += textDelay;

        StartCoroutine(AnimateText(closeOvertakes, 0, iCloseOvertakes, delay, globalDuration));
        StartCoroutine(AnimateText(closeOvertakesCoins, 0, iCloseOvertakesCoins, delay, globalDuration));

        delay += textDelay;

        StartCoroutine(AnimateText(highSpeedDistance, 0, iHighSpeedDistance, delay, globalDuration));
        StartCoroutine(AnimateText(highSpeedDistanceCoins, 0, iHighSpeedDistanceCoins, delay, globalDuration));

        delay += textDelay;

        StartCoroutine(AnimateText(opositeLine, 0, iOpositeLine, delay, globalDuration));
        StartCoroutine(AnimateText(opositeLineCoins, 0, iOpositeLineCoins, delay, globalDuration));

        // Three more steps put the totals at 3.2 s, 0.6 s after the last row.
        delay += textDelay;
        delay += textDelay;
        delay += textDelay;

        StartCoroutine(AnimateText(totalScore, 0, iTotalScore, delay , globalDuration));
        StartCoroutine(AnimateText(totalCoins, 0, totalCoinsInt, delay , globalDuration));

        if(showRecord)
        {
            // The badge waits 3.7 s, until the totals' 0.5 s count has ended.
            StartCoroutine(AnimateBestScore(delay + globalDuration));
        }
    }

    IEnumerator AnimateBestScore(float delay)
    {
        yield return new WaitForSeconds(delay);
        bestScore.SetActive(true);
    }

    void Update () {
	}

    private void UpdateRecord()
    {
        // Modes 1, 2 and 3 use bestScoreMode0, 1 and 2. Only a strictly higher score replaces the
        // record, so a tie shows no badge.
        if (GameController.i.gameMode == 1 && iTotalScore > GameController.i.bestScoreMode0)
        {
            GameController.i.bestScoreMode0 = iTotalScore;
            PlayerPrefs.SetInt("bestScoreMode0", GameController.i.bestScoreMode0);

            showRecord = true;
        }
        else if (GameController.i.gameMode == 2 && iTotalScore > GameController.i.bestScoreMode1)
        {
            GameController.i.bestScoreMode1 = iTotalScore;
            PlayerPrefs.SetInt("bestScoreMode1", GameController.i.bestScoreMode1);

            showRecord = true;
        }
        else if (GameController.i.gameMode == 3 && iTotalScore > GameController.i.bestScoreMode2)
        {
            GameController.i.bestScoreMode2 = iTotalScore;
            PlayerPrefs.SetInt("bestScoreMode2", GameController.i.bestScoreMode2);

            showRecord = true;
        }
        
    }

    /// <summary>
    /// After startDelay, each 0.02 s tick shows the floor of a lerp from the running startValue to
    /// targetValue by time/duration. startValue also rises by 1% of the target per tick, capped at
    /// the target. The last tick has time at or just past duration, where the lerp reaches the
    /// target, so the final text is targetValue.
    /// </summary>
    public IEnumerator AnimateText(tk2dTextMesh textMesh,float startValue,float targetValue,float startDelay,float duration)
    {
        float time = 0;

        yield return new WaitForSeconds(startDelay);

        float step = targetValue * 0.01f;

        while (time <= duration)
        {
            startValue += step;

            if (startValue>targetValue)
            {
                startValue = targetValue;
            }

            time += 0.02f;            
            yield return new WaitForSeconds(0.02f);
            textMesh.text = string.Empty + Mathf.FloorToInt(Mathf.Lerp(startValue, targetValue, time / duration));
        }
    }
}
