using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace BRADEVIO.UI
{
    /// <summary>
    /// MonoBehaviour class to control a number of uiObjects
    /// Has base methods for setting a objects' state and managing
    /// a collection of UIObject.
    /// </summary>
    public class UIObjectContainer : UIObject
    {
        protected List<UIObject> objects = new List<UIObject>();

        #region Container methods

        /// <summary>
        /// Set a child's state
        /// </summary>
        /// <param name="name">Child name</param>
        /// <param name="state">Child state</param>
        /// <param name="instant">Instant</param>
        public virtual void SetChildState(string name, bool state, bool instant = false)
        {
            GetObject(name).SetState(state, instant);
        }

        /// <summary>
        /// Set child's state
        /// </summary>
        /// <param name="index"></param>
        /// <param name="state"></param>
        /// <param name="instant"></param>
        public virtual void SetChildState(int index, bool state, bool instant = false)
        {
            GetObject(index).SetState(state, instant);
        }

        /// <summary>
        /// Add a UIObject to the collection
        /// </summary>
        /// <param name="obj"></param>
        public virtual void AddUIObject(UIObject obj)
        {
            //Parent the obj to this
            obj.transform.SetParent(transform, false);

            objects.Add(obj);
        }

        /// <summary>
        /// Remove a child object
        /// </summary>
        /// <param name="obj"></param>
        public virtual void RemoveUIObject(UIObject obj)
        {
            //Remove from list and destroy it
            objects.Remove(obj);
            Object.Destroy(obj.gameObject);
        }

        /// <summary>
        /// Remove a child object with name
        /// </summary>
        /// <param name="objName"></param>
        public virtual void RemoveUIObject(string objName)
        {

            UIObject target = objects.Find(match: (o) => { return o.name == objName; });

            RemoveUIObject(target);
        }

        /// <summary>
        /// Get an UIObject with name
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="objName">Object name</param>
        /// <returns></returns>
        public virtual T GetObject<T>(string objName) where T : UIObject
        {
            return objects.Find(match: (obj) => { return obj.name == objName; }) as T;
        }

        /// <summary>
        /// Get a child at index
        /// </summary>
        /// <typeparam name="T">Type of the child</typeparam>
        /// <param name="objIndex">Index</param>
        /// <returns></returns>
        public virtual T GetObject<T>(int objIndex) where T : UIObject
        {
            return objects[objIndex] as T;
        }

        public virtual UIObject GetObject(int objIndex)
        {
            return objects[objIndex];
        }

        public virtual UIObject GetObject(string objName)
        {
            return objects.Find(match: (obj) => { return obj.name == objName; });
        }


        #endregion
    }

}
