/*
 * Options overlay menu that slides up from y -1 to y 0 when the camera moves to it and slides back
 * down when the camera leaves. While it is shown, a released touch toggles sound or the control
 * scheme through GameController and updates the matching button texture. A release outside the
 * background sets HidingNextFrame, after which each Update calls the base Back handler. Its own
 * onGenericButtonTapped consumes every generic button without acting on it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class OptionsMenuBehaviour : MenuBehaviour
{
    [Serializable]
    private enum OptionsMenuState
    {
        Showing,
        Hiding,
        Shown,
        HidingNextFrame,
        Hidden
    }

    private const float POS_Y_SHOWN = 0f;
    
    /// <summary>
    /// Fraction of the slide covered per second; at 4 a slide takes 0.25 seconds.
    /// </summary>
    private static readonly float SHOW_ANI_SPEED = 4f;

    /// <summary>
    /// World y of the menu when fully hidden.
    /// </summary>
    private static readonly float POS_Y_HIDDEN = -1f;

    

    public GUITexture soundButton;

    public GUITexture controlsButton;

    public Texture2D soundOnTexture;

    public Texture2D soundOffTexture;

    public Texture2D controlsButtonTextureTap;

    public Texture2D controlsButtonTextureTilt;

    public GUIText versionText;

    public GUITexture background;

    private float showAniFactor;

    private OptionsMenuState state;

    public override void Awake()
    {
        // Concatenating with an empty string turns the bundle version into text.
        versionText.text = RuntimeServices.op_Addition(string.Empty, Utility.GetBundleVersion());
    }

    public OptionsMenuBehaviour()
    {
        // Starts Hidden, so Update does nothing until show runs.
        state = OptionsMenuState.Hidden;
    }

    public virtual void Update()
    {
        if (state == OptionsMenuState.Showing)
        {
            showAniFactor = Mathf.Clamp01(showAniFactor + SHOW_ANI_SPEED*Time.deltaTime);

            // Same sine ease as the camera: at factor 0.5 the menu is about 71% of the way up, at
            // y near -0.29.
            float yPos = Mathf.Lerp(POS_Y_HIDDEN, POS_Y_SHOWN, Mathf.Sin(showAniFactor * Mathf.PI * 0.5f));
            Vector3 pos = transform.position;
            pos.y = yPos;
            transform.position = pos;

            if (showAniFactor == 1f)
            {
                state = OptionsMenuState.Shown;
            }
        } //end if Showing
        else if (state == OptionsMenuState.Hiding)
        {
            showAniFactor = Mathf.Clamp01(showAniFactor - SHOW_ANI_SPEED*Time.deltaTime);

            // Hiding follows the same curve in reverse.
            float yPos = Mathf.Lerp(POS_Y_HIDDEN, POS_Y_SHOWN, Mathf.Sin(showAniFactor * Mathf.PI * 0.5f));
            Vector3 pos = transform.position;
            pos.y = yPos;
            transform.position = pos;

            if (showAniFactor == 0f)
            {
                // Deactivating the hierarchy at the end of the slide also stops this Update until
                // show reactivates it.
                gameObject.SetActiveRecursively(false);
                state = OptionsMenuState.Hidden;
            }
        } //end if Hiding
        else if (state == OptionsMenuState.HidingNextFrame)
        {
            // Repeats every frame while in this state; only hide, reached through
            // cameraWillMoveFromMenu, moves the state on.
            base.onGenericButtonTapped(GenericMenuButton.Back);
        } //end if HidingNextFrame
        else if (state == OptionsMenuState.Shown)
        {
            CustomTouch touch = Globals.getFirstTouch();
            if (!RuntimeServices.EqualityOperator(touch, null)
                && touch.phase == TouchPhase.Ended)
            {
                // Sound is tested first, then controls; a release on either one plays this
                // object's audio.
                if (soundButton.HitTest(touch.position))
                {
                    audio.Play();
                    GameController.getInstance().toggleSound();
                    updateSoundButton();
                }
                else if (controlsButton.HitTest(touch.position))
                {
                    audio.Play();
                    GameController.getInstance().toggleControlScheme();
                    updateControlsButton();
                }
                else if (!background.HitTest(touch.position))
                {
                    state = OptionsMenuState.HidingNextFrame;
                }
            }
        } //end if Shown

    }

    /// <summary>
    /// Returns true for every button, so the camera treats generic taps and Escape as consumed and
    /// does nothing more with them.
    /// </summary>
    public override bool onGenericButtonTapped(GenericMenuButton button)
    {
        return true;
    }

    private void updateSoundButton()
    {
        if (GameController.getInstance().isSoundOn())
        {
            soundButton.texture = soundOnTexture;
        }
        else
        {
            soundButton.texture = soundOffTexture;
        }
    }

    private void updateControlsButton()
    {
        if (GameController.getInstance().getControlScheme() == ControlScheme.Tilt)
        {
            controlsButton.texture = controlsButtonTextureTilt;
        }
        else
        {
            controlsButton.texture = controlsButtonTextureTap;
        }
    }

    private void show()
    {
        gameObject.SetActiveRecursively(true);
        updateSoundButton();
        updateControlsButton();

        state = OptionsMenuState.Showing;

        showAniFactor = 0f;

        float yPos = POS_Y_HIDDEN;
        Vector3 pos = transform.position;
        pos.y = yPos;
        transform.position = pos;
    }

    private void hide()
    {
        state = OptionsMenuState.Hiding;
    }

    public override void cameraWillMoveToMenu()
    {
        show();
    }

    public override void cameraWillMoveFromMenu()
    {
        hide();
    }

}//end class
