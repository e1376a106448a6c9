using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        /// <summary>
        /// Checks whether the given component is of type T or a subclass of it
        /// </summary>
        /// <param name="t">Component on which to perform the check</param>
        /// <typeparam name="T">Type of the component to check</typeparam>
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            return t is T;
        }
    }
}
