/*
 * Groups a TextMesh Pro font asset, size and vertex colour gradient for styling text.
 */
using System;
using UnityEngine;
using TMPro;

namespace RentaBex.CrossPromo.Plugin.Domain.Data
{
    [Serializable]
    public class TextSkin
    {
        public TMP_FontAsset Font;
        public int FontSize;
        public VertexGradient Gradient;
    }
}
