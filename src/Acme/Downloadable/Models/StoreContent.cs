/*
 * Root object of the catalogue JSON. It holds the picture sets plus a static Instance that
 * ContentLoadManager assigns after parsing. Sets are looked up by ID, and Intersect keeps only the
 * sets whose IDs appear in both catalogues, using an ID-based comparer.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace Acme.Downloadable.Models
{
    [Serializable]
    public class StoreContent
    {
		private static StoreContent instance;
		/// <summary>
		/// Serialized under this exact name, so the JSON key must be picture_sets.
		/// </summary>
		[SerializeField] private PictureSet[] picture_sets;

		public static StoreContent Instance
		{
			get { return instance; }
			set { instance = value; }
		}

		public PictureSet[] PictureSets
		{
			get { return picture_sets; }
			set { picture_sets = value; }
		}

		public string OpenedPackage
		{
			// Reads the first set's ID; a null or empty array throws.
			get{return PictureSets[0].ID;}
		}

        public StoreContent Intersect(StoreContent other)
        {
            StoreContent result = new StoreContent();
            result.PictureSets = Intersect(PictureSets, other.PictureSets);
            return result;
        }

        /// <summary>
        /// Linear scan that returns the first set with a matching ID, or null when none matches.
        /// </summary>
        public PictureSet GetPictureSet(string ID)
        {
            for (int i = 0; i < PictureSets.Length; i++)
                if (PictureSets[i].ID == ID)
                    return PictureSets[i];
            return null;
        }

        private T[] Intersect<T>(IEnumerable<T> it, IEnumerable<T> other) where T : IHaveID
        {
            // LINQ Intersect keeps this side's order and drops duplicate IDs: sets A, B, B, C
            // intersected with B, C, D give B, C.
            return it.Intersect(other, new EqualityComparer<T>()).ToArray<T>();
        }

        private class EqualityComparer<T> : IEqualityComparer<T> where T : IHaveID
        {
            public bool Equals(T x, T y)
            {
                return x.ID == y.ID;
            }

            public int GetHashCode(T obj)
            {
                // The hash mixes the type name with the ID, so equal IDs of the same T hash alike,
                // as Equals requires.
                return (typeof(T).ToString() + obj.ID).GetHashCode();
            }
        }

    }

}
