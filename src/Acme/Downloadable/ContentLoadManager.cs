using UnityEngine;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using Torvavik.Utils;
using Acme.Downloadable.Models;
using SmartLocalization;
using Torvavik.Push;
using System;
using UnityEngine.SceneManagement;
namespace Acme.Downloadable
{

    public class ContentLoadManager : MonoBehaviour
    {

        void Awake()
        {
            LoadPictureSave();
        }

        private void InitPlayData()
        {
            PlayerPrefs.SetInt(PlayerPrefsConstants.uniqShowInterstitialOnStart, 0);
            PlayerPrefs.SetInt(PlayerPrefsConstants.uniqShowVideoOnStart, 0);
            PlayerPrefs.SetInt(PlayerPrefsConstants.sessionFinishedPuzzles, 0);

            int period = (int)new TimeSpan(1, 0, 0, 0).TotalSeconds;
            LocalNotificationAndroid.SendRepeatingNotification(251,
                period, period, Utils.GetApplicationName(), LanguageManager.Instance.GetTextValue("localNotificationText"));

            SaveGameManager.Initialize();
#if AD_OFF
            SceneManager.LoadScene(ScenesConsts.menu);
#else
            SceneManager.LoadScene("start");
#endif
        }

        private IEnumerator LoadLocalJson()
        {
#if UNITY_ANDROID || !UNITY_EDITOR
            string localJson = UnityEngine.Resources.Load<TextAsset>(StartingSetsConfigPath).text;
#else
			string localJson = File.ReadAllText(Application.dataPath + "/Resources/" + StartingSetsConfigPath + ".bytes");
#endif
			
            StoreContent.Instance = ContentParser.Parse(localJson);
            yield return StartCoroutine(CopyFiles(StoreContent.Instance));

            InitPlayData();
        }

        public static string StartingSetsConfigPath { get { return "PictureSets/prepacked.sets"; } }
        private void LoadPictureSave()
        {
            string picFile = FileUtils.CombinePath(Application.persistentDataPath, "PictureSave.xml");

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(PictureSave));

            //If the xml document has been saved before
            FileStream file = null;
            try
            {
                file = new FileStream(picFile, FileMode.Open);
                PictureSave.Instance = xmlSerializer.Deserialize(file) as PictureSave;
            }
            catch(System.Exception)
            {
                if (file != null)
                    file.Close();
                PictureSave.Instance = new PictureSave();
                SavePictureSave();
            }
            if (file != null)
            {
                file.Close();
            }

            StartCoroutine(LoadLocalJson());
        }

        public static void SavePictureSave()
        {
            string picFile = FileUtils.CombinePath(Application.persistentDataPath, "PictureSave.xml");
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(PictureSave));
            FileStream file = new FileStream(picFile, FileMode.Create);
            xmlSerializer.Serialize(file, PictureSave.Instance);
            file.Close();
        }

        private IEnumerator CopyFiles(StoreContent content)
        {
            foreach (PictureSet pictureSet in content.PictureSets)
            {
                yield return CopyPrepackagedPictureSet(pictureSet);
            }
            yield return new WaitForEndOfFrame();
        }

        private IEnumerator CopyPrepackagedPictureSet(PictureSet pictureSet)
        {
            for (int j = 0; j < pictureSet.Size; j++)
            {
                Picture pic = PictureSave.GetPicture(pictureSet.ID + ":" + j);
                yield return CopyFileContents(GetPrepackagedPicturePath(pic, false), GetPrepackagedPicturePath(pic, true));
            }
        }

        private IEnumerator CopyFileContents(string from, string to)
        {
            if ((File.Exists(to))) {
				yield break;
			}

            CreateDirectory(Path.GetDirectoryName(to));
            WWW www = new WWW(from);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
                yield break;
            File.WriteAllBytes(to, www.bytes);
            FileUtils.SetNoBackupFlag(to);
        }

        private void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        public static string GetPrepackagedPicturePath(Picture picture, bool isDestination)
        {
            return FileUtils.CombinePath(isDestination ? Application.persistentDataPath : Application.streamingAssetsPath, picture.PictureSetAlias, picture.Filename);
        }
    }
}
