/*
 * Stands in for the RentaBex cross-promotion cache manager (RentaBex.CrossPromo.Plugin.Manager),
 * which hands the promotion views their products. Products come from the local catalogue (see
 * ProductCatalogue); an unreadable catalogue, or no product for the request, calls onError.
 * Banner images are placeholder art: loading one takes a frame and shows the image object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TorsaNix.RestApi;
using UnityEngine.UI;

namespace RentaBex.CrossPromo.Plugin.Manager
{
    public static class CrossPromoCacheManager
    {
        public static void LoadBanner(Action<ShowcaseProduct> onLoaded, Action onError)
        {
            ShowcaseProduct[] products = Select((entry) => ProductCatalogue.GetFlag(entry, "banner"));
            if (products.Length == 0)
                onError();
            else
                onLoaded(products[0]);
        }

        public static IEnumerator LoadBannerImage(ShowcaseProduct product, RawImage image, Action<bool> onDone)
        {
            yield return null;

            bool loaded = product != null && image != null;
            if (loaded)
                image.gameObject.SetActive(true);
            onDone(loaded);
        }

        public static void LoadInterstitial(Action<ShowcaseProduct[]> onLoaded, Action onError)
        {
            ShowcaseProduct[] products = Select((entry) => ProductCatalogue.GetFlag(entry, "interstitial"));
            if (products.Length == 0)
                onError();
            else
                onLoaded(products);
        }

        /// <summary>
        /// A null filter gives every product; otherwise the products carrying that tag.
        /// </summary>
        public static void LoadMoreGame(GameProductTag? filter, Action<ShowcaseProduct[]> onLoaded, Action onError)
        {
            ShowcaseProduct[] products = Select((entry) => filter == null || ProductCatalogue.HasTag(entry, filter.Value));
            if (products.Length == 0)
                onError();
            else
                onLoaded(products);
        }

        private static ShowcaseProduct[] Select(Predicate<Dictionary<string, object>> match)
        {
            var products = new List<ShowcaseProduct>();
            List<Dictionary<string, object>> entries = ProductCatalogue.Load();
            if (entries != null)
            {
                foreach (var entry in entries)
                {
                    if (match(entry))
                        products.Add(ProductCatalogue.ToProduct(entry));
                }
            }
            return products.ToArray();
        }
    }
}
