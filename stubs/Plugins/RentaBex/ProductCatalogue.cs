/*
 * Part of the stand-in for the RentaBex cross-promotion web service: instead of the service, the
 * product list is read from crosspromo_products.json, a local file that ships with the stand-in and
 * is copied next to the program. Each product has a name, a description, tags (GameProductTag
 * names), a tile size in grid cells and whether it is offered as banner and as interstitial.
 * Nothing is fetched over the network.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using TorsaNix.RestApi;

namespace RentaBex.CrossPromo.Plugin.Manager
{
    internal static class ProductCatalogue
    {
        public const string FileName = "crosspromo_products.json";

        /// <summary>
        /// Every product entry of the catalogue, or null when the file is missing or unreadable
        /// (the stand-in's "service unreachable").
        /// </summary>
        public static List<Dictionary<string, object>> Load()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            if (!File.Exists(path))
                return null;

            var root = Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object>;
            if (root == null || !(root.ContainsKey("products")) || !(root["products"] is List<object>))
                return null;

            var entries = new List<Dictionary<string, object>>();
            foreach (object entry in (List<object>)root["products"])
            {
                var product = entry as Dictionary<string, object>;
                if (product != null)
                    entries.Add(product);
            }
            return entries;
        }

        public static ShowcaseProduct ToProduct(Dictionary<string, object> entry)
        {
            var product = new ShowcaseProduct();
            product.Name = GetString(entry, "name");
            product.Description = GetString(entry, "description");
            product.Tile = new ShowcaseTile();
            var tile = Get(entry, "tile") as Dictionary<string, object>;
            if (tile != null)
            {
                product.Tile.Width = GetInt(tile, "width", 1);
                product.Tile.Height = GetInt(tile, "height", 1);
            }
            return product;
        }

        public static bool HasTag(Dictionary<string, object> entry, GameProductTag tag)
        {
            var tags = Get(entry, "tags") as List<object>;
            return tags != null && tags.Contains(tag.ToString());
        }

        public static bool GetFlag(Dictionary<string, object> entry, string key)
        {
            object value = Get(entry, key);
            return value is bool && (bool)value;
        }

        private static object Get(Dictionary<string, object> entry, string key)
        {
            object value;
            return entry.TryGetValue(key, out value) ? value : null;
        }

        private static string GetString(Dictionary<string, object> entry, string key)
        {
            return Get(entry, key) as string ?? string.Empty;
        }

        private static int GetInt(Dictionary<string, object> entry, string key, int fallback)
        {
            object value = Get(entry, key);
            return value is long ? (int)(long)value : fallback;
        }
    }
}
