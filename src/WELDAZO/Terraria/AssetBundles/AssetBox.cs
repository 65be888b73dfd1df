/*
 * ScriptableObject that maps keys to assets through two parallel serialized arrays, where
 * AssetIds[i] is the key of Assets[i]. Grab rebuilds the key array from the asset list, and
 * Validate does so only when the two lengths differ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELDAZO.Terraria.AssetBundles
{
    public abstract class AssetBox<TKey, TAsset> : ScriptableObject where TAsset : UnityEngine.Object
    {
        [SerializeField] protected List<TAsset> Assets = new List<TAsset>();

        [SerializeField] protected TKey[] AssetIds = new TKey[0];

        protected abstract string Extension { get; }

        public TAsset GetAsset(TKey id)
        {
            // Linear search, where a missing key, or a key with no matching asset, gives null.
            int index = Array.IndexOf(AssetIds, id);
            return index >= 0 && index < Assets.Count ? Assets[index] : null;
        }

        protected virtual void SetId(int i, TAsset asset)
        {
            // This base version only writes the asset back, so AssetIds[i] stays at its default
            // unless an override fills it.
            Assets[i] = asset;
        }

        protected void Grab()
        {
            // Null entries are removed first so that every remaining index has a real asset.
            Assets.RemoveAll(asset => asset == null);
            AssetIds = new TKey[Assets.Count];
            for (int i = 0; i < Assets.Count; i++)
            {
                SetId(i, Assets[i]);
            }
        }

        protected void Validate()
        {
            if (AssetIds.Length != Assets.Count)
            {
                Grab();
            }
        }
    }
}
