/*
 * Catalogue record for one promoted game, holding media links, awards, shop links and a raw status
 * string that GetStatus maps to ProductStatus.
 */
using System.Collections.Generic;

using UnityEngine;

namespace RentaBex.CrossPromo.Plugin.Domain
{
    [System.Serializable]
    public class Product
    {
        public int id;
        public string name;
        public string description;
        public string icon_url;
        public string banner_url;
        public Tile tile;
        public List<string> images;
        public List<string> videos;
        public List<Award> awards;
        public string status;

        /// <summary>
        /// Empty rather than null when no shop link is given.
        /// </summary>
        public string shop_digital_url = string.Empty;
        public string shop_physical_url = string.Empty;

        /// <summary>
        /// Starts with empty lists so a new product can be filled without null checks.
        /// </summary>
        public Product()
        {
            images = new List<string>();
            videos = new List<string>();
            awards = new List<Award>();
        }

        /// <summary>
        /// Only the exact, case-sensitive strings "soon" and "published" are recognised; any other
        /// value, including null, logs a warning and falls back to Published.
        /// </summary>
        public ProductStatus GetStatus()
        {
            if (status == "soon")
            {
                return ProductStatus.ComingSoon;
            }

            if (status == "published")
            {
                return ProductStatus.Published;
            }

            Debug.LogWarningFormat("Product status : {0} unknown for {1}", status, name);
            return ProductStatus.Published;
        }
    }

    [System.Serializable]
    public class Award
    {
        public string name;
        public string image_url;
    }

    [System.Serializable]
    public class Tile
    {
        public string image_url;
        public int width;
        public int height;
    }
}
