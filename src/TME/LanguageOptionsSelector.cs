/*
 * A WinForms user control for editing the options of one language. It offers a combo box of
 * morphology engine combinations and three option check boxes, and raises OptionsChanged when the
 * user changes any of them. Setting LanguageCode rebuilds the engine list, loads that language's
 * default check box values and re-runs layout. The public setters and the list rebuild raise the
 * _ignoreEvents flag, so changes made from code do not raise OptionsChanged. OnLayout stacks the
 * controls vertically and shrinks the control's height to fit the last visible check box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JaldeNia;
using JaldeNia.IO;
using JaldeNia.Morphology;
using JaldeNia.UI;

namespace TME;

/// <summary>
/// Allows to modify the options of the given language.
/// </summary>
public class LanguageOptionsSelector :UserControl
{
    string                   _langCode             = string.Empty;
    string                   _langName             = string.Empty;
    /// <summary>
    /// While true, the change handlers return early. Code that writes to the controls sets it first
    /// and clears it afterwards, so only user edits reach OptionsChanged.
    /// </summary>
    bool                     _ignoreEvents;
    /// <summary>
    /// OnEngineChanged compares the new selection with this value, so picking the already-selected
    /// engine again raises no event.
    /// </summary>
    MorphologyEngine         _lastSelectedEngine;

    IContainer               components;
    Label                    lblLanguageName;
    Label                    lblEngine;
    ComboBox                 cboEngine;
    CheckBox                 chkMorphAcronyms;
    CheckBox                 chkNoApplySuggestions;
    CheckBox                 chkNoExactHunspell;

    public event EventHandler<EventArgs> OptionsChanged;

    #region Public properties and events

    /// <summary>
    /// Code of the language whose options are editable in the control. 
    /// </summary>
    [Description("Code of the language whose options are editable in the control.")]
    [Category("Behavior")]
    [Browsable(false)]
    public string LanguageCode
    {
        get {return _langCode;}
        set
        {
            // The code is stored first because InitializeEngineList and OnLayout both read
            // _langCode.
            _langCode = value;
            InitializeEngineList();
            // The check boxes take the language defaults here without notifying listeners. The
            // caller can still overwrite them through the bool properties.
            _ignoreEvents = true;
            chkMorphAcronyms.Checked    = LanguageOptions.GetDefaultAcronymMorphing (_langCode);
            chkNoExactHunspell.Checked  = LanguageOptions.GetDefaultNoExactHunspell (_langCode);
            chkNoApplySuggestions.Checked = LanguageOptions.GetDefaultNoApplySuggestions (_langCode);
            _ignoreEvents = false;
            // Layout must run again because the visibility of chkNoExactHunspell depends on the
            // language code.
            PerformLayout();
        }
    }

    /// <summary>
    /// Name of the language displayed at the top of the control.
    /// </summary>
    [Description("Name of the language displayed at the top of the control.")]
    [Category("Behavior")]
    [Browsable(false)]
    public string LanguageName
    {
        get {return _langName;}
        set
        {
            _langName  = value;
            // A null name shows as an empty label, while the getter still returns null.
            lblLanguageName.Text = _langName ?? string.Empty;
            PerformLayout();
        }
    }

    /// <summary>
    /// Selected morphology engines.
    /// </summary>
    public MorphologyEngine MorphologyEngines
    {
        // Item data holds the integer value of the engine flags, so the cast restores the flag
        // combination built in AddEngineToList.
        get {return (MorphologyEngine)ListHelpers.GetSelectedItemData(cboEngine);}
        set
        {
            try
            {
                _ignoreEvents = true;
                // Storing the value in _lastSelectedEngine as well keeps the next user selection
                // of the same engine from counting as a change.
                ListHelpers.SelectItemByItemData(cboEngine, (int)value);
                _lastSelectedEngine = value;
            }
            finally {_ignoreEvents = false;}
        }
    }

    /// <summary>
    /// Do acronyms have word forms.
    /// </summary>
    public bool AcronymMorphing
    {
        get {return chkMorphAcronyms.Checked;}
        set
        {
            // These three setters clear the flag without a finally block. An exception while
            // setting Checked would leave events suppressed.
            _ignoreEvents = true;
            chkMorphAcronyms.Checked = value;
            _ignoreEvents = false;
        }
    }

    /// <summary>
    /// Do not use exact word matching in Hunspell suggestions.
    /// </summary>
    public bool NoExactHunspell
    {
        get {return chkNoExactHunspell.Checked;}
        set
        {
            _ignoreEvents = true;
            chkNoExactHunspell.Checked = value;
            _ignoreEvents = false;
        }
    }

    /// <summary>
    /// Do not automatically use the first suggestion.
    /// </summary>
    public bool NoApplySuggestions
    {
        get {return chkNoApplySuggestions.Checked;}
        set
        {
            _ignoreEvents = true;
            chkNoApplySuggestions.Checked = value;
            _ignoreEvents = false;
        }
    }

    #endregion

    #region Constructor

    public LanguageOptionsSelector()
    {
        InitializeComponent();
        LocalizeUi();

        // Allow the outher control to handle mouse wheel
        cboEngine.MouseWheel += (sender,args) =>
        {
            // The wheel event is passed on only when the direct parent implements IMouseable.
            // Otherwise nothing is forwarded.
            var mouseable = Parent as IMouseable;
            mouseable?.DoMouseWheel(args);
        };

        // The handlers are attached after InitializeComponent, so the designer's initial values
        // raise no events.
        chkMorphAcronyms.CheckedChanged    += OnCheckboxChanged;
        chkNoApplySuggestions.CheckedChanged += OnCheckboxChanged;
        chkNoExactHunspell.CheckedChanged  += OnCheckboxChanged;
        cboEngine.SelectedIndexChanged     += OnEngineChanged;

        // A new bold font is derived from the control's font. OnFontChanged repeats this so the
        // header follows later font changes.
        lblLanguageName.Font = new Font(Font,FontStyle.Bold);
    }

    protected virtual void OnOptionsChanged(EventArgs e)
    {
        OptionsChanged?.Invoke(this,e);
    }

    #endregion

    #region Protected and private methods

    void LocalizeUi()
    {
        lblEngine.Text                = Properties.Resources.LanguageOptionsSelector_Engine_Label;
        chkMorphAcronyms.Text         = Properties.Resources.LanguageOptionsSelector_AcronymMorphing_Label;
        chkNoApplySuggestions.Text    = Properties.Resources.LanguageOptionsSelector_NoApplySuggestions_Label;
        chkNoExactHunspell.Text       = Properties.Resources.LanguageOptionsSelector_NoExactHunspell_Label;
    }

    /// <summary>
    /// Rebuilds the engine choices for _langCode, ordered from the fullest combination to single
    /// engines. With both local flags set, a Morpher language that is not morphology-enabled lists
    /// Morpher+OpenAI, Morpher, OpenAI and None. An enabled non-Morpher language lists
    /// Hunspell+OpenAI, OpenAI and Hunspell.
    /// </summary>
    void InitializeEngineList()
    {
        bool morphDefault            = true;
        try
        {
            // Suppression covers the Clear and reselect steps below, because both can fire
            // SelectedIndexChanged.
            _ignoreEvents                = true;

            // Remember current selection
            var selected                 = ListHelpers.GetSelectedItemData(cboEngine, -1);

            // Initialize list
            cboEngine.Items.Clear();
            // Whether the language is a Morpher language controls which Morpher combinations are
            // added, and whether it is morphology-enabled controls the Hunspell ones.
            var isMorpherLanguage        = LanguageOptions.IsMorpherLanguage(_langCode);
            LanguageOptions.IsMorpherLanguageDefault(_langCode);
            var isEnabledLanguage        = AppHelpers.IsMorphologyEnabledLanguageCode(_langCode);
            bool offerOpenAi             = true;

            // Add item to list, based on language
            if( morphDefault && isMorpherLanguage && isEnabledLanguage)
            {
                AddEngineToList(MorphologyEngine.Hunspell | MorphologyEngine.Morpher | MorphologyEngine.OpenAI);
            }
            if( offerOpenAi && isMorpherLanguage)
            {
                AddEngineToList(MorphologyEngine.Morpher | MorphologyEngine.OpenAI);
            }
            if( isMorpherLanguage && isEnabledLanguage)
            {
                AddEngineToList(MorphologyEngine.Hunspell | MorphologyEngine.Morpher);
            }
            if( isMorpherLanguage)
            {
                AddEngineToList(MorphologyEngine.Morpher);
            }

            if( offerOpenAi && isEnabledLanguage)
            {
                AddEngineToList(MorphologyEngine.Hunspell | MorphologyEngine.OpenAI);
            }
            if( offerOpenAi)
            {
                AddEngineToList(MorphologyEngine.OpenAI);
            }

            if (isEnabledLanguage)
            {
                AddEngineToList(MorphologyEngine.Hunspell);
            }
            if (!isEnabledLanguage)
            {
                AddEngineToList(MorphologyEngine.None);
            }

            // If selection is undefined, select the default
            if( selected == -1)
            {
                // Only no selection (-1) falls back to the language default; an explicit None (0)
                // is kept.
                selected = (int)LanguageOptions.GetDefaultMorphologyEngines(_langCode);
            }
            // The earlier selection is passed back by its flag value. After a language change it
            // may no longer be in the list.
            ListHelpers.SelectItemByItemData(cboEngine,selected,true);

            // Set the width of drop-down list
            ListHelpers.CorrectDropDownWidth(cboEngine);

            // Remember the selected engines
            _lastSelectedEngine = MorphologyEngines;
        }
        finally {_ignoreEvents = false;}
    }

    string GetEngineString(MorphologyEngine engine)
    {
        // Multiple flags are joined with " + " to form the combo box text.
        return LanguageOptions.MorphologyEngineToString(engine," + ",true);
    }

    void AddEngineToList(MorphologyEngine engine)
    {
        // The item stores the engines as an integer so the MorphologyEngines property can map the
        // selection back to flags.
        cboEngine.Items.Add(new ListItem(GetEngineString(engine),(int)engine));
    }

    void OnEngineChanged(object sender, EventArgs e)
    {
        // Programmatic changes are filtered out here. The comparison below also drops repeats of
        // the same engine combination.
        if( _ignoreEvents) return;

        var selected = MorphologyEngines;
        if( _lastSelectedEngine != selected)
        {
            _lastSelectedEngine = selected;

            OnOptionsChanged(EventArgs.Empty);
        } // if( _lastSelectedEngines != selected)
    }

    void OnCheckboxChanged(object sender, EventArgs e)
    {
        // Any check box edit notifies listeners. The handler does not look at which box changed or
        // what its new value is.
        if( _ignoreEvents) return;

        OnOptionsChanged(EventArgs.Empty);
    }

    /// <summary>
    /// The list is rebuilt on load as well. This keeps any selection made earlier and fills the
    /// list when LanguageCode was never set.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        InitializeEngineList();

        base.OnLoad(e);
    }

    #endregion
    #region Layout

    //------------------------------------------------------------------
    protected override void OnFontChanged(EventArgs e)
    {
        lblLanguageName.Font = new Font(Font,FontStyle.Bold);

        base.OnFontChanged(e);
    }
    //------------------------------------------------------------------
    protected override void OnLayout(LayoutEventArgs e)
    {
        // The header height comes from measuring its current text and font plus padding, while its
        // width spans the whole control.
        var languageSize     = TextRenderer.MeasureText(lblLanguageName.Text,lblLanguageName.Font);

        lblLanguageName.Location  = new Point(0,2);
        lblLanguageName.AutoSize  = false;
        lblLanguageName.Size      = new Size(ClientSize.Width,
                                             languageSize.Height + lblLanguageName.Padding.Vertical);

        lblEngine.Location   = new Point(4,lblLanguageName.Bottom + lblLanguageName.Margin.Bottom + lblEngine.Margin.Top + 8);
        // The engine label may use at most half of the remaining width. For a 446-pixel client
        // width this gives (446 - 4 - 4) / 2 = 219.
        lblEngine.MaximumSize = new Size((ClientSize.Width - lblEngine.Left - 4) / 2, 0);

        cboEngine.Location   = new Point(lblEngine.Right + lblEngine.Margin.Right + cboEngine.Margin.Left,lblEngine.Top);
        // The combo box fills the rest of the row up to a 4-pixel right inset.
        cboEngine.Width      = ClientSize.Width - cboEngine.Left - 4;

        // The check boxes start below whichever of the label or the combo box reaches lower, since
        // a wrapped label can be taller than the combo box.
        var bottomControl    = ControlLayoutHelpers.GetBottomMostControl(new List<Control>{lblEngine,cboEngine});

        chkMorphAcronyms.Location = new Point(4,bottomControl.Bottom + bottomControl.Margin.Bottom + chkMorphAcronyms.Margin.Top + 4);
        // Each check box may wrap within the client width minus 4-pixel insets on both sides, for
        // example 438 pixels at a width of 446.
        ControlLayoutHelpers.AutosizeMultilineCheckbox(chkMorphAcronyms,ClientSize.Width - 4 - 4);

        chkNoApplySuggestions.Location = new Point(4,chkMorphAcronyms.Bottom + chkMorphAcronyms.Margin.Bottom + chkNoApplySuggestions.Margin.Top + 4);
        ControlLayoutHelpers.AutosizeMultilineCheckbox(chkNoApplySuggestions,ClientSize.Width - 4 - 4);

        chkNoExactHunspell.Location = new Point(4,chkNoApplySuggestions.Bottom + chkNoApplySuggestions.Margin.Bottom + chkNoExactHunspell.Margin.Top + 4);
        ControlLayoutHelpers.AutosizeMultilineCheckbox(chkNoExactHunspell,ClientSize.Width - 4 - 4);
        // The Hunspell option is shown only for morphology-enabled languages and is hidden while
        // no code is set.
        var noExactVisible = _langCode != null &&
                             AppHelpers.IsMorphologyEnabledLanguageCode(_langCode);
        chkNoExactHunspell.Visible = noExactVisible;

        // The control's height ends at the last visible check box, so hiding the Hunspell option
        // shrinks the control.
        var controlBottom    = noExactVisible ?
                                chkNoExactHunspell.Bottom + chkNoExactHunspell.Margin.Bottom :
                                chkNoApplySuggestions.Bottom + chkNoApplySuggestions.Margin.Bottom;

        ClientSize = new Size(ClientSize.Width,controlBottom + 2);

        base.OnLayout(e);
    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Only the components container is disposed here. The child controls are disposed through the
    /// base class.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if( disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The positions and sizes set here are only initial values. OnLayout recomputes them and
    /// LocalizeUi replaces the texts.
    /// </summary>
    void InitializeComponent()
    {
        lblLanguageName       = new Label();
        lblEngine             = new Label();
        cboEngine             = new ComboBox();
        chkMorphAcronyms      = new CheckBox();
        chkNoApplySuggestions = new CheckBox();
        chkNoExactHunspell    = new CheckBox();
        SuspendLayout();
        // 
        // lblLanguageName
        // 
        lblLanguageName.AutoEllipsis = true;
        lblLanguageName.AutoSize     = true;
        lblLanguageName.BackColor    = SystemColors.Info;
        lblLanguageName.ForeColor    = SystemColors.WindowText;
        lblLanguageName.Location     = new Point(0, 0);
        lblLanguageName.Name         = "lblLanguageName";
        lblLanguageName.Padding      = new Padding(2);
        lblLanguageName.Size         = new Size(142, 29);
        lblLanguageName.TabIndex     = 0;
        lblLanguageName.Text         = "Language name";
        // 
        // lblEngine
        // 
        lblEngine.AutoSize = true;
        lblEngine.Location = new Point(4, 27);
        lblEngine.Name     = "lblEngine";
        lblEngine.Size     = new Size(174, 25);
        lblEngine.TabIndex = 1;
        lblEngine.Text     = "Morphology Engine:";
        // 
        // cboEngine
        // 
        cboEngine.DropDownStyle     = ComboBoxStyle.DropDownList;
        cboEngine.FormattingEnabled = true;
        cboEngine.Location          = new Point(195, 27);
        cboEngine.Name              = "cboEngine";
        cboEngine.Size              = new Size(233, 33);
        cboEngine.TabIndex          = 2;
        // 
        // chkMorphAcronyms
        // 
        chkMorphAcronyms.AutoEllipsis            = true;
        chkMorphAcronyms.Location                = new Point(4, 66);
        chkMorphAcronyms.Name                    = "chkMorphAcronyms";
        chkMorphAcronyms.Size                    = new Size(410, 32);
        chkMorphAcronyms.TabIndex                = 3;
        chkMorphAcronyms.Text                    = "Most acronyms have word forms (e.g., EU's, URLs)";
        chkMorphAcronyms.UseVisualStyleBackColor = true;
        // 
        // chkNoApplySuggestions
        // 
        chkNoApplySuggestions.Location                = new Point(4, 105);
        chkNoApplySuggestions.Name                    = "chkNoApplySuggestions";
        chkNoApplySuggestions.Size                    = new Size(410, 29);
        chkNoApplySuggestions.TabIndex                = 4;
        chkNoApplySuggestions.Text                    = "Do not automatically apply the best morphology suggestion to terms with default morphology pattern";
        chkNoApplySuggestions.UseVisualStyleBackColor = true;
        // 
        // chkNoExactHunspell
        // 
        chkNoExactHunspell.Location                = new Point(4, 140);
        chkNoExactHunspell.Name                    = "chkNoExactHunspell";
        chkNoExactHunspell.Size                    = new Size(400, 30);
        chkNoExactHunspell.TabIndex                = 5;
        chkNoExactHunspell.Text                    = "Do not use exact matching in words in Hunspell suggestions";
        chkNoExactHunspell.UseVisualStyleBackColor = true;
        // 
        // LanguageOptionsSelector
        // 
        AutoScaleMode = AutoScaleMode.Inherit;
        Controls.Add(chkNoExactHunspell);
        Controls.Add(chkNoApplySuggestions);
        Controls.Add(chkMorphAcronyms);
        Controls.Add(cboEngine);
        Controls.Add(lblEngine);
        Controls.Add(lblLanguageName);
        Name = "LanguageOptionsSelector";
        Size = new Size(446, 173);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
