/*
 * Plain record for one cross-promotion entry; JsonUtility fills these public fields by exact field
 * name, so JSON keys must match spellings such as ULR.
 */
using System;
using UnityEngine;

namespace Acme.Downloadable.Models
{
    [Serializable]
    public class CrossPromoItem
    {
        [SerializeField]
        public string Name;
        [SerializeField]
        public bool Enabled;
        [SerializeField]
        public string Package;
        [SerializeField]
        public string ULR;
        [SerializeField]
        public int SortOrder;
        [SerializeField]
        public string ImageURL;
    }
}
