/*
 * Fills the menu grid with one PageItem per picture of the opened package and lays the items out
 * in a single row.
 */
using Acme.Downloadable;
using Acme.Downloadable.Models;
using Torvavik.Advertise;
using UnityEngine;
using Shared.Engine.UI;

namespace PuzzleGame.Game.UI {
    public class PagesBuilder : MonoBehaviour {
        [SerializeField] private UIScrollView m_scroll;
        [SerializeField] private UIGrid m_grid;

        //current set name view build
        string currentBuidedSet = string.Empty;

        public void Init() {
            BuildPictureSet(StoreContent.Instance.OpenedPackage);
        }

        public void BuildPictureSet(string packageID) {
            PictureSet set = StoreContent.Instance.GetPictureSet(packageID);
            CreateItems(set);
        }

        private void Reposition() {
            m_scroll.transform.localPosition = Vector3.zero;
        }

        private void CreateItems(PictureSet pictureSet) {
            int position = 0;
            for (int i = 0; i < pictureSet.Size; i++) {
                // Pictures are looked up by "<set ID>:<index>" for indices 0 to Size-1, and
                // position always equals the index here.
                AddItem(PictureSave.GetPicture(pictureSet.ID + ":" + i), i, position++);
            }
        }

        private void AddItem(Picture pic, int index, int position) {
            var pageItem = NGUITools.AddChild(m_grid.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PAGE_ITEM));
            // Items are spaced by the grid cell width; for example, a cellWidth of 300 puts
            // position 3 at x = 900.
            pageItem.transform.localPosition = new Vector3(position * m_grid.cellWidth, 0, 0);

            PageItem page = pageItem.GetComponent<PageItem>();
            // When "OpenVideo" is 0, the sixth item onward (position 5 and up) is shown locked,
            // sends clicks to the unlock popup, and is registered in AdvertiseManager.pages.
            if (position >= 5 && PlayerPrefs.GetInt("OpenVideo") == 0)
            {
                AdvertiseManager.Instance.pages.Add(page);
                page.lockImg.SetActive(true);
                page.unlock = false;
                page.Init(pic);
            }
            else
            {
                page.Init(pic);
            }
        }
    }
}
