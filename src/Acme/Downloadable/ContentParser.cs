/*
 * Turns the catalogue JSON into StoreContent. It then registers one Picture per index of every set
 * in the shared PictureSave and writes that save to disk. PictureSave.Instance must already exist
 * when Parse runs. The other members are thin JsonUtility round trips.
 */
using UnityEngine;
using Acme.Downloadable.Models;


namespace Acme.Downloadable
{
    public static class ContentParser
    {
        private const string PICTURE_SETS = "picture_sets";
        private const string JSON_LOADED = "json_loaded_compleatly";

        public static StoreContent Parse(string jsonString)
        {
                StoreContent content = JsonUtility.FromJson<StoreContent>(jsonString);
                foreach (var ps in content.PictureSets)
                {
                    for (int i = 0; i < ps.Size; i++)
                    {
                        // Keys take the form setID:index, so a set with ID a and Size 3 gives a:0,
                        // a:1 and a:2. AddPicture skips keys that are already present, so progress
                        // loaded from an earlier save is kept.
                        PictureSave.AddPicture(ps.ID + ":" + i, new Picture(ps.ID, i));
                    }
                }
                ContentLoadManager.SavePictureSave();
                return content;
        }

        public static string SaveStoreContent(StoreContent content)
        {
            return JsonUtility.ToJson(content);
        }

        public static PictureSave ParsePictureSave(string jsonString)
        {
                PictureSave p = JsonUtility.FromJson<PictureSave>(jsonString);

                return p;
        }

        public static string SavePictureSave(PictureSave save)
        {
            return JsonUtility.ToJson(save);
        }

    }
}
