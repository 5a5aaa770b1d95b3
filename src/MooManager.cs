/*
 * Keeps one menu on screen at a time, chosen from the MooMenu components on the object's direct
 * children found at Start, and finds them by case-insensitive name. Showing a menu force-hides the
 * current one, stamps the new one with the name of the menu it replaced, and pops it up.
 * showLastMenu follows that stamp back and falls back to moo_intro. Static entry points go through
 * self, set in Start, and both message box kinds reuse the one moo_messagebox menu.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MooManager : MonoBehaviour
{
    private MooMenu[] menuList;
    public MooMenu _currentMenu;
    public static MooManager self;
    public static float defaultScaleX = 40f;
    public static float defaultScaleY = 32f;

    /// <summary>
    /// Forces every known menu down at once without animation and leaves no current menu; it does
    /// nothing before Start.
    /// </summary>
    public static void clearEverything()
    {
        if (self != null)
        {
            foreach (MooMenu menu in self.menuList)
            {
                self.hideMenu(menu);
            }
            self.currentMenu = null;
        }
    }

    public static void hideAllMenus()
    {
        clearEverything();
    }

    public static void hideEverything()
    {
        clearEverything();
    }

    public void hideMenu(MooMenu inMenu)
    {
        if (inMenu != null)
        {
            if (inMenu == this.currentMenu)
            {
                this.currentMenu = null;
            }
            // popDown(true) skips the shrink animation and deactivates the menu straight away.
            inMenu.popDown(true);
        }
    }

    public static void menu_did_close(MooMenu inMenu)
    {
    }

    public void messageBoxOK(string inTitle, string inBody, Moo_MessageBox.okFunction inOKFunction)
    {
        Moo_MessageBox menu = this.getMenu("moo_messagebox") as Moo_MessageBox;
        menu.prepareOKBox(inTitle, inBody, inOKFunction);
        this.showMenu("moo_messagebox", false, string.Empty);
    }

    public void messageBoxYesNo(string inTitle, string inBody, Moo_MessageBox.noFunction inNoFunction, Moo_MessageBox.yesFunction inYesFunction)
    {
        Moo_MessageBox menu = this.getMenu("moo_messagebox") as Moo_MessageBox;
        menu.prepareYesNoBox(inTitle, inBody, inNoFunction, inYesFunction);
        this.showMenu("moo_messagebox", false, string.Empty);
    }

    public static void show(string menuName)
    {
        if (self != null)
        {
            self.showMenu(menuName, false, string.Empty);
        }
    }

    private void showMenu(MooMenu inMenu, bool isReturningFromBackButton = false, string inPreviousMenu = "")
    {
        if (inMenu != null)
        {
            // Re-showing the current menu does not hide it; popUp then acts only if the menu is
            // down or shrinking.
            if (this.currentMenu != inMenu)
            {
                this.hideMenu(this.currentMenu);
            }
            this.currentMenu = inMenu;
            // Going back keeps the target menu's stored back name, so repeated back presses walk
            // down the chain instead of bouncing between two menus.
            if (!isReturningFromBackButton && (inPreviousMenu != null))
            {
                inMenu.lastOpenedBy = inPreviousMenu;
            }
            inMenu.set_popped_by_manager();
            inMenu.popUp();
        }
        else
        {
            Debug.Log("showMenu() - null menu");
        }
    }

    private void Start()
    {
        self = this;
        List<MooMenu> list = new List<MooMenu>();
        // Only direct children are scanned, so menus deeper in the hierarchy cannot be found by
        // name.
        foreach (Transform child in base.transform)
        {
            MooMenu component = child.GetComponent<MooMenu>();
            if (component != null)
            {
                list.Add(component);
            }
        }
        this.menuList = list.ToArray();
    }

    public string getCurrentMenuName()
    {
        if (this.currentMenu != null)
        {
            return this.currentMenu.name.ToLower();
        }
        return string.Empty;
    }

    public MooMenu getMenu(string menuName)
    {
        MooMenu item = null;
        foreach (MooMenu candidate in this.menuList)
        {
            if (candidate != null)
            {
                // Names match regardless of case. With duplicates, the last one in child order
                // wins and each extra match is logged; with no match, the method logs and returns
                // null.
                if (candidate.name.ToLower() == menuName.ToLower())
                {
                    if (item != null)
                    {
                        Debug.Log("getMenu multiple matches: " + candidate.name);
                    }
                    item = candidate;
                }
            }
            else
            {
                Debug.Log("there's a null menu in your menu list thingie");
            }
        }
        if (item != null)
        {
            return item;
        }
        Debug.Log("No such menu: " + menuName);
        return item;
    }

    private void Update()
    {
    }

    public void showLastMenu()
    {
        // A menu opened when no menu was current gets an empty back name, so going back from it
        // shows moo_intro.
        if ((this.currentMenu != null) && (this.currentMenu.lastOpenedBy != string.Empty))
        {
            this.showMenu(this.currentMenu.lastOpenedBy, true, string.Empty);
        }
        else
        {
            show("moo_intro");
        }
    }

    public void showMenu(string menuName, bool isReturningFromBackButton = false, string overridePrevious = "")
    {
        string previousMenuName = string.Empty;
        if (this.currentMenu != null)
        {
            previousMenuName = this.currentMenu.name;
        }
        // A non-empty override replaces the current menu's name as the back target, so back can
        // lead somewhere other than the screen just left.
        if (overridePrevious != string.Empty)
        {
            previousMenuName = overridePrevious;
        }
        MooMenu menu = this.getMenu(menuName);
        if (menu != null)
        {
            this.showMenu(menu, isReturningFromBackButton, previousMenuName);
        }
        else
        {
            Debug.Log("No such menu: " + menuName);
        }
    }

    public MooMenu currentMenu
    {
        get
        {
            return this._currentMenu;
        }
        set
        {
            this._currentMenu = value;
        }
    }
}
