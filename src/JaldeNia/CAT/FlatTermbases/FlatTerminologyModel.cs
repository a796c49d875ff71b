/*
 * An in-memory model for a flat terminology base. Column descriptors pair a non-null name and a
 * non-negative index with a field type at the entry, language or term level. A language column set
 * joins a language to its language-level columns and to one or more term column sets. Each entry
 * holds its entry-level values, a lazily created case-insensitive extra-data dictionary and a
 * fixed array of per-language levels. Each level holds a definition and a list of alternative
 * terms. InitLanguageInfos must run before GetLanguageLevel returns anything, and the ToString
 * overrides nest into a readable dump of one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaldeNia.CAT.FlatTermbases
{
    /// <summary>
    /// Describes one column holding a language-level field: its header name, its position and the
    /// kind of field it carries.
    /// </summary>
    public class FlatTbLanguageColumn
    {
        #region Public Properties
        /// <summary>
        /// The setter rejects null and the field starts as an empty string, so readers never see
        /// null here.
        /// </summary>
        public string Name 
        {
            get { return _name; }
            set 
            {
                if (value == null) throw new ArgumentNullException("value");
                _name = value;
            }
        }

        /// <summary>
        /// A negative value is rejected with ArgumentNullException rather than
        /// ArgumentOutOfRangeException, so a caller catching by exception type must catch that one.
        /// </summary>
        public Int32 Index
        {
            get { return _index; }
            set
            {
                if (value < 0) throw new ArgumentNullException("value");
                _index = value;
            }
        }

        /// <summary>
        /// Not validated; until it is set it holds the enum's default value.
        /// </summary>
        public FlatTbLanguageFieldType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        #endregion
        #region Private Fields
        private string _name = String.Empty;
        private FlatTbLanguageFieldType _type;
        private Int32 _index;
        #endregion
    }

    /// <summary>
    /// Same shape and checks as FlatTbLanguageColumn, but typed by entry-level field kinds.
    /// </summary>
    public class FlatTbEntryColumn
    {
        #region Public Properties
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                _name = value;
            }
        }

        public Int32 Index
        {
            get { return _index; }
            set
            {
                if (value < 0) throw new ArgumentNullException("value");
                _index = value;
            }
        }

        public FlatTbEntryFieldType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        #endregion
        #region Private Fields
        private string _name = String.Empty;
        private FlatTbEntryFieldType _type;
        private Int32 _index;
        #endregion
    }

    /// <summary>
    /// Same shape and checks as the other column types, but typed by term-level field kinds.
    /// </summary>
    public class FlatTbTermColumn
    {
        #region Public Properties
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null) throw new ArgumentNullException("value");
                _name = value;
            }
        }

        public Int32 Index
        {
            get { return _index; }
            set
            {
                if (value < 0) throw new ArgumentNullException("value");
                _index = value;
            }
        }

        public FlatTbTermFieldType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        #endregion
        #region Private Fields
        private string _name = String.Empty;
        private FlatTbTermFieldType _type;
        private Int32 _index;
        #endregion
    }

    /// <summary>
    /// Collects the columns that together describe one term alternative.
    /// </summary>
    public class FlatTbTermColumnSet
    {
        #region Public Methods
        /// <summary>
        /// The initializer runs the property setters before Add, so a null name or a negative index
        /// throws and leaves the list unchanged. Duplicate types or indexes are not checked.
        /// </summary>
        public void AddTermColumn(FlatTbTermFieldType type, Int32 index, string name)
        {
            _columns.Add(new FlatTbTermColumn()
            {
                Type = type,
                Index = index,
                Name = name
            });
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the live list itself, so a caller that adds or removes items changes this set
        /// directly.
        /// </summary>
        public List<FlatTbTermColumn> TermColumns
        {
            get { return _columns; }
        }

        #endregion
        #region Private Fields
        private List<FlatTbTermColumn> _columns = new List<FlatTbTermColumn>();
        #endregion
    }

    /// <summary>
    /// Binds one language to the columns read at language level and to a set of term columns for
    /// each term alternative.
    /// </summary>
    public class FlatTbLanguageColumnSet
    {
        #region Public Properties
        /// <summary>
        /// The setter rejects null, but the getter returns null until the first assignment, because
        /// the field has no initial value.
        /// </summary>
        public FlatTbLanguage Language
        {
            get { return _lang; }
            set 
            {
                if (value == null) throw new ArgumentNullException("value");
                _lang = value; 
            }
        }

        public List<FlatTbLanguageColumn> LanguageLevelColumns 
        {
            get { return _languageColumns; }
        }

        public List<FlatTbTermColumnSet> TermColumnSets
        {
            get { return _termColumnSets; }
        }

        #endregion
        #region Private Fields
        private FlatTbLanguage _lang;
        private List<FlatTbLanguageColumn> _languageColumns = new List<FlatTbLanguageColumn>();
        private List<FlatTbTermColumnSet> _termColumnSets = new List<FlatTbTermColumnSet>();
        #endregion
    }

    /// <summary>
    /// A language identified by a display name and a code; neither can be set to null, and both
    /// default to empty strings.
    /// </summary>
    public class FlatTbLanguage
    {
        #region Public Properties
        public string Name
        {
            get { return _name; }
            set 
            {
                if (value == null) throw new ArgumentNullException("value");
                _name = value;
            }
        }

        public string Code
        {
            get { return _code; }
            set 
            {
                if (value == null) throw new ArgumentNullException("value");
                _code = value;
            }
        }

        #endregion
        #region Private Fields
        private string _name = String.Empty;
        private string _code = String.Empty;
        #endregion
    }

    /// <summary>
    /// Holds one entry's data for a single language: an optional definition and any number of
    /// alternative terms.
    /// </summary>
    public class FlatTbEntryLanguageLevel
    {
        #region Public Properties
        public Object Definition
        {
            get { return _definition; }
            set { _definition = value; }
        }

        /// <summary>
        /// Read-only reference to a live list; terms are added by mutating it.
        /// </summary>
        public List<FlatTbTerm> TermAlternatives
        {
            get { return _termAlternatives; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// A definition line is written only when Definition is non-null, followed by one indented
        /// line per term, with the term's own ToString. For example, Definition "x" and one term
        /// "a" give "Definition='x'." and then "   Term[0]='a', …" each ending in a newline. With
        /// neither, the result is an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Definition != null)
            {
                sb.Append(String.Format("Definition='{0}'.", Definition));
                sb.AppendLine();
            }
            if (_termAlternatives.Count > 0)
            {
                for (int i = 0; i < _termAlternatives.Count; i++)
                {
                    sb.Append(String.Format("   Term[{0}]={1}", i, _termAlternatives[i].ToString()));
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Private Fields
        private Object _definition;
        private List<FlatTbTerm> _termAlternatives = new List<FlatTbTerm>();
        #endregion
    }

    /// <summary>
    /// One terminology entry: entry-wide values typed as Object, arbitrary extra values by key, and
    /// one language level per slot created by InitLanguageInfos.
    /// </summary>
    public class FlatTbEntry
    {
        #region Internal Methods
        /// <summary>
        /// Returns null instead of throwing, both before InitLanguageInfos has run and for an
        /// out-of-range index. After InitLanguageInfos(3), indexes 0 to 2 return levels, while 3
        /// and -1 return null.
        /// </summary>
        internal FlatTbEntryLanguageLevel GetLanguageLevel(int index)
        {
            if (_langLevels == null) return null;
            if (index < 0 || index >= _langLevels.Length) return null;
            return _langLevels[index];
        }

        /// <summary>
        /// Replaces any earlier array, discarding levels already filled, and puts a fresh empty
        /// level in every slot, so an in-range GetLanguageLevel never returns null. A zero or
        /// negative count throws ArgumentNullException.
        /// </summary>
        internal void InitLanguageInfos(int count)
        {
            if (count <= 0) throw new ArgumentNullException("count");
            _langLevels = new FlatTbEntryLanguageLevel[count];
            for (int i = 0; i < count; i++)
            {
                _langLevels[i] = new FlatTbEntryLanguageLevel();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Entry values are typed as Object, so any value can be stored; ToString prints them
        /// through String.Format.
        /// </summary>
        public Object Id 
        {
            get { return _id; }
            set { _id = value; }
        }

        public Object Subject 
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public Object Domain 
        {
            get { return _domain; }
            set { _domain = value; }
        }

        public Object Client 
        {
            get { return _client; }
            set { _client = value; }
        }

        public Object Project
        {
            get { return _project; }
            set { _project = value; }
        }

        public Object CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        public Object CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        public Object ModificationDate
        {
            get { return _modificationDate; }
            set { _modificationDate = value; }
        }

        public Object ModifiedBy
        {
            get { return _modifiedBy; }
            set { _modifiedBy = value; }
        }

        public Object Note
        {
            get { return _note; }
            set { _note = value; }
        }

        public Object Definition
        {
            get { return _definition; }
            set { _definition = value; }
        }

        public Object Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public Object Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public Object ImageCaption
        {
            get { return _imageCaption; }
            set { _imageCaption = value; }
        }

        /// <summary>
        /// Stays null until SetExtraData first creates the dictionary, so callers reading this
        /// property must check for null.
        /// </summary>
        public Dictionary<String, Object> ExtraData
        {
            get { return _extraData; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Writes each non-null entry field as Name='value'. The needsSeparator flag puts ", " only
        /// between fields, never before the first. Definition and Url are not printed. For example,
        /// Id 5 and Client "c" with all else null give "Id='5', Client='c'".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Boolean needsSeparator = false;
            if (this.Id != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("Id='{0}'", this.Id));
            }
            if (this.Project != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("Project='{0}'", this.Project));
            }
            if (this.Client != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("Client='{0}'", this.Client));
            }
            if (this.Domain != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("Domain='{0}'", this.Domain));
            }
            if (this.Subject != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("Subject='{0}'", this.Subject));
            }
            if (this.CreationDate != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("CreationDate='{0}'", this.CreationDate));
            }
            if (this.CreatedBy != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("CreatedBy='{0}'", this.CreatedBy));
            }
            if (this.ModificationDate != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("ModificationDate='{0}'", this.ModificationDate));
            }
            if (this.ModifiedBy != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("ModifiedBy='{0}'", this.ModifiedBy));
            }
            if (this.Note != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("Note='{0}'", this.Note));
            }
            if (this.Image != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("Image='{0}'", this.Image));
            }
            if (this.ImageCaption != null)
            {
                if (needsSeparator) sb.Append(", ");
                else needsSeparator = true;
                sb.Append(String.Format("ImageCaption='{0}'", this.ImageCaption));
            }
            // This newline is added even when no field was printed, so an entry with no
            // entry-level values starts with an empty line.
            sb.AppendLine();
            if (this._extraData != null && this._extraData.Count > 0)
            {
                // String.Format renders a null value as an empty string, so a key stored with null
                // appears as key=''.
                var kvpStrings = this._extraData.Select(delegate (KeyValuePair<String, Object> kvp) { return String.Format("{0}='{1}'", kvp.Key, kvp.Value); });
                sb.Append(String.Format("Extra data: {0}", String.Join(", ", kvpStrings)));
                sb.AppendLine();
            }
            // Each level is headed by its array position; the level's own ToString supplies the
            // line breaks after its content.
            if (this._langLevels != null && this._langLevels.Length > 0)
            {
                for (int i = 0; i < this._langLevels.Length; i++)
                {
                    sb.Append(String.Format("Language [{0}]", i));
                    sb.AppendLine();
                    sb.Append(_langLevels[i].ToString());
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Extra Data Methods

        /// <summary>
        /// Creates the dictionary on first use with an invariant-culture, case-insensitive
        /// comparer, so "Key" and "KEY" share one slot. An existing key has its value overwritten
        /// rather than causing a duplicate-key exception. A null value is stored as given.
        /// </summary>
        public void SetExtraData(string key, Object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            if (this._extraData == null)
            {
                this._extraData = new Dictionary<string, Object>(StringComparer.InvariantCultureIgnoreCase);
            }
            if (this._extraData.ContainsKey(key)) this._extraData[key] = value;
            else this._extraData.Add(key, value);
        }

        /// <summary>
        /// Returns null both for a missing key and for a key stored with null, so the two cannot be
        /// told apart here. A null key returns null while no dictionary exists, but throws
        /// ArgumentNullException from TryGetValue once one does.
        /// </summary>
        public Object GetExtraData(string key)
        {
            if (this._extraData == null) return null;
            Object data;
            if (this._extraData.TryGetValue(key, out data)) return data;
            return null;
        }
        #endregion

        #region Private Fields
        private Object _id;
        private Object _subject;
        private Object _domain;
        private Object _client;
        private Object _project;
        private Object _creationDate;
        private Object _createdBy;
        private Object _modificationDate;
        private Object _modifiedBy;
        private Object _note;
        private Object _definition;
        private Object _url;
        private Object _image;
        private Object _imageCaption;
        /// <summary>
        /// Null until InitLanguageInfos runs; its length fixes how many language levels the entry
        /// has.
        /// </summary>
        private FlatTbEntryLanguageLevel[] _langLevels;
        /// <summary>
        /// Created lazily by SetExtraData with a case-insensitive comparer.
        /// </summary>
        private Dictionary<string, Object> _extraData;
        #endregion
    }

    /// <summary>
    /// One term in one language, with its text, flags, grammatical attributes and audit values.
    /// </summary>
    public class FlatTbTerm
    {
        #region Public Properties
        /// <summary>
        /// Null may be stored, but the getter turns it into an empty string, so readers always get
        /// a non-null string.
        /// </summary>
        public string Text 
        {
            get { return _text ?? String.Empty; }
            set { _text = value; }
        }

        public Object Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public Object Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Forbidden and Preferred are separate flags, and nothing stops both from being true.
        /// </summary>
        public Boolean Forbidden
        {
            get { return _forbidden; }
            set { _forbidden = value; }
        }

        public Boolean Preferred
        {
            get { return _preferred; }
            set { _preferred = value; }
        }

        public FlatTbMatchingMode MatchingMode
        {
            get { return _matchingMode; }
            set { _matchingMode = value; }
        }

        public FlatTbCaseSensitivity CaseSensitivity
        {
            get { return _case; }
            set { _case = value; }
        }

        public Object Note
        {
            get { return _note; }
            set { _note = value; }
        }

        public Object Example
        {
            get { return _example; }
            set { _example = value; }
        }

        public Object CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        public Object CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        public Object ModifiedBy
        {
            get { return _modifiedBy; }
            set { _modifiedBy = value; }
        }

        public Object ModificationDate
        {
            get { return _modificationDate; }
            set { _modificationDate = value; }
        }

        public FlatTbGenderType Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        public FlatTbNumberType Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public FlatTbPosType PartOfSpeech
        {
            get { return _posType; }
            set { _posType = value; }
        }

        public Object Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public Object ShortTranslation
        {
            get { return _shortTranslation; }
            set { _shortTranslation = value; }
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// The quoted text always comes first. MatchingMode and Case are always printed by enum
        /// name, even at their default values. Gender, Number and PartOfSpeech are skipped when
        /// None, and the Object-typed fields are skipped when null. For example, text "abc" with
        /// only Preferred set gives "'abc', Preferred=Yes, MatchingMode=…, Case=…".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(String.Format("'{0}'", this.Text));
            if (this.Id != null)
                sb.Append(String.Format(", Id='{0}'", this.Id));
            if (this.Status != null) 
                sb.Append(String.Format(", Status='{0}'", this.Status));
            if (this.Forbidden) sb.Append(", Forbidden=Yes");
            if (this.Preferred) sb.Append(", Preferred=Yes");
            sb.Append(String.Format(", MatchingMode={0}", this.MatchingMode));
            sb.Append(String.Format(", Case={0}", this.CaseSensitivity));
            if (this.Note != null)
                sb.Append(String.Format(", Note='{0}'", this.Note));
            if (this.Example != null)
                sb.Append(String.Format(", Example='{0}'", this.Example));
            if (this.CreationDate != null)
                sb.Append(String.Format(", CreationDate='{0}'", this.CreationDate));
            if (this.CreatedBy != null)
                sb.Append(String.Format(", CreatedBy='{0}'", this.CreatedBy));
            if (this.ModificationDate != null)
                sb.Append(String.Format(", ModificationDate='{0}'", this.ModificationDate));
            if (this.ModifiedBy != null)
                sb.Append(String.Format(", ModifiedBy='{0}'", this.ModifiedBy));
            if (this.Gender != FlatTbGenderType.None)
                sb.Append(String.Format(", Gender={0}", this.Gender));
            if (this.Number != FlatTbNumberType.None)
                sb.Append(String.Format(", Number={0}", this.Number));
            if (this.PartOfSpeech != FlatTbPosType.None)
                sb.Append(String.Format(", PartOfSpeech={0}", this.PartOfSpeech));
            if (this.ShortTranslation != null)
                sb.Append(String.Format(", ShortTranslation='{0}'", this.ShortTranslation));
            if (this.Type != null)
                sb.Append(String.Format(", Type='{0}'", this.Type));
            return sb.ToString();
        }
        #endregion

        #region Private Fields
        private string _text;
        private Object _id;
        private Object _status;
        private Boolean _forbidden;
        private Boolean _preferred;        
        private FlatTbMatchingMode _matchingMode;
        private FlatTbCaseSensitivity _case;
        private Object _note;
        private Object _example;
        private Object _createdBy;
        private Object _creationDate;
        private Object _modifiedBy;
        private Object _modificationDate;
        private FlatTbGenderType _gender;
        private FlatTbNumberType _number;
        private FlatTbPosType _posType;
        private Object _type;
        private Object _shortTranslation;
        #endregion
    }

    /// <summary>
    /// Exception that carries an error code alongside its message and optional inner exception.
    /// </summary>
    public class FreeFormatExcelFlatTbException : Exception
    {
        #region Ctors
        /// <summary>
        /// Leaves Code at the enum's default value, because no code is supplied.
        /// </summary>
        public FreeFormatExcelFlatTbException()
            : base()
        {
        }
        
        public FreeFormatExcelFlatTbException(string message, FreeFormatExcelFlatTbErrorCode errorCode)
            : base(message)
        {
            _errorCode = errorCode;
        }

        public FreeFormatExcelFlatTbException(string message, Exception inner, FreeFormatExcelFlatTbErrorCode errorCode)
            : base(message, inner)
        {
            _errorCode = errorCode;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Read-only; fixed by the constructor that created the exception.
        /// </summary>
        public FreeFormatExcelFlatTbErrorCode Code 
        {
            get { return _errorCode; }
        }
        #endregion

        #region Private Fields
        private FreeFormatExcelFlatTbErrorCode _errorCode;
        #endregion
    }
}
