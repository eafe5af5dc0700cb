using System.Collections.Generic;

namespace BRADEVIO.UI
{
    public static class UIManager
    {
        /// <summary>
        /// Keyed by GameObject name, so registered objects need distinct names.
        /// </summary>
        private static Dictionary<string, UIObject> uiObjects = new Dictionary<string, UIObject>();

        public static UIObject GetObject(string name)
        {
            UIObject obj = null;
            // Null when the name is not registered.
            uiObjects.TryGetValue(name, out obj);
            return obj;
        }

        public static void RegisterUIObject(UIObject obj)
        {
            
            // Assigning through the indexer means a second object with the same name replaces the
            // first instead of throwing.
            uiObjects[obj.name] = obj;
        }

        /// <summary>
        /// Retrieve an object with the given name
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="name">Name of the object</param>
        /// <returns>The object found</returns>
        public static T GetObject<T>(string name) where T : UIObject
        {
            UIObject obj;

            if(uiObjects.TryGetValue(name, out obj))
            {
                // Null when the name is missing or the object is not a T.
                return obj as T;
            }

            return default(T);
        }

        /// <summary>
        /// Set a state of an UIObject
        /// </summary>
        /// <param name="objName">Object name</param>
        /// <param name="state">State to bet set</param>
        public static void SetObjectState(string objName, bool state)
        {
            UIObject obj = null;
            // Unknown names are ignored silently, here and in ShowObject and HideObject.
            if (uiObjects.TryGetValue(objName, out obj))
            {
                obj.SetState(state);
            }
        }

        /// <summary>
        /// Show an UIObject
        /// </summary>
        /// <param name="objName">Object name</param>
        public static void ShowObject(string objName)
        {
            UIObject obj = null;
            if (uiObjects.TryGetValue(objName, out obj))
            {
                obj.Show();
            }
        }

        /// <summary>
        /// Hide an UIObject
        /// </summary>
        /// <param name="objName">Object name</param>
        public static void HideObject(string objName)
        {
            UIObject obj = null;
            if (uiObjects.TryGetValue(objName, out obj))
            {
                obj.Hide();
            }
        }
    }
}
