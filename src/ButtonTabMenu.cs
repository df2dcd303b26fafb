/*
 * Runs a tab bar in which one tab is bright and its menu active, tracked by two static fields
 * shared by every tab. In Awake, a tab marked initial claims those fields and the others dim
 * themselves. A click calls OpenTab, which swaps the menus, the tints and the title.
 */
using UnityEngine;

public class ButtonTabMenu : MonoBehaviour {

    /// <summary>
    /// OpenTab reads both statics, so the initial tab's Awake must run before any other tab is
    /// opened.
    /// </summary>
    public static GameObject currentMenu;
    public static ButtonTabMenu currentMenuTab;

    public string menuTitleText;
    public tk2dTextMesh menuTitle;

    public tk2dSprite tabBackSprite;
    private tk2dSprite tabSprite;

    public GameObject menuToOpen;

    public bool isInitalMenu;
    private ButtonHandler buttonHandler;

    void Awake()
    {
        tabSprite = GetComponent<tk2dSprite>();
        buttonHandler = GetComponent<ButtonHandler>();
        buttonHandler.buttonClickEvent += TabMenu;
        if (isInitalMenu)
        {
            currentMenu = menuToOpen;
            currentMenuTab = this;
            EnableTab();
        }
        else
        {
            DisableTab();
        }
    }

    public void EnableTab()
    {
        // White leaves the sprite colours as drawn, while DisableTab's 0.5 halves each channel.
        tabSprite.color = new Color(1.0f, 1.0f, 1.0f);
        tabBackSprite.color = new Color(1.0f, 1.0f, 1.0f);
    }

    public void DisableTab()
    {
        tabSprite.color = new Color(0.5f, 0.5f, 0.5f);
        tabBackSprite.color = new Color(0.5f, 0.5f, 0.5f);
    }

    private void TabMenu(object sender,System.EventArgs e)
    {
        OpenTab();
    }

    public void OpenTab()
    {
        // Activated before the comparison, so tapping the current tab only re-activates its menu.
        menuToOpen.SetActive(true);

        if (menuToOpen != currentMenu)
        {
            //Disable current menu, then set the new menu
            currentMenu.gameObject.SetActive(false);

            //Disable the tab of the current menu and set the new menu, call enable
            currentMenuTab.DisableTab();
            currentMenu = menuToOpen;
            currentMenuTab = this;
            EnableTab();
            //Change Menu Tag
            menuTitle.text = menuTitleText;
        }
    }
}
