/*
 * Each time the panel is enabled, shows icons for the weapons stored by Saver by matching their
 * names against GunDatabase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfilePanel : MonoBehaviour {

    public Image primaryGunIcon;
    public Image secondaryGunIcon;
    public Image throwableIcon;

    void OnEnable()
    {
        RefreshGunIcons();
    }

    public void RefreshGunIcons()
    {
        // A name that matches no case or gun leaves that icon's previous sprite in place. Only
        // "Grenade" and "C4" set the throwable icon.
        string primaryName = Saver.getPrimaryWeapon();
        string secondaryName = Saver.getSecondaryWeapon();
        string throwableName = Saver.getThrowableWeapon();

        //set throwable
        switch (throwableName)
        {
            case "Grenade":
                throwableIcon.sprite = GunDatabase.instance.grenadeIcon;
                break;
            case "C4":
                throwableIcon.sprite = GunDatabase.instance.c4Icon;
                break;
        }

        foreach(Gun g in GunDatabase.instance.allGuns)
        {
            if (g.name == primaryName)
            {
                primaryGunIcon.sprite = g.gunIcon;
            }

            if (g.name == secondaryName)
            {
                secondaryGunIcon.sprite = g.gunIcon;
            }

        }

    }
}
