using System;
using System.Collections.Generic;

namespace JaldeNia.Collections
{
    /// <summary>
    /// PropertyBag class that allows the dynamic attachment of properties.
    /// </summary>
    /// <remarks>
    /// Use of Properties is relatively slow, because properties are allocated
    /// on demand. If you're storing many objects with properties you should consider
    /// a more efficient storage mechanism, such as strongly typed properties.
    /// </remarks>
    /// <example>
    /// 'Pseudocode'
    /// <code>
    /// BusinessObject busObj = new BusinessObject();
    /// busObj.Entity.SetProperty("CustomerNo","9322");
    /// 
    /// string CustomerNo = busObj.Entity.GetProperty("CustomerNo");
    /// </code>
    /// </example>
    public class PropertyBag
    {
        /// <summary>
        /// Storage dictionary for properties
        /// </summary>
        private Dictionary<string, object> _customProps;

        /// <summary>
        /// Provides access to properties that are stored in the Properties collection.
        /// </summary>
        /// <param name="propName"></param>
        /// <remarks>
        /// Generally you should implement strongly typed properties instead of using
        /// this string based property accessor. Using explicit properties is faster,
        /// more efficient in storage and it provides type safety.
        /// </remarks>
        public object this[string propName]
        {
            // A missing name reads as null, the same as a name stored with a null value.
            get { return GetProperty(propName); }
            set { SetProperty(propName, value); }
        }

        /// <summary>
        /// Dictionary of name-value pairs of dynamic properties.
        /// </summary>
        public Dictionary<string, object> Properties =>
            _customProps ??= new Dictionary<string, object>(System.StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Set a custom property defined in the Properties collection.
        /// </summary>
        /// <remarks>
        /// You can specifying custom properties on any business object
        /// or Entity object. Useful for transient state itnformation
        /// that does not have to be persisited, but needs to be stored
        /// server side or passed between methods.
        /// </remarks>
        /// <param name="propName">Name of the custom property</param>
        /// <param name="value">Value as an object</param>
        /// <seealso>GetProperty</seealso>
        public void SetProperty(string propName, object value)
        {
            // The dictionary is created on first write with the same case-insensitive comparer as
            // Properties, so "Name" and "NAME" are the same key.
            if (_customProps == null)
                _customProps = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            // Setting an existing name replaces its value instead of throwing on a duplicate key.
            if (_customProps.ContainsKey(propName))
                _customProps[propName] = value;
            else
                _customProps.Add(propName, value);
        }

        /// <summary>
        /// Gets a custom property defined in the Properties collection.
        /// </summary>
        /// <remarks>
        /// You can specifying custom properties on any business object
        /// or Entity object. Useful for transient state itnformation
        /// that does not have to be persisited, but needs to be stored
        /// server side or passed between methods.
        /// </remarks>
        /// <param name="propName">Name of the custom property</param>
        /// <seealso>SetProperty</seealso>
        /// <returns>Value as an object</returns>
        public object GetProperty(string propName)
        {
            // Before any property has been set, every lookup returns null without allocating the
            // dictionary.
            if (_customProps == null)
                return null;
            object tval = null;
            if (_customProps.TryGetValue(propName, out tval))
                return tval;
            return null;
        }
    }
}
