using UnityEngine;

namespace BRADEVIO
{
    /// <summary>
    /// Object creation helpers.
    /// </summary>
    public static class UnityTools
    {
        /// <summary>
        /// Creates a new object named after T, carrying a T, under parent and at the given world position.
        /// </summary>
        public static T Instantiate<T>(Vector2 position, Transform parent) where T : Component
        {
            T component = new GameObject(typeof(T).Name).AddComponent<T>();
            component.transform.SetParent(parent);
            component.transform.position = position;
            return component;
        }
    }
}
