/*
 * Pairs display text with an integer value and two optional strings, so one object can show as its
 * text and also carry data for the selected entry.
 */
using System.Windows.Forms;

namespace JaldeNia.UI
{
    public class ListItem
    {
        #region Fields

        string _text = string.Empty;
        int _itemData = 0;

        #endregion


        #region Constructors

        /// <summary>
        /// Text starts empty, ItemData starts at zero, and both extra strings start null.
        /// </summary>
        public ListItem()
        { 
        }

        public ListItem(string text)
        {
            _text = text;
        }

        public ListItem(string text, int itemData) : this(text)
        {
            _itemData = itemData;
        }

        public ListItem(string text, int itemData, string? extraData1) : this(text, itemData)
        {
            this.ExtraData1 = extraData1;
        }

        /// <summary>
        /// Chains to the two-argument constructor and sets both extra strings itself, so passing
        /// null leaves either one null.
        /// </summary>
        public ListItem(string text, int itemData, string? extraData1, string? extraData2) : this(text, itemData)
        {
            this.ExtraData1 = extraData1;
            this.ExtraData2 = extraData2;
        }

        #endregion


        #region Properties

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public int ItemData
        {
            get
            {
                return _itemData;
            }
            set
            {
                _itemData = value;
            }
        }

        public string? ExtraData1 { get; set; }

        public string? ExtraData2 { get; set; }

        #endregion


        #region Overrides

        /// <summary>
        /// Bound to automatically render as text.
        /// </summary>
        public override string ToString()
        {
            // Returns the field as stored, so a null assigned through Text or a constructor comes
            // back as null.
            return _text;
        }

        #endregion
    }
}
