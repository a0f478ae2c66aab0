/*
 * Serializable holder for an array of CrossPromoItem, parsed with JsonUtility.
 */
using Acme.Downloadable;
using System;
using UnityEngine;

namespace Acme.Downloadable.Models
{
    [Serializable]
    public class CrossPromoShop
    {
        /// <summary>
        /// JsonUtility reads this private serialized field by its own name, so the JSON key must be
        /// m_CrossPromoItem.
        /// </summary>
        [SerializeField] private CrossPromoItem[] m_CrossPromoItem;

        public CrossPromoItem[] CrossPromoItem
        {
            get { return m_CrossPromoItem; }
            set { m_CrossPromoItem = value; }
        }

        /// <summary>
        /// Any parse exception is logged with its stack trace and turned into a null result, so
        /// callers must check for null.
        /// </summary>
        public static CrossPromoShop Parse(string jsonString)
        {
            try
            {
                CrossPromoShop crossPromoShop = JsonUtility.FromJson<CrossPromoShop>(jsonString);
                return crossPromoShop;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
                return null;
            }
        }
    }
}
