/*
 * Forwards a button's icon request, with its own transform, to the game scene's GameManager when
 * one exists, otherwise to the main menu's MenuManager.
 */
using UnityEngine;
using MyTPS;
using MyTPS.MainMenu;

namespace MyTPS
{
    //currentbutton in active menu for AI status
    public class CurrentButton : MonoBehaviour
    {
        public void Current(bool tips)
        {
            if(GameManager.instance)
            {
                GameManager.instance.CurrentIcon(tips, transform);
            }
            else
            {
                MenuManager.inst.CurrentIcon(tips, transform);
            }
        }
    }
}
