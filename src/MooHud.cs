/*
 * Static front end to a single HUD instance. Start stores the component in self, and the static
 * calls then show or hide its parts, so they need that Start to have run; only hideEverything
 * checks for a missing instance. The calls switch between the in-game view (top text, controls,
 * score) and the in-game menu panel, toggle the debug objects and the coin display, and pair
 * opening and closing the panel with Persistent's hint-pause and undo calls.
 */
using LitJson;
using UnityEngine;

public class MooHud : MonoBehaviour
{
    public MooSubText topText;
    public MooSubText icon_text;
    public GameObject icon_text_star;
    public GameObject scoreDisplay;
    public GameObject dbg0;
    public GameObject dbg1;
    public GameObject dbg2;
    public GameObject dbg4;
    public GameObject inGameMenu;
    public static MooHud self;
    /// <summary>
    /// The last string written to the top text, so setText can skip rewriting an unchanged value;
    /// it is reset when everything is hidden.
    /// </summary>
    private static string lastTopText = string.Empty;

    public static void hide(GameObject o)
    {
        o.SetActive(false);
    }

    public static void hide(Transform t)
    {
        t.gameObject.SetActive(false);
    }

    public static void hide(Component c)
    {
        c.gameObject.SetActive(false);
    }

    public static void hide(MonoBehaviour m)
    {
        m.gameObject.SetActive(false);
    }

    public static void hideCheatOptions()
    {
        // In the editor dbg0 is left as it is; the other debug objects are hidden everywhere.
        if (!Persistent.inEditor && (self.dbg0 != null))
        {
            self.dbg0.SetActive(false);
        }
        if (self.dbg1 != null)
        {
            self.dbg1.SetActive(false);
        }
        if (self.dbg2 != null)
        {
            self.dbg2.SetActive(false);
        }
        if (self.dbg4 != null)
        {
            self.dbg4.SetActive(false);
        }
    }

    public static void hideCoins()
    {
        hide(self.icon_text);
        hide(self.icon_text_star);
    }

    public static void hideEverything()
    {
        if (self != null)
        {
            // The text and its cache are cleared together, so a later setText with the earlier
            // string is not skipped.
            self.topText.text = string.Empty;
            lastTopText = string.Empty;
            ControlHandler.hideControls();
            Instructor.hideAll(false);
            hide(self.topText);
            hideCheatOptions();
            hideIngamePanel();
            self.scoreDisplay.SetActive(false);
        }
    }

    public static void hideIngamePanel()
    {
        // Closing the panel brings the controls back only while a level is playing, and it always
        // lifts the hint pause set by showIngamePanel.
        if (LevelManager.playing)
        {
            ControlHandler.showControls();
        }
        Persistent.undoHintPause();
        if (self.inGameMenu != null)
        {
            self.inGameMenu.SetActive(false);
        }
    }

    public static void setText(string inString)
    {
        if (lastTopText != inString)
        {
            self.topText.text = inString;
            lastTopText = inString;
        }
    }

    public static void show(GameObject o)
    {
        o.SetActive(true);
    }

    public static void show(Transform t)
    {
        t.gameObject.SetActive(true);
    }

    public static void show(Component c)
    {
        c.gameObject.SetActive(true);
    }

    public static void show(MonoBehaviour m)
    {
        m.gameObject.SetActive(true);
    }

    public static void showCheatOptions()
    {
        if (self.dbg0 != null)
        {
            self.dbg0.SetActive(true);
        }
        if (self.dbg1 != null)
        {
            self.dbg1.SetActive(true);
        }
        if (self.dbg2 != null)
        {
            self.dbg2.SetActive(true);
        }
        if (self.dbg4 != null)
        {
            self.dbg4.SetActive(true);
        }
    }

    public static void showCoins()
    {
        show(self.icon_text);
        show(self.icon_text_star);
    }

    public static void showGameStuff()
    {
        // Entering the game sets the controls to forward and refreshes the gear display. It shows
        // dbg0 only when debug buttons are on and ends with the panel closed.
        show(self.topText);
        ControlHandler.showControls();
        ControlHandler.setForward(true);
        ControlHandler.force_gear_update();
        if (Persistent.debugButtons)
        {
            self.dbg0.SetActive(true);
        }
        self.scoreDisplay.SetActive(true);
        hideIngamePanel();
    }

    public static void showIngamePanel()
    {
        ControlHandler.hideBottomControls();
        Persistent.doHintPause();
        if (self.inGameMenu != null)
        {
            self.inGameMenu.SetActive(true);
        }
    }

    private void Start()
    {
        self = this;
    }

    public static void toggleIngamePanel()
    {
        if (self.inGameMenu != null)
        {
            // The choice follows the menu object's own active flag, so it matches the panel
            // however it was last shown or hidden.
            if (self.inGameMenu.gameObject.activeSelf)
            {
                hideIngamePanel();
            }
            else
            {
                showIngamePanel();
            }
        }
    }

    public static bool ingamePanelShowing
    {
        get
        {
            return self.inGameMenu.gameObject.activeSelf;
        }
    }
}
