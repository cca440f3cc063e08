/*
 * Wraps a GameObject as a collectable for one currency. The constructor gives it an Image with the
 * currency sprite, and collecting runs the supplied callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace WELVIZA.Currencies
{
    public class CollectableCurrencyAsset : ICollectableAsset
    {
        private GameObject _go;
        private CurrencyPrototype _currency;
        private PointType _pointType;
        private Action _callback;
        
        public CollectableCurrencyAsset(GameObject go, CurrencyPrototype currency, PointType pointType, Action callback)
        {
            _go = go;
            _currency = currency;
            var image = go.AddComponent<Image>();
            image.sprite = currency.Sprite;
            _pointType = pointType;
            _callback = callback;
        }
        public int Id => _currency.Id;

        public PointType GetPointType() => _pointType;

        /// <summary>
        /// Reachable only through ICollectableAsset; a null callback makes collecting do nothing.
        /// </summary>
        void ICollectableAsset.OnCollect()
        {
            _callback?.Invoke();
        }

        public GameObject GetGameObject() => _go;
    }
}
