/*
 * Fills a scrolling grid with cross-promotion entries from a shop. Init stores the shop and starts
 * a coroutine that, at the end of the frame, sizes the grid from the widget width, sorts the items
 * and adds one prefab per enabled item for another app. After a further frame it repositions the
 * grid.
 */
using Acme.Downloadable;
using Acme.Downloadable.Models;
using Torvavik.Analytics;
using Torvavik.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class StoreBuilder : MonoBehaviour
    {
        [SerializeField]
        private UIGrid m_grid;

        [SerializeField]
        private UIScrollView m_scroll;

        private CrossPromoShop m_shop;

        public void Init(CrossPromoShop shop)
        {
            m_shop = shop;
            StartCoroutine(Create());
        }

        private IEnumerator Create()
        {
            yield return new WaitForEndOfFrame();
            D.Log(GetComponent<UIWidget>().width / Mathf.RoundToInt(m_grid.cellWidth));
            // Integer division gives whole columns: a 1000-wide widget with cellWidth 240.4
            // (rounded to 240) gets 4 per line.
            m_grid.maxPerLine = GetComponent<UIWidget>().width / Mathf.RoundToInt(m_grid.cellWidth);


            // OrderBy then Reverse gives descending SortOrder, and items with equal SortOrder end
            // up in the reverse of their original order.
            List<CrossPromoItem> items = m_shop.CrossPromoItem.ToList().OrderBy(x => x.SortOrder).ToList();
            items.Reverse();
            CreateItems(items);
        }

        private void CreateItems(List<CrossPromoItem> items)
        {
            foreach (CrossPromoItem item in items)
            {
                // Skips this app's own package and disabled items; a cover download is requested
                // for each item that is added.
                if (!item.Package.Equals(Utils.GetApplicationIdentifer()))
                {
                    if (item.Enabled)
                    {

                        AddItem(item);
                        ContentLoader.RequestMainCover(FileUtils.CombinePath(ContentLoader.Server, item.ImageURL), FileUtils.CombinePath(Application.persistentDataPath, item.ImageURL));
                    }
                }
            }
            // Repositioning waits until the end of the frame, after the children were added,
            // before the grid lays them out and the scroll view resets.
            StartCoroutine(Reposition());
        }

        private IEnumerator Reposition()
        {
            yield return new WaitForEndOfFrame();
            m_grid.Reposition();
            m_scroll.ResetPosition();
        }

        private void AddItem(CrossPromoItem item)
        {
            GameObject go = NGUITools.AddChild(m_grid.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_PACKAGE_ITEM));
            StorePackageItem packageItem = go.GetComponent<StorePackageItem>();
            packageItem.Init(item);
        }
    }
}
