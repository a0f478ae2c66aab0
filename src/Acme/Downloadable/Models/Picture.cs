/*
 * Holds per-picture progress keyed by game mode: status, piece rotation and best time. It builds
 * on PictureFile, which derives the image file name and its path under persistent data. Every
 * setter stores the value and then saves the whole PictureSave to disk through
 * ContentLoadManager.SavePictureSave. Getters fall back to a default when a mode has no entry.
 */
using UnityEngine;
using Torvavik.Utils;


namespace Acme.Downloadable.Models
{
    public class Picture : PictureFile
    {
        public SerializableDictionary<int, ContentEnums.PictureStatusState> Status;
		public SerializableDictionary<int, bool> PieceRotation;
        public SerializableDictionary<int, int> BestTime;

        /// <summary>
        /// This parameterless form leaves the three dictionaries null unless deserialized data
        /// fills them. That is why the rotation and best-time getters create them on demand;
        /// GetStatus and the setters have no such check.
        /// </summary>
        public Picture(){}

        /// <summary>
        /// IndexInPictureSet and ImageFileIndex get the same index here, so the image number
        /// follows the picture's position in its set.
        /// </summary>
        public Picture(string alias, int index)
        {
            PictureSetAlias = alias;
            ImageFileIndex = index;
			IndexInPictureSet = index;
			Status = new SerializableDictionary<int, ContentEnums.PictureStatusState> ();
			PieceRotation = new SerializableDictionary<int, bool> ();
            BestTime = new SerializableDictionary<int, int>();
        }

        public ContentEnums.PictureStatusState GetStatus(int mode)
        {
            // A mode that was never set reads as UNDEFINED rather than throwing.
            return Status.ContainsKey(mode) ? Status[mode] : ContentEnums.PictureStatusState.UNDEFINED;
        }


        public void SetStatus(int mode, ContentEnums.PictureStatusState status)
        {
            Status[mode] = status;
            ContentLoadManager.SavePictureSave();
        }
		
		public bool GetRotationState(int mode)
		{
            if(PieceRotation == null)
            {
                PieceRotation = new SerializableDictionary<int, bool>();
            }
            return PieceRotation.ContainsKey(mode) ? PieceRotation[mode] : false;
        }
		
		public void SetRotationState(int mode, bool isEnabled)
		{
			PieceRotation[mode] = isEnabled;
			ContentLoadManager.SavePictureSave();
		}

        public int GetBestTime(int mode)
        {
            if(BestTime == null)
            {
                BestTime = new SerializableDictionary<int, int>();
            }
            // A missing mode reads as 0, so callers cannot tell an unset best time from a stored
            // 0.
            return BestTime.ContainsKey(mode) ? BestTime[mode] : 0;
        }

        public void SetBestTime(int mode, int bestTime)
        {
            BestTime[mode] = bestTime;
            ContentLoadManager.SavePictureSave();
        }
    }

    public class PictureFile
    {
        public int IndexInPictureSet;
        public string PictureSetAlias;
        public int ImageFileIndex;//own jpg number

        public PictureFile()
        {
        }

        public PictureFile(string alias, int index, int image)
        {
            PictureSetAlias = alias;
            IndexInPictureSet = index;
            ImageFileIndex = image;
        }

        public string Filename
        {
            // ImageFileIndex is zero-based but the name is one-based: alias x with index 0 gives
            // x_1.jpg.
            get { return PictureSetAlias + "_" + (ImageFileIndex + 1) + ".jpg"; }
        }

        public string TexturePath
        {
            // Same path as ContentLoadManager.GetPrepackagedPicturePath with isDestination true,
            // which is where the copied image is written.
            get { return FileUtils.CombinePath(Application.persistentDataPath, PictureSetAlias, Filename); }
        }

    }
}
