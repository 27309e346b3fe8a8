/*
 * Adds a Type check that accepts the base type itself or any subclass of it.
 */
using System;
using DG.Tweening;
namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        public static bool IsSameOrSubclassOf(this Type t, Type tBase)
        {
            return t.IsSubclassOf(tBase) || t == tBase;
        }
    }
}
