/*
 * Serializable picture set read from the catalogue JSON. Its only stored field is PackageID,
 * exposed as ID.
 */
using System;
using UnityEngine;
using Torvavik;
using Torvavik.Utils;
using System.Collections.Generic;


namespace Acme.Downloadable.Models
{
    [Serializable]
    public class PictureSet : IHaveID
    {
        [SerializeField] protected string PackageID;

        public string ID { get {return PackageID;} }

        /// <summary>
        /// Size ignores PackageID and calls Utils.GetAssetsFilesCount with a fixed argument, so
        /// every set reports the same count. It is re-queried on each read, including each loop
        /// check in GetAvaliablePictures.
        /// </summary>
        public int Size { get {return Utils.GetAssetsFilesCount("Default");} }

        public List<int> GetAvaliablePictures()
        {
            List<int> result = new List<int>(0);
            for (int i = 0; i < Size; i++)
            {
                result.Add(i);
            }
            return result;
        }
    }
}
