/*
 * Sets named properties to null through reflection, on a given object and on each object held in
 * its non-public instance fields. SetMemoryLeakCausingPropertiesToNull runs a fixed list of
 * property names through SetPropertyToNull, which ignores null objects and swallows every
 * exception.
 */
using System;
using System.Reflection;

namespace IxleRen.Common.Utils
{
    public static class UIFormUtils
    {
        public static void SetMemoryLeakCausingPropertiesToNull(System.Object obj)
        {
            // GetType runs first, so obj must not be null here; objects of exactly this type keep
            // their Font.
            if (!obj.GetType().FullName.Equals("IxleRen.WorkflowDesignerModule.CanvasView"))
            {
                SetPropertyToNull(obj, "Font");
            }
            SetPropertyToNull(obj, "Cursor");
            SetPropertyToNull(obj, "Icon");
            SetPropertyToNull(obj, "SmallImageList");
            SetPropertyToNull(obj, "LargeImageList");
            SetPropertyToNull(obj, "StateImageList");
        }

        public static void SetPropertyToNull(System.Object obj, string propertyName)
        {
            if (obj == null)
            {
                return;
            }
            try
            {
                PropertyInfo _thisPropertyInfo = obj.GetType().GetProperty(propertyName);
                if (_thisPropertyInfo != null)
                {
                    // A read-only property throws here, which the catch absorbs, skipping the
                    // field pass below.
                    _thisPropertyInfo.SetValue(obj, null, null);
                }
                // Only one level deep; an exception on any field ends the loop, leaving later
                // fields untouched.
                foreach (FieldInfo _thisFieldInfo in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField))
                {
                    System.Object _thisObj = _thisFieldInfo.GetValue(obj);
                    if (_thisObj != null)
                    {
                        System.Reflection.PropertyInfo _thisPropInfo = _thisObj.GetType().GetProperty(propertyName);
                        if (_thisPropInfo != null)
                        {
                            _thisPropInfo.SetValue(_thisObj, null, null);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
