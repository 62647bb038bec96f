/*
 * Shows a pause overlay whose child objects are all switched on or off together, and turns taps on
 * its four buttons into game actions. show fills the world and level labels from GameController
 * and syncs the sound and controls button textures to the current settings. Update treats a press
 * as a tap: the button under the finger is recorded when the touch begins, and its action runs
 * only if the touch also ends on that same button. Retry and main menu log a played event and then
 * leave the level. Sound and controls flip a global setting and refresh their icon.
 */
using UnityEngine;

/// <summary>
/// Pause menu behaviour.
/// Pause menu behaviour class implements the functionality of the pause menu.
/// </summary>
[System.Serializable]
public class PauseMenuBehaviour : MonoBehaviour {
    // Interface elements.
    public GUIElement retryButton;
    public GUIElement mainMenuButton;
    public GUITexture soundOnOffButton;
    public Texture2D soundOnTexture;
    public Texture2D soundOffTexture;
    public GUIText worldNameText;
    public GUIText levelNameText;
    public GUITexture controlsButton;
    public Texture2D controlsButtonTextureTap;
    public Texture2D controlsButtonTextureTilt;

    // Local members.
    private GUIElement touchBeganElement;
    private GameSceneController gameSceneCont;
    /// <summary>
    /// Guards show and hide so repeated calls don't reactivate children or reset the labels. Update
    /// ignores all input while it is false.
    /// </summary>
    private bool visible;

    public virtual void Start() {
        // gameSceneCont must be found before any retry or main menu tap, since those branches use
        // it for the frisbee name, the play time and the scene change.
        gameSceneCont = GameSceneController.findController();
    }

    public virtual void init() {
        visible = false;
        // Unlike hide, this does not check visible, so it forces the hidden state whatever came
        // before.
        Globals.setChildrenActiveRecursively(transform, false);
    }

    public virtual void show() {
        if(!visible) {
            visible = true;
            Globals.setChildrenActiveRecursively(transform, true);
            worldNameText.text = GameController.getInstance().getCurrentWorldName();
            levelNameText.text = GameController.getInstance().getCurrentLevelName();
            updateSoundOnOffButton();
            updateControlsButton();
        } // end if
	}

    public virtual void hide() {
        if(visible) {
            visible = false;
            Globals.setChildrenActiveRecursively(transform, false);
        } // end if
    }

    public virtual void Update() {
        if(visible) {
            // Only the first touch is examined; other fingers are ignored.
            CustomTouch touch = Globals.getFirstTouch();
            if(touch != null) {
                if(touch.phase == TouchPhase.Began) {
                    // Tests run in this order, so if button rectangles overlap, retry wins, then
                    // main menu, sound and controls.
                    if(retryButton.HitTest(touch.position)) {
                        touchBeganElement = retryButton;
                    } else if(mainMenuButton.HitTest(touch.position)) {
                        touchBeganElement = mainMenuButton;
                    } else if(soundOnOffButton.HitTest(touch.position)) {
                        touchBeganElement = soundOnOffButton;
                    } else if(controlsButton.HitTest(touch.position)) {
                        touchBeganElement = controlsButton;
                    } else {
                        touchBeganElement = null;
                    } // end if
                } else if(touch.phase == TouchPhase.Ended) {
                    if(touchBeganElement != null) {
                        GameController gameCont = GameController.getInstance();
                        if(touchBeganElement == retryButton && retryButton.HitTest(touch.position)) {
                            audio.Play();
                            // The world, level, frisbee name and play time are read here, before
                            // reloadLevel or loadMainMenu changes the scene state.
                            Flurry.LogPlayedEvent(gameCont.getCurrentWorldName(),
                                                  gameCont.getCurrentLevelName(),
                                                  gameSceneCont.getCurrentFrisbeeName(),
                                                  null,
                                                  true,
                                                  0,
                                                  gameSceneCont.getPlayTime());
                            gameSceneCont.reloadLevel();
                            hide();
                        } else if(touchBeganElement == mainMenuButton && mainMenuButton.HitTest(touch.position)) {
                            audio.Play();
                            Flurry.LogPlayedEvent(gameCont.getCurrentWorldName(),
                                                  gameCont.getCurrentLevelName(),
                                                  gameSceneCont.getCurrentFrisbeeName(),
                                                  null,
                                                  true,
                                                  0,
                                                  gameSceneCont.getPlayTime());
                            gameSceneCont.loadMainMenu();
                            hide();
                        } else if(touchBeganElement == soundOnOffButton && soundOnOffButton.HitTest(touch.position)) {
                            audio.Play();
                            // The setting is toggled first so the texture update below reads the
                            // new state.
                            GameController.getInstance().toggleSound();
                            updateSoundOnOffButton();
                        } else if(touchBeganElement == controlsButton && controlsButton.HitTest(touch.position)) {
                            audio.Play();
                            GameController.getInstance().toggleControlScheme();
                            updateControlsButton();
                        } // end if
                    } // end if
                } // end if
            } // end if
        } // end if
    }

    private void updateSoundOnOffButton() {
        if(GameController.getInstance().isSoundOn()) {
            soundOnOffButton.texture = soundOnTexture;
        } else {
            soundOnOffButton.texture = soundOffTexture;
        } // end if
    }

    private void updateControlsButton() {
        // Any scheme other than Tilt shows the tap texture.
        if(GameController.getInstance().getControlScheme() == ControlScheme.Tilt) {
            controlsButton.texture = controlsButtonTextureTilt;
        } else {
            controlsButton.texture = controlsButtonTextureTap;
        } // end if
    }
}
