namespace JaldeNia.CAT
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Xml;
    using JaldeNia.XML;
    using Languages;

    /// <summary>
    /// Base class for the CAT basic language info providers.
    /// </summary>
    public abstract class CatBasicLanguageInfoProvider : IBasicLanguageInfoProvider
    {
        /// <summary>
        /// Gets or sets the mapped language info provider.
        /// </summary>
        /// <value>
        /// The mapped language info provider.
        /// </value>
        private IBasicLanguageInfoProvider _mappedProvider;

        /// <summary>
        /// _languages has the CAT mappings.
        /// </summary>
        private Dictionary<string, CatLanguageMapping> _languages = new Dictionary<string, CatLanguageMapping>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Initializes a new instance of the CatBasicLanguageInfoProvider class.
        /// </summary>
        protected CatBasicLanguageInfoProvider()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CatBasicLanguageInfoProvider class.
        /// </summary>
        /// <param name="mappedProvider">The mapped provider.</param>
        protected CatBasicLanguageInfoProvider(IBasicLanguageInfoProvider mappedProvider)
            : this()
        {
            MappedLanguageInfoProvider = mappedProvider;
        }

        /// <summary>
        /// Gets or sets the mapped language info provider.
        /// </summary>
        /// <value>
        /// The mapped language info provider.
        /// </value>
        public IBasicLanguageInfoProvider MappedLanguageInfoProvider
        {
            get
            {
                return _mappedProvider;
            }

            set
            {
                _mappedProvider = value;
            }
        }

        /// <summary>
        /// Returns localized language information, based on locale(language code and culture) identifier.
        /// </summary>
        /// <param name="code">Locale(language code and culture) identifier as two-letter ISO-639-1 code with possible two-letter 'country' extension prefixed by underscore.</param>
        /// <returns>An IBasicLanguageInfo object.</returns>
        public IBasicLanguageInfo GetInfo(string code)
        {
            if (code == null)
            {
                throw new ArgumentNullException("code");
            }

            // An empty code is rejected with the same exception type as null.
            if (code == string.Empty)
            {
                throw new ArgumentNullException("code");
            }

            CatLanguageMapping value;
            // Lookups ignore case. With a mapped provider, the result comes from that provider
            // through MapsTo; without one, the raw mapping entry is returned.
            if (_languages != null && _languages.TryGetValue(code, out value))
            {
                if (_mappedProvider != null)
                {
                    if (!string.IsNullOrEmpty(value.MapsTo))
                    {
                        return _mappedProvider.GetInfo(value.MapsTo);
                    }
                    else
                    {
                        // An entry with no mapping target counts as unknown when a mapped provider
                        // is set.
                        return null;
                    }
                }
                else
                {
                    return value;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets all the available languages.
        /// </summary>
        /// <returns>An IEnumerable collection of IBasicLanguageInfo.</returns>
        public IEnumerable<IBasicLanguageInfo> GetAll()
        {
            // Entries whose target is empty, or that the mapped provider cannot resolve, are
            // skipped rather than returned as null.
            var useProvider = _mappedProvider != null;
            foreach (var kvp in _languages)
            {
                if (useProvider)
                {
                    if (!string.IsNullOrEmpty(kvp.Value.MapsTo))
                    {
                        var info = _mappedProvider.GetInfo(kvp.Value.MapsTo);
                        if (info != null)
                        {
                            yield return info;
                        }
                    }
                }
                else
                {
                    yield return kvp.Value;
                }
            }

            yield break;
        }

        /// <summary>
        /// Finds language information by searching for a string query on predefined fields.
        /// </summary>
        /// <param name="query">The query string to search for.</param>
        /// <param name="fuzzySearch">True if a fuzzy search should be attempted - with special characters in all compared strings removed, and treating remarks such as underscore, dash, space, etc. as equal.</param>
        /// <param name="searchedFields">Fields to conduct search on.</param>
        /// <returns>An iBasicLanguageInfo matching the query and query options or null if not found.</returns>
        /// <remarks>
        /// <para>If more than one language is found, it returns the first one.</para>
        /// <para>Also, all the spaces in the query string are trimmed, so you should'n rely on reserved-by-convention space markers, but rather use dashes ('-') or underscores ('_').</para>
        /// </remarks>
        public IBasicLanguageInfo FindSingle(string query, bool fuzzySearch, ttBasicLanguageSearchFields searchedFields)
        {
            // Each flag is tested on its own, so Code | Name searches both fields; FindLanguage
            // falls back to name when neither flag is set.
            return FindLanguage(query, fuzzySearch, (searchedFields & ttBasicLanguageSearchFields.Code) == ttBasicLanguageSearchFields.Code, (searchedFields & ttBasicLanguageSearchFields.Name) == ttBasicLanguageSearchFields.Name);
        }

        /// <summary>
        /// Finds every language matching a string query on predefined fields.
        /// </summary>
        /// <param name="query">The query string to search for.</param>
        /// <param name="fuzzySearch">True if a fuzzy search should be attempted, as in <see cref="FindSingle"/>.</param>
        /// <param name="searchedFields">Fields to conduct search on.</param>
        /// <returns>The languages whose searched fields equal the query; if there are none, those that
        /// equal the part of the query before its first underscore. Empty if nothing matches.</returns>
        public IEnumerable<IBasicLanguageInfo> FindAll(string query, bool fuzzySearch, ttBasicLanguageSearchFields searchedFields)
        {
            var exact = new List<IBasicLanguageInfo>();
            var fallback = new List<IBasicLanguageInfo>();
            if (string.IsNullOrEmpty(query))
            {
                return exact;
            }

            query = query.Trim();
            Regex r = new Regex(@"[]'[().]", RegexOptions.Singleline);
            Regex r2 = new Regex(@"[-\s_,]+", RegexOptions.Singleline);
            if (fuzzySearch)
            {
                query = r2.Replace(r.Replace(query, string.Empty), "_");
            }

            bool searchName = (searchedFields & ttBasicLanguageSearchFields.Name) == ttBasicLanguageSearchFields.Name;
            bool searchCode = (searchedFields & ttBasicLanguageSearchFields.Code) == ttBasicLanguageSearchFields.Code;
            if (!searchName && !searchCode)
            {
                searchName = true;
            }

            var parts = query.Split('_');
            string firstCode = parts.Length > 1 ? parts[0] : null;
            foreach (CatLanguageMapping mapping in _languages.Values)
            {
                var fields = new List<string>();
                if (searchName)
                {
                    fields.Add(mapping.Name);
                }
                if (searchCode)
                {
                    fields.Add(mapping.Code);
                }

                bool isExact = false;
                bool isFallback = false;
                foreach (string field in fields)
                {
                    if (string.IsNullOrEmpty(field))
                    {
                        continue;
                    }
                    string temp = fuzzySearch ? r2.Replace(r.Replace(field, string.Empty), "_") : field;
                    isExact |= string.Equals(temp, query, StringComparison.OrdinalIgnoreCase);
                    isFallback |= firstCode != null && string.Equals(temp, firstCode, StringComparison.OrdinalIgnoreCase);
                }

                if (!isExact && !isFallback)
                {
                    continue;
                }

                IBasicLanguageInfo info = mapping;
                if (_mappedProvider != null)
                {
                    info = !string.IsNullOrEmpty(mapping.MapsTo) ? _mappedProvider.GetInfo(mapping.MapsTo) : null;
                }
                if (info != null)
                {
                    (isExact ? exact : fallback).Add(info);
                }
            }

            return exact.Count > 0 ? exact : fallback;
        }

        /// <summary>
        /// Gets the mapping code for the specific language.
        /// </summary>
        /// <param name="code">Code of the language for which to return the mappign code.</param>
        /// <returns>Code mapping.</returns>
        public string GetMappingCode(string code)
        {
            if (code == null)
            {
                throw new ArgumentNullException("code");
            }

            if (code == string.Empty)
            {
                throw new ArgumentNullException("code");
            }

            CatLanguageMapping value;
            if (_languages != null)
            {
                if (_languages.TryGetValue(code, out value))
                {
                    // Unknown codes and entries without a target both give an empty string, never
                    // null.
                    return value.MapsTo ?? string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the code with the specified mapping code.
        /// </summary>
        /// <param name="mappingCode">The mapping code by which the code should be found.</param>
        /// <returns>Code mapping.</returns>
        public string GetCodeWithMapping(string mappingCode)
        {
            if (string.IsNullOrEmpty(mappingCode))
            {
                throw new ArgumentNullException("mappingCode");
            }

            if (_languages != null)
            {
                // find the code with this parameters
                var kvp = _languages.FirstOrDefault(kvp2 => kvp2.Value.MapsTo == mappingCode);
                // No match yields a default pair with a null key, which is how "not found" is
                // detected here.
                if (!kvp.Equals(default(KeyValuePair<string, CatLanguageMapping>)))
                {
                    return kvp.Value.Code;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads from XML resource.
        /// </summary>
        /// <param name="xmlResourceName">Name of the XML resource.</param>
        /// <param name="assembly">The assembly.</param>
        /// <returns>True if sucessfull.</returns>
        public bool ReadFromXmlResource(string xmlResourceName, Assembly assembly)
        {
            if (xmlResourceName == null)
            {
                throw new ArgumentNullException("xmlResourceName");
            }

            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            // Entries loaded earlier are discarded first, so a failed load leaves the provider
            // empty.
            _languages.Clear();

            // The resource name is always prefixed with "TME.", so the caller passes only the name
            // that follows it.
            Stream stream = assembly.GetManifestResourceStream("TME." + xmlResourceName);

            if (stream == null)
            {
                throw new InvalidOperationException("No resource loaded.");
            }

            CatLanguageMapping mapping = null;

            // The element path is tracked three levels deep, so "languages/language/code" can be
            // told apart from same-named elements elsewhere.
            var positions = new BreadCrumbs(3);
            var reader = XmlReader.Create(stream);
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        positions.GoForward(reader.Name.ToLowerInvariant());
                        // Each language element starts a fresh mapping, so fields never carry over
                        // from the previous entry.
                        if (positions.ToString() == "languages/language")
                        {
                            mapping = new CatLanguageMapping();
                        }

                        if (reader.IsEmptyElement)
                        {
                            positions.GoBack();
                        }

                        break;
                    case XmlNodeType.Text:
                        var content = reader.Value.Trim();
                        switch (positions.ToString())
                        {
                            case "languages/language/code":
                                if (mapping != null)
                                {
                                    mapping.Code = content;
                                }

                                break;
                            case "languages/language/name":
                                if (mapping != null)
                                {
                                    mapping.Name = content;
                                }

                                break;
                            case "languages/language/mapping":
                                if (mapping != null)
                                {
                                    mapping.MapsTo = content;
                                }

                                break;
                        }

                        break;
                    case XmlNodeType.EndElement:
                        positions.GoBack();
                        // Returning to "languages" means a language element has just closed, and
                        // only then is the mapping stored. A duplicate code makes Add throw.
                        if (positions.ToString() == "languages")
                        {
                            if (mapping != null && !string.IsNullOrEmpty(mapping.Code))
                            {
                                _languages.Add(mapping.Code, mapping);
                            }
                        }

                        break;
                }
            }

            reader.Close();

            // True only if at least one language with a non-empty code was read.
            return _languages.Count > 0;
        }

        private IBasicLanguageInfo FindLanguage(string query, bool fuzzySearch, bool searchCode, bool searchName)
        {
            if (string.IsNullOrEmpty(query))
            {
                return null;
            }

            // Trimming comes first, so surrounding spaces never reach the fuzzy step as
            // underscores.
            query = query.Trim();
            var useProvider = _mappedProvider != null;

            Regex r = null;
            Regex r2 = null;

            if (fuzzySearch)
            {
                // fuzzy search - no special characters, and spaces, dashes and underscores are equal.
                r = new Regex(@"[]'[().]", RegexOptions.Singleline | RegexOptions.Compiled);
                // A run of dashes, whitespace, underscores or commas becomes one underscore, so
                // "pt-BR", "pt BR" and "pt_BR" all compare equal.
                r2 = new Regex(@"[-\s_,]+", RegexOptions.Singleline | RegexOptions.Compiled);
                query = r.Replace(query, string.Empty);
                query = r2.Replace(query, "_");
            }

            var searchFields = new List<int>();
            if (searchName)
            {
                searchFields.Add(1);
            }

            if (searchCode)
            {
                searchFields.Add(2);
            }

            // With no field selected, the search falls back to the name.
            if (searchFields.Count == 0)
            {
                searchFields.Add(1);
            }

            string firstCode = null;
            IBasicLanguageInfo first = null;
            // For a query like "de_AT", the part before the first underscore, "de", is kept as a
            // fallback in case no exact match exists.
            var alternativeCode = query.Split('_');
            if (alternativeCode.Length > 1)
            {
                firstCode = alternativeCode[0];
            }

            string temp = null;
            foreach (CatLanguageMapping mapping in _languages.Values)
            {
                for (int i = 0; i < searchFields.Count; ++i)
                {
                    switch (searchFields[i])
                    {
                        case 1:
                            // name
                            temp = mapping.Name;
                            break;
                        case 2:
                            // code
                            temp = mapping.Code;
                            break;
                        default:
                            temp = string.Empty;
                            break;
                    }

                    // Null and empty fields are skipped, so Regex.Replace never sees null.
                    if (!string.IsNullOrEmpty(temp))
                    {
                        if (fuzzySearch)
                        {
                            temp = r.Replace(temp, string.Empty);
                            temp = r2.Replace(temp, "_");
                        }

                        // An exact match returns at once, ahead of any fallback found earlier.
                        if (string.Equals(temp, query, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!useProvider)
                            {
                            return mapping;
                            }
                            else
                            {
                                return !string.IsNullOrEmpty(mapping.MapsTo) ? _mappedProvider.GetInfo(mapping.MapsTo) : null;
                            }
                        }

                        // Only the first fallback match is kept. When the provider cannot resolve
                        // it, the slot stays empty and a later entry can still fill it.
                        if (firstCode != null && first == null && string.Equals(temp, firstCode, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!useProvider)
                            {
                                first = mapping;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(mapping.MapsTo))
                                {
                                    first = _mappedProvider.GetInfo(mapping.MapsTo);
                                }
                            }
                        }
                    }
                }
            }

            // The fallback is used only when no exact match was found; it is null otherwise.
            return first;
        }

        /// <summary>
        /// Mapping of an actual language ISO code to Across and SDL Trados Studio IATE codes.
        /// </summary>
        private class CatLanguageMapping : IBasicLanguageInfo
        {
            /// <summary>
            /// Gets or sets the code.
            /// </summary>
            /// <value>
            /// The code.
            /// </value>
            public string Code { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>
            /// The name.
            /// </value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the maps to.
            /// </summary>
            /// <value>
            /// The maps to.
            /// </value>
            public string MapsTo { get; set; }
        }
    }
}
