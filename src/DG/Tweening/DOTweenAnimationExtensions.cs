using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Extended methods delegated to DOTweenAnimation and DOTweenVisualManager
    /// </summary>
    public static class DOTweenAnimationExtensions
    {
        #region Public Methods

        /// <summary>
        /// True when t is a T or derives from it; false for null.
        /// </summary>
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            return t is T;
        }
        #endregion
    }
}
