/*
 * Process-wide store of Picture progress keyed by setID:index, written to XML by
 * ContentLoadManager. Instance must be assigned before GetPicture or AddPicture run, because both
 * dereference it directly.
 */
using System.Xml.Serialization;
using Acme.Downloadable.Models;
using Torvavik;
using Torvavik.Utils;
using UnityEngine;

namespace Acme.Downloadable
{
    public class PictureSave
    {
        [XmlIgnore]
        private static PictureSave instance;

        /// <summary>
        /// The only serialized member; the static Instance is excluded.
        /// </summary>
        public SerializableDictionary<string, Picture> pictureList = new SerializableDictionary<string, Picture> ();

        [XmlIgnore]
        public static PictureSave Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        public static Picture GetPicture(string key)
        {
            // Unknown keys return null instead of throwing.
            if (Instance.pictureList.ContainsKey(key))
            {
                return Instance.pictureList[key];
            }

            return null;
        }

        public static void AddPicture(string key, Picture picture)
        {
            // First write wins: an existing entry is never replaced, so re-parsing the catalogue
            // keeps stored progress.
            if (!Instance.pictureList.ContainsKey(key))
            {
                Instance.pictureList.Add(key, picture);
            }
        }
    }

}


namespace Acme.Downloadable
{
    /// <summary>
    /// PlayerPrefs key names; each value is the same text as its field name.
    /// </summary>
    class PlayerPrefsConstants
    {
        public static string uniqShowInterstitialOnStart = "uniqShowInterstitialOnStart";
        public static string uniqShowVideoOnStart = "uniqShowVideoOnStart";
        public static string editorLaunchCount = "editorLaunchCount";
        public static string rateUsGame = "rateUsGame";
        public static string sessionFinishedPuzzles = "sessionFinishedPuzzles";
    }
}
