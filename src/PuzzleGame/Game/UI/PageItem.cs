/*
 * Thumbnail for one picture in the menu grid. Init stores the picture, loads its cover through
 * LocalTextureLoader and registers a click handler. Unlocked items open the game settings for that
 * picture, and locked ones open the unlock popup. OnDestroy detaches the handler and releases the
 * texture.
 */
using System.Collections.Generic;
using Acme.Downloadable.Models;
using Torvavik.Advertise;
using Torvavik.Analytics;
using Torvavik.Utils;
using UnityEngine;
using Shared.Engine.UI;

namespace PuzzleGame.Game.UI {
    public class PageItem : MonoBehaviour, IHaveTexture
    {
        private Picture picture;
        private PictureSet pictureSet;
        private string itemID;
        public GameObject lockImg;

        [SerializeField] private UITexture texture;
        private System.Action<GameObject> onClick;
        public bool unlock = true;

        private bool isCurrentCustomSet = false;

        private bool clicked = false;

        public void Init(Picture picture) {
            this.picture = picture;
            isCurrentCustomSet = false;

            pictureSet = StoreContent.Instance.GetPictureSet(picture.PictureSetAlias);

            UpdateCover();

            EventClick(true, OnPageClick);
        }

        /// <summary>
        /// Whatever action is passed, the game object's NGUI listener is always OnPageClick; the
        /// argument is only kept in the onClick field.
        /// </summary>
        public void EventClick(bool click, System.Action<GameObject> onClick) {
            if (click) {
                this.onClick = onClick;
                UIEventListener.Get(gameObject).onClick = OnPageClick;
            } else {
                this.onClick = null;
                UIEventListener.Get(gameObject).onClick = null;
            }
        }

        public void UpdateCover() {
            LocalTextureLoader.RequestTexture(this, picture.TexturePath, texture);
            // Crops the cover horizontally: u runs from 0.105 to 0.885 (0.105 + 0.78), showing the
            // middle 78% of the texture width at full height.
            texture.GetComponent<UITexture>().uvRect = new Rect(0.105f, 0, 0.78f, 1);
        }

        public void OnDestroy() {
            EventClick(false, OnPageClick);
            if (texture != null) {
                if (texture.mainTexture != null) {
                    // Only a texture whose name is empty is destroyed here; a named texture is
                    // only unreferenced.
                    if (texture.mainTexture.name == string.Empty) {
                        Destroy(texture.mainTexture);
                    }
                    texture.mainTexture = null;
                }
                texture = null;
                picture = null;
            }
        }

        public void OnPageClick(GameObject sender) {
            if (unlock) {
                if (clicked) {
                    return;
                }

                NavigationController.PushViewController(new StartedGameSettingsViewController(picture));
            } else {
                NavigationController.PushViewControllerPopUp(new UnlockViewController());
            }
        }

        public void LocalTextureLoaded(List<UITexture> victims) { }
    }
}
