/*
 * Holds a dialogue as an asset: an ordered list of pages, each with text, an int idSprite, a name
 * and an anim flag, plus a sprite list and an EventSystem asset in endDial.
 */
using System.Collections.Generic;
using UnityEngine;
using MyTPS.Events;

namespace MyTPS
{
    [CreateAssetMenu(menuName = "Mission/Dialoge")]
    public class Dialoge : ScriptableObject
    {
        [System.Serializable]
        public class Page
        {
            public string text;
            public int idSprite;
            public string nameNPS;
            public bool anim;
        }
        public List<Page> pages;
        public List<Sprite> portraits;

        public EventSystem endDial;
    }
}
