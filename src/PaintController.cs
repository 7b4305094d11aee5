/*
 * Runs four paint toggle buttons as a one-at-a-time group, each paired with a palette panel and a
 * Garage selection. Turning a button on hides the other three palettes and clears their buttons,
 * then selects that part in the Garage and slides its palette in. Turning it off slides its
 * palette out. Clicks made while any palette is animating are reverted, which keeps the buttons
 * and panels in step.
 */
using UnityEngine;

public class PaintController : UIItem
{

    public tk2dUIToggleButton btnBody;
    public tk2dUIToggleButton btnFacility;
    public tk2dUIToggleButton btnWidow;
    public tk2dUIToggleButton btnRims;
    public UIItem palette1;
    public UIItem palette2;
    public UIItem palette3;
    public UIItem palette4;

    Garage garage;

    void Awake()
    {

        // If no object has this clone name, Find returns null and GetComponent throws, so the
        // Garage must exist before this object wakes.
        garage = GameObject.Find("Garage(Clone)").GetComponent<Garage>();
        Init();
    }

    void Update()
    {

    }

    public void BodyClick()
    {
        // Flipping IsOn back cancels the click the toggle already registered, because a palette is
        // still mid-animation.
        if (isUIAnimating())
        {
            btnBody.IsOn = !btnBody.IsOn;
            return;
        }
        // The other palettes are hidden before this one activates, so at most one palette is out
        // at a time.
        if (btnBody.IsOn)
        {
            DeactivateFacility();
            DeactivateWindow();
            DeactivateRims();
            ActivateBody();
        }
        else
        {
            DeactivateBody();
        }
    }

    public void FacilityClick()
    {
        if (isUIAnimating())
        {
            btnFacility.IsOn = !btnFacility.IsOn;
            return;
        }
        if (btnFacility.IsOn)
        {
            DeactivateBody();
            DeactivateWindow();
            DeactivateRims();
            ActivateFacility();
        }
        else
        {
            DeactivateFacility();
        }
    }

    public void WindowClick()
    {
        if (isUIAnimating())
        {
            btnWidow.IsOn = !btnWidow.IsOn;
            return;
        }
        if (btnWidow.IsOn)
        {
            DeactivateBody();
            DeactivateFacility();
            DeactivateRims();
            ActivateWindow();
        }
        else
        {
            DeactivateWindow();
        }
    }

    public void RimsClick()
    {
        if (isUIAnimating())
        {
            btnRims.IsOn = !btnRims.IsOn;
            return;
        }
        if (btnRims.IsOn)
        {
            DeactivateBody();
            DeactivateFacility();
            DeactivateWindow();
            ActivateRims();
        }
        else
        {
            DeactivateRims();
        }
    }

    void ActivateBody()
    {
        garage.SelectBody();
        StartCoroutine(palette1.Show());
    }

    void DeactivateBody()
    {
        StartCoroutine(palette1.Hide());
        btnBody.IsOn = false;
    }

    void ActivateFacility()
    {
        garage.SelectBody2();
        StartCoroutine(palette2.Show());
    }

    void DeactivateFacility()
    {
        StartCoroutine(palette2.Hide());
        btnFacility.IsOn = false;
    }

    void ActivateWindow()
    {
        garage.SelectGlass();
        StartCoroutine(palette3.Show());
    }

    void DeactivateWindow()
    {
        StartCoroutine(palette3.Hide());
        btnWidow.IsOn = false;
    }

    void ActivateRims()
    {
        garage.SelectRims();
        StartCoroutine(palette4.Show());
    }

    void DeactivateRims()
    {
        StartCoroutine(palette4.Hide());
        btnRims.IsOn = false;
    }

    /// <summary>
    /// The palettes' animating flags stay set for the full run of the UIItem Show and Hide
    /// coroutines.
    /// </summary>
    bool isUIAnimating()
    {
        if (palette1.animating ||
            palette2.animating ||
            palette3.animating ||
            palette4.animating)
            return true;

        return false;
    }

    /// <summary>
    /// Called when this panel hides. ForceHide works even mid-animation, so all four palettes
    /// retract and every button clears.
    /// </summary>
    public override void StartHiding()
    {
        StartCoroutine(palette1.ForceHide());
        StartCoroutine(palette2.ForceHide());
        StartCoroutine(palette3.ForceHide());
        StartCoroutine(palette4.ForceHide());

        btnBody.IsOn = false;
        btnFacility.IsOn = false;
        btnWidow.IsOn = false;
        btnRims.IsOn = false;
    }
}
