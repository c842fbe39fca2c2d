/*
 * Clicking this object returns from the submenu to the main menu.
 */
using UnityEngine;

public class BackScript : MonoBehaviour
{
    public void OnMouseDown()
    {
        Manager.subMenuManager.BackToMainMenu();
    }
}
