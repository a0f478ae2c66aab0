/*
 * Shows one cross-promotion entry. Init fills the name, requests the image through the local
 * texture loader and makes the whole object clickable. A click is reported to analytics, then
 * opens the item's link if the package is not installed, or launches the installed app. OnDestroy
 * removes the click handler and releases the texture.
 */
using Acme.Downloadable;
using Acme.Downloadable.Models;
using Torvavik.Analytics;
using Torvavik.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class StorePackageItem : MonoBehaviour, IHaveTexture
    {
        [SerializeField]
        private UILabel lableName;

        [SerializeField]
        private UITexture texture;

        private CrossPromoItem m_item;

        public void Init(CrossPromoItem item)
        {
            m_item = item;
            lableName.text = m_item.Name;
            LoadTexture(m_item.ImageURL);
            UIEventListener.Get(gameObject).onClick = OnStorePackageClick;
        }

        void OnStorePackageClick(GameObject sender)
        {         
            AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.CrossPromoClick, "name", m_item.Name, "package", m_item.Package);
            // ULR is used only when IsPackageExists returns false.
            if (!Utils.IsPackageExists(m_item.Package))
            {
                Application.OpenURL(m_item.ULR);
            }
            else
            {
                Utils.LaunchApplication(m_item.Package);
            }
        }

        public void LoadTexture(string texturePath)
        {
            LocalTextureLoader.RequestTexture(this, texturePath, texture);
        }

        public void OnDestroy()
        {
            UIEventListener.Get(gameObject).onClick = null;

            if (texture != null)
            {
                if (texture.mainTexture != null)
                {
                    // A texture with an empty name is destroyed; any other is only detached before
                    // the reference is cleared.
                    if (texture.mainTexture.name == string.Empty)
                    {
                        Destroy(texture.mainTexture);
                    }
                    texture.mainTexture = null;
                }
                texture = null;
            }
        }

        public void LocalTextureLoaded(List<UITexture> victims)
        {

        }
    }
}
