using System;
using System.Collections.Generic;

namespace JaldeNia.XML
{
    /// <summary>
    /// Trail of element names from the document root down to the current element, written as a
    /// path such as "languages/language/code".
    /// </summary>
    public class BreadCrumbs
    {
        private readonly List<string> _crumbs;

        /// <summary>
        /// Initializes a new instance of the BreadCrumbs class.
        /// </summary>
        /// <param name="capacity">The depth expected at most; deeper paths are still kept.</param>
        public BreadCrumbs(int capacity)
        {
            _crumbs = new List<string>(capacity > 0 ? capacity : 0);
        }

        /// <summary>
        /// Steps down into the named element.
        /// </summary>
        /// <param name="name">Element name.</param>
        public void GoForward(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            _crumbs.Add(name);
        }

        /// <summary>
        /// Steps back out of the current element. At the root it does nothing.
        /// </summary>
        public void GoBack()
        {
            if (_crumbs.Count > 0)
            {
                _crumbs.RemoveAt(_crumbs.Count - 1);
            }
        }

        /// <summary>
        /// Returns the element names from the root to the current element, joined with "/".
        /// </summary>
        /// <returns>The path; empty at the root.</returns>
        public override string ToString()
        {
            return string.Join("/", _crumbs);
        }
    }
}
