/*
 * Stores content for a readme asset: an icon, a title, a layout flag, and sections each with a
 * heading, text, link label and URL.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Readme : ScriptableObject
    {
        public Texture2D icon;
        public string title;
        public Section[] sections;
        public bool loadedLayout;

        [System.Serializable]
        public class Section
        {
            public string heading, text, linkText, url;
        }
    }
}
