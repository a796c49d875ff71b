namespace TME
{
    partial class MainWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
         protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUpdateTermbase = new System.Windows.Forms.ToolStripButton();
            this.toolStripSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonApply = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLoadSuggestions = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonEditTerm = new System.Windows.Forms.ToolStripButton();
            this.toolStripSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonConfig = new System.Windows.Forms.ToolStripButton();
            this.toolStripSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectNew = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectOpenRecent = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectClose = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuProjectSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuProjectDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuProjectUpdateTermbase = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuProjectExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditApplyPatterns = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditLoadPatterns = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditDoNotUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuEditModifyTerm = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuEditPreferences = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpWebsite = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpOnlineDocs = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuHelpRegister = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpDeactivate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpTroubleshoot = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuHelpCheckUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.imgListFlags = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusPanelChanges = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusPanelChangedTermCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusPanelCompleteTermCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.ctlGrid = new TenTec.Windows.iGridLib.iGrid();
            this.gridContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuContextApplyPatterns = new System.Windows.Forms.ToolStripMenuItem();
            this.menuContextDoNotUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.iGrid1DefaultCellStyle = new TenTec.Windows.iGridLib.iGCellStyle();
            this.iGrid1DefaultColHdrStyle = new TenTec.Windows.iGridLib.iGColHdrStyle();
            this.imgListSmallIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lblSelectRow = new System.Windows.Forms.Label();
            this.pnlSelectRow = new System.Windows.Forms.Panel();
            this.pnlPerformingOperation = new System.Windows.Forms.Panel();
            this.lblPerformingOperation = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pnlEditors = new JaldeNia.UI.MouseWheelPanel();
            this.lblOpenAiSuggestionTitle = new JaldeNia.UI.ImageLabel();
            this.suggestionViewer5 = new MorphologyPatternSuggestion();
            this.suggestionViewer4 = new MorphologyPatternSuggestion();
            this.lblDatabaseSuggestionTitle = new JaldeNia.UI.ImageLabel();
            this.lblAcronymSuggestionTitle = new JaldeNia.UI.ImageLabel();
            this.lblTermbasePatternTitle = new JaldeNia.UI.ImageLabel();
            this.lblHunspellSuggestionTitle = new JaldeNia.UI.ImageLabel();
            this.lblMorpherSuggestionTitle = new JaldeNia.UI.ImageLabel();
            this.lblEditorTitle = new JaldeNia.UI.ImageLabel();
            this.lblEditorTitlePatternSource = new System.Windows.Forms.Label();
            this.lblEditorTitlePattern = new System.Windows.Forms.Label();
            this.singleWordTermEditor = new SingleWordTermMorphologyEditor();
            this.multiWordTermEditor = new MultiWordTermMorphologyEditor();
            this.suggestionViewer3 = new MorphologyPatternSuggestion();
            this.suggestionViewer2 = new MorphologyPatternSuggestion();
            this.suggestionViewer1 = new MorphologyPatternSuggestion();
            this.iGrid1RowTextColCellStyle = new TenTec.Windows.iGridLib.iGCellStyle();
            this.ctlProgressIndicator = new JaldeNia.UI.FormProgressIndicator();
            this.pnlMainContainer = new System.Windows.Forms.SplitContainer();
            this.suggestionViewer6 = new MorphologyPatternSuggestion();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlGrid)).BeginInit();
            this.gridContextMenu.SuspendLayout();
            this.pnlSelectRow.SuspendLayout();
            this.pnlPerformingOperation.SuspendLayout();
            this.pnlEditors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMainContainer)).BeginInit();
            this.pnlMainContainer.Panel1.SuspendLayout();
            this.pnlMainContainer.Panel2.SuspendLayout();
            this.pnlMainContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonOpen,
            this.toolStripButtonSave,
            this.toolStripButtonUpdateTermbase,
            this.toolStripSep1,
            this.toolStripButtonApply,
            this.toolStripButtonLoadSuggestions,
            this.toolStripButtonEditTerm,
            this.toolStripSep2,
            this.toolStripButtonConfig,
            this.toolStripSep3,
            this.toolStripButtonHelp});
            this.toolStrip1.Location = new System.Drawing.Point(0, 33);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip1.Size = new System.Drawing.Size(1128, 58);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButtonNew
            // 
            this.toolStripButtonNew.Image = global::TME.Properties.Resources.toolbar_project_new;
            this.toolStripButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Size = new System.Drawing.Size(111, 53);
            this.toolStripButtonNew.Text = "New project";
            this.toolStripButtonNew.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // toolStripButtonOpen
            // 
            this.toolStripButtonOpen.Image = global::TME.Properties.Resources.toolbar_project_open;
            this.toolStripButtonOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Size = new System.Drawing.Size(120, 53);
            this.toolStripButtonOpen.Text = "Open project";
            this.toolStripButtonOpen.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonOpen.Visible = false;
            // 
            // toolStripButtonSave
            // 
            this.toolStripButtonSave.Image = global::TME.Properties.Resources.toolbar_project_save;
            this.toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSave.Name = "toolStripButtonSave";
            this.toolStripButtonSave.Size = new System.Drawing.Size(113, 53);
            this.toolStripButtonSave.Text = "Save project";
            this.toolStripButtonSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonSave.Visible = false;
            // 
            // toolStripButtonUpdateTermbase
            // 
            this.toolStripButtonUpdateTermbase.Image = global::TME.Properties.Resources.toolbar_play;
            this.toolStripButtonUpdateTermbase.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonUpdateTermbase.Name = "toolStripButtonUpdateTermbase";
            this.toolStripButtonUpdateTermbase.Size = new System.Drawing.Size(154, 53);
            this.toolStripButtonUpdateTermbase.Text = "Update Termbase";
            this.toolStripButtonUpdateTermbase.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonUpdateTermbase.ToolTipText = "Save changes to original termbase";
            // 
            // toolStripSep1
            // 
            this.toolStripSep1.Name = "toolStripSep1";
            this.toolStripSep1.Size = new System.Drawing.Size(6, 58);
            // 
            // toolStripButtonApply
            // 
            this.toolStripButtonApply.Image = global::TME.Properties.Resources.toolbar_paste;
            this.toolStripButtonApply.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonApply.Name = "toolStripButtonApply";
            this.toolStripButtonApply.Size = new System.Drawing.Size(125, 53);
            this.toolStripButtonApply.Text = "Apply pattern";
            this.toolStripButtonApply.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonApply.ToolTipText = "Apply morphological pattern to selected term(s)";
            // 
            // toolStripButtonLoadSuggestions
            // 
            this.toolStripButtonLoadSuggestions.Image = global::TME.Properties.Resources.toolbar_load;
            this.toolStripButtonLoadSuggestions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonLoadSuggestions.Name = "toolStripButtonLoadSuggestions";
            this.toolStripButtonLoadSuggestions.Size = new System.Drawing.Size(156, 53);
            this.toolStripButtonLoadSuggestions.Text = "Load suggestions";
            this.toolStripButtonLoadSuggestions.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonLoadSuggestions.ToolTipText = "Load morphology pattern suggestions for selected terms";
            this.toolStripButtonLoadSuggestions.Visible = false;
            // 
            // toolStripButtonEditTerm
            // 
            this.toolStripButtonEditTerm.Image = global::TME.Properties.Resources.toolbar_edit;
            this.toolStripButtonEditTerm.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonEditTerm.Name = "toolStripButtonEditTerm";
            this.toolStripButtonEditTerm.Size = new System.Drawing.Size(115, 53);
            this.toolStripButtonEditTerm.Text = "Modify term";
            this.toolStripButtonEditTerm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonEditTerm.ToolTipText = "Modify selected term";
            this.toolStripButtonEditTerm.Visible = false;
            // 
            // toolStripSep2
            // 
            this.toolStripSep2.Name = "toolStripSep2";
            this.toolStripSep2.Size = new System.Drawing.Size(6, 58);
            // 
            // toolStripButtonConfig
            // 
            this.toolStripButtonConfig.Image = global::TME.Properties.Resources.toolbar_prefs;
            this.toolStripButtonConfig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonConfig.Name = "toolStripButtonConfig";
            this.toolStripButtonConfig.Size = new System.Drawing.Size(106, 53);
            this.toolStripButtonConfig.Text = "Preferences";
            this.toolStripButtonConfig.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonConfig.ToolTipText = "Application preferences";
            // 
            // toolStripSep3
            // 
            this.toolStripSep3.Name = "toolStripSep3";
            this.toolStripSep3.Size = new System.Drawing.Size(6, 58);
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.Image = global::TME.Properties.Resources.toolbar_help;
            this.toolStripButtonHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Size = new System.Drawing.Size(53, 53);
            this.toolStripButtonHelp.Text = "Help";
            this.toolStripButtonHelp.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButtonHelp.ToolTipText = "Program documentation";
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuEdit,
            this.menuHelp});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
            this.menuStrip1.Size = new System.Drawing.Size(1128, 33);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuProjectNew,
            this.menuProjectOpen,
            this.menuProjectOpenRecent,
            this.menuProjectClose,
            this.menuProjectSep1,
            this.menuProjectSave,
            this.menuProjectSaveAs,
            this.menuProjectSep2,
            this.menuProjectDetails,
            this.menuProjectSep3,
            this.menuProjectUpdateTermbase,
            this.menuProjectSep4,
            this.menuProjectExit});
            this.menuFile.Name = "menuFile";
            this.menuFile.Size = new System.Drawing.Size(54, 29);
            this.menuFile.Text = "&File";
            // 
            // menuProjectNew
            // 
            this.menuProjectNew.Name = "menuProjectNew";
            this.menuProjectNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.menuProjectNew.Size = new System.Drawing.Size(294, 34);
            this.menuProjectNew.Text = "New Project";
            // 
            // menuProjectOpen
            // 
            this.menuProjectOpen.Name = "menuProjectOpen";
            this.menuProjectOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.menuProjectOpen.Size = new System.Drawing.Size(294, 34);
            this.menuProjectOpen.Text = "Open Project...";
            this.menuProjectOpen.Visible = false;
            // 
            // menuProjectOpenRecent
            // 
            this.menuProjectOpenRecent.Name = "menuProjectOpenRecent";
            this.menuProjectOpenRecent.Size = new System.Drawing.Size(294, 34);
            this.menuProjectOpenRecent.Text = "Open Recent Project";
            this.menuProjectOpenRecent.Visible = false;
            // 
            // menuProjectClose
            // 
            this.menuProjectClose.Name = "menuProjectClose";
            this.menuProjectClose.Size = new System.Drawing.Size(294, 34);
            this.menuProjectClose.Text = "Close Project";
            // 
            // menuProjectSep1
            // 
            this.menuProjectSep1.Name = "menuProjectSep1";
            this.menuProjectSep1.Size = new System.Drawing.Size(291, 6);
            this.menuProjectSep1.Visible = false;
            // 
            // menuProjectSave
            // 
            this.menuProjectSave.Name = "menuProjectSave";
            this.menuProjectSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.menuProjectSave.Size = new System.Drawing.Size(294, 34);
            this.menuProjectSave.Text = "Save Project";
            this.menuProjectSave.Visible = false;
            // 
            // menuProjectSaveAs
            // 
            this.menuProjectSaveAs.Name = "menuProjectSaveAs";
            this.menuProjectSaveAs.Size = new System.Drawing.Size(294, 34);
            this.menuProjectSaveAs.Text = "Save Project As...";
            this.menuProjectSaveAs.Visible = false;
            // 
            // menuProjectSep2
            // 
            this.menuProjectSep2.Name = "menuProjectSep2";
            this.menuProjectSep2.Size = new System.Drawing.Size(291, 6);
            // 
            // menuProjectDetails
            // 
            this.menuProjectDetails.Name = "menuProjectDetails";
            this.menuProjectDetails.Size = new System.Drawing.Size(294, 34);
            this.menuProjectDetails.Text = "Project Details...";
            // 
            // menuProjectSep3
            // 
            this.menuProjectSep3.Name = "menuProjectSep3";
            this.menuProjectSep3.Size = new System.Drawing.Size(291, 6);
            // 
            // menuProjectUpdateTermbase
            // 
            this.menuProjectUpdateTermbase.Name = "menuProjectUpdateTermbase";
            this.menuProjectUpdateTermbase.Size = new System.Drawing.Size(294, 34);
            this.menuProjectUpdateTermbase.Text = "Update Termbase...";
            // 
            // menuProjectSep4
            // 
            this.menuProjectSep4.Name = "menuProjectSep4";
            this.menuProjectSep4.Size = new System.Drawing.Size(291, 6);
            // 
            // menuProjectExit
            // 
            this.menuProjectExit.Name = "menuProjectExit";
            this.menuProjectExit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.menuProjectExit.Size = new System.Drawing.Size(294, 34);
            this.menuProjectExit.Text = "Exit";
            // 
            // menuEdit
            // 
            this.menuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuEditApplyPatterns,
            this.menuEditLoadPatterns,
            this.menuEditDoNotUpdate,
            this.menuEditSep1,
            this.menuEditModifyTerm,
            this.menuEditSep2,
            this.menuEditPreferences});
            this.menuEdit.Name = "menuEdit";
            this.menuEdit.Size = new System.Drawing.Size(58, 29);
            this.menuEdit.Text = "&Edit";
            // 
            // menuEditApplyPatterns
            // 
            this.menuEditApplyPatterns.Name = "menuEditApplyPatterns";
            this.menuEditApplyPatterns.Size = new System.Drawing.Size(497, 34);
            this.menuEditApplyPatterns.Text = "Apply morphological pattern to selected terms...";
            // 
            // menuEditLoadPatterns
            // 
            this.menuEditLoadPatterns.Name = "menuEditLoadPatterns";
            this.menuEditLoadPatterns.Size = new System.Drawing.Size(497, 34);
            this.menuEditLoadPatterns.Text = "Load morphological pattern suggestions...";
            this.menuEditLoadPatterns.Visible = false;
            // 
            // menuEditDoNotUpdate
            // 
            this.menuEditDoNotUpdate.Name = "menuEditDoNotUpdate";
            this.menuEditDoNotUpdate.Size = new System.Drawing.Size(497, 34);
            this.menuEditDoNotUpdate.Text = "Change Update setting for selected terms...";
            // 
            // menuEditSep1
            // 
            this.menuEditSep1.Name = "menuEditSep1";
            this.menuEditSep1.Size = new System.Drawing.Size(494, 6);
            // 
            // menuEditModifyTerm
            // 
            this.menuEditModifyTerm.Name = "menuEditModifyTerm";
            this.menuEditModifyTerm.Size = new System.Drawing.Size(497, 34);
            this.menuEditModifyTerm.Text = "Modify term...";
            this.menuEditModifyTerm.Visible = false;
            // 
            // menuEditSep2
            // 
            this.menuEditSep2.Name = "menuEditSep2";
            this.menuEditSep2.Size = new System.Drawing.Size(494, 6);
            this.menuEditSep2.Visible = false;
            // 
            // menuEditPreferences
            // 
            this.menuEditPreferences.Name = "menuEditPreferences";
            this.menuEditPreferences.Size = new System.Drawing.Size(497, 34);
            this.menuEditPreferences.Text = "Preferences";
            // 
            // menuHelp
            // 
            this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelpWebsite,
            this.menuHelpOnlineDocs,
            this.menuHelpSep1,
            this.menuHelpRegister,
            this.menuHelpDeactivate,
            this.menuHelpTroubleshoot,
            this.menuHelpSep2,
            this.menuHelpCheckUpdates,
            this.menuHelpSep3,
            this.menuHelpAbout});
            this.menuHelp.Name = "menuHelp";
            this.menuHelp.Size = new System.Drawing.Size(65, 29);
            this.menuHelp.Text = "&Help";
            // 
            // menuHelpWebsite
            // 
            this.menuHelpWebsite.Name = "menuHelpWebsite";
            this.menuHelpWebsite.Size = new System.Drawing.Size(374, 34);
            this.menuHelpWebsite.Text = "Term Morphology Editor website";
            // 
            // menuHelpOnlineDocs
            // 
            this.menuHelpOnlineDocs.Name = "menuHelpOnlineDocs";
            this.menuHelpOnlineDocs.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.menuHelpOnlineDocs.Size = new System.Drawing.Size(374, 34);
            this.menuHelpOnlineDocs.Text = "Documentation";
            // 
            // menuHelpSep1
            // 
            this.menuHelpSep1.Name = "menuHelpSep1";
            this.menuHelpSep1.Size = new System.Drawing.Size(371, 6);
            // 
            // menuHelpRegister
            // 
            this.menuHelpRegister.Name = "menuHelpRegister";
            this.menuHelpRegister.Size = new System.Drawing.Size(374, 34);
            this.menuHelpRegister.Text = "Register...";
            // 
            // menuHelpDeactivate
            // 
            this.menuHelpDeactivate.Name = "menuHelpDeactivate";
            this.menuHelpDeactivate.Size = new System.Drawing.Size(374, 34);
            this.menuHelpDeactivate.Text = "Deactivate license...";
            // 
            // menuHelpTroubleshoot
            // 
            this.menuHelpTroubleshoot.Name = "menuHelpTroubleshoot";
            this.menuHelpTroubleshoot.Size = new System.Drawing.Size(374, 34);
            this.menuHelpTroubleshoot.Text = "Trouble activating/deactivating...";
            // 
            // menuHelpSep2
            // 
            this.menuHelpSep2.Name = "menuHelpSep2";
            this.menuHelpSep2.Size = new System.Drawing.Size(371, 6);
            // 
            // menuHelpCheckUpdates
            // 
            this.menuHelpCheckUpdates.Name = "menuHelpCheckUpdates";
            this.menuHelpCheckUpdates.Size = new System.Drawing.Size(374, 34);
            this.menuHelpCheckUpdates.Text = "Check for updates...";
            // 
            // menuHelpSep3
            // 
            this.menuHelpSep3.Name = "menuHelpSep3";
            this.menuHelpSep3.Size = new System.Drawing.Size(371, 6);
            // 
            // menuHelpAbout
            // 
            this.menuHelpAbout.Name = "menuHelpAbout";
            this.menuHelpAbout.Size = new System.Drawing.Size(374, 34);
            this.menuHelpAbout.Text = "About Term Morphology Editor";
            // 
            // imgListFlags
            // 
            this.imgListFlags.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgListFlags.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListFlags.ImageStream")));
            this.imgListFlags.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListFlags.Images.SetKeyName(0, "albania");
            this.imgListFlags.Images.SetKeyName(1, "brazil");
            this.imgListFlags.Images.SetKeyName(2, "bulgaria");
            this.imgListFlags.Images.SetKeyName(3, "croatia");
            this.imgListFlags.Images.SetKeyName(4, "czech-republic");
            this.imgListFlags.Images.SetKeyName(5, "estonia");
            this.imgListFlags.Images.SetKeyName(6, "france");
            this.imgListFlags.Images.SetKeyName(7, "georgia");
            this.imgListFlags.Images.SetKeyName(8, "italy");
            this.imgListFlags.Images.SetKeyName(9, "kazakhstan");
            this.imgListFlags.Images.SetKeyName(ImageIndexSaved, "latvia");
            this.imgListFlags.Images.SetKeyName(ImageIndexSavedModified, "lithuania");
            this.imgListFlags.Images.SetKeyName(ImageIndexSavedFuzzy, "netherlands");
            this.imgListFlags.Images.SetKeyName(ImageIndexSavedFuzzyModified, "poland");
            this.imgListFlags.Images.SetKeyName(ImageIndexOpenAi, "portugal");
            this.imgListFlags.Images.SetKeyName(ImageIndexOpenAiModified, "romania");
            this.imgListFlags.Images.SetKeyName(16, "russia");
            this.imgListFlags.Images.SetKeyName(17, "slovakia");
            this.imgListFlags.Images.SetKeyName(18, "slovenia");
            this.imgListFlags.Images.SetKeyName(19, "spain");
            this.imgListFlags.Images.SetKeyName(20, "turkey");
            this.imgListFlags.Images.SetKeyName(21, "ukraine");
            this.imgListFlags.Images.SetKeyName(22, "wales");
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusPanelChanges,
            this.statusPanelChangedTermCount,
            this.statusPanelCompleteTermCount});
            this.statusStrip1.Location = new System.Drawing.Point(0, 912);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 16, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1128, 36);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusPanelChanges
            // 
            this.statusPanelChanges.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.statusPanelChanges.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.statusPanelChanges.Name = "statusPanelChanges";
            this.statusPanelChanges.Size = new System.Drawing.Size(154, 29);
            this.statusPanelChanges.Text = "Unsaved changes";
            // 
            // statusPanelChangedTermCount
            // 
            this.statusPanelChangedTermCount.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.statusPanelChangedTermCount.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.statusPanelChangedTermCount.Name = "statusPanelChangedTermCount";
            this.statusPanelChangedTermCount.Size = new System.Drawing.Size(196, 29);
            this.statusPanelChangedTermCount.Text = "X terms to be updated";
            // 
            // statusPanelCompleteTermCount
            // 
            this.statusPanelCompleteTermCount.Name = "statusPanelCompleteTermCount";
            this.statusPanelCompleteTermCount.Size = new System.Drawing.Size(761, 29);
            this.statusPanelCompleteTermCount.Spring = true;
            this.statusPanelCompleteTermCount.Text = "X terms (X terms - suggested pattern, Y terms - user pattern, Z terms - initial pa" +
    "ttern)";
            this.statusPanelCompleteTermCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ctlGrid
            // 
            this.ctlGrid.ContextMenuStrip = this.gridContextMenu;
            this.ctlGrid.DefaultAutoGroupRow.Height = 30;
            this.ctlGrid.DefaultCol.CellStyle = this.iGrid1DefaultCellStyle;
            this.ctlGrid.DefaultCol.ColHdrStyle = this.iGrid1DefaultColHdrStyle;
            this.ctlGrid.DefaultRow.Height = 30;
            this.ctlGrid.DefaultRow.NormalCellHeight = 30;
            this.ctlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlGrid.Header.Height = 27;
            this.ctlGrid.Location = new System.Drawing.Point(0, 0);
            this.ctlGrid.Name = "ctlGrid";
            this.ctlGrid.Size = new System.Drawing.Size(550, 729);
            this.ctlGrid.TabIndex = 2;
            // 
            // gridContextMenu
            // 
            this.gridContextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.gridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuContextApplyPatterns,
            this.menuContextDoNotUpdate});
            this.gridContextMenu.Name = "gridContextMenu";
            this.gridContextMenu.Size = new System.Drawing.Size(468, 68);
            // 
            // menuContextApplyPatterns
            // 
            this.menuContextApplyPatterns.Name = "menuContextApplyPatterns";
            this.menuContextApplyPatterns.Size = new System.Drawing.Size(467, 32);
            this.menuContextApplyPatterns.Text = "Apply morphological pattern to selected terms...";
            // 
            // menuContextDoNotUpdate
            // 
            this.menuContextDoNotUpdate.Name = "menuContextDoNotUpdate";
            this.menuContextDoNotUpdate.Size = new System.Drawing.Size(467, 32);
            this.menuContextDoNotUpdate.Text = "Change Update setting for selected terms...";
            // 
            // imgListSmallIcons
            // 
            this.imgListSmallIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgListSmallIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListSmallIcons.ImageStream")));
            this.imgListSmallIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListSmallIcons.Images.SetKeyName(0, "warning");
            this.imgListSmallIcons.Images.SetKeyName(1, "hunspell");
            this.imgListSmallIcons.Images.SetKeyName(2, "hunspell-modified");
            this.imgListSmallIcons.Images.SetKeyName(3, "morpher");
            this.imgListSmallIcons.Images.SetKeyName(4, "morpher-modified");
            this.imgListSmallIcons.Images.SetKeyName(5, "tb");
            this.imgListSmallIcons.Images.SetKeyName(6, "tb-modified");
            this.imgListSmallIcons.Images.SetKeyName(7, "edit");
            this.imgListSmallIcons.Images.SetKeyName(8, "acronym");
            this.imgListSmallIcons.Images.SetKeyName(9, "acronym-modified");
            this.imgListSmallIcons.Images.SetKeyName(ImageIndexSaved, "saved");
            this.imgListSmallIcons.Images.SetKeyName(ImageIndexSavedModified, "saved-modified");
            this.imgListSmallIcons.Images.SetKeyName(ImageIndexSavedFuzzy, "saved-fuzzy");
            this.imgListSmallIcons.Images.SetKeyName(ImageIndexSavedFuzzyModified, "saved-fuzzy-modified");
            this.imgListSmallIcons.Images.SetKeyName(ImageIndexOpenAi, "ai");
            this.imgListSmallIcons.Images.SetKeyName(ImageIndexOpenAiModified, "ai-modified");
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 15000;
            this.toolTip1.InitialDelay = MinWidth;
            this.toolTip1.ReshowDelay = 100;
            // 
            // lblSelectRow
            // 
            this.lblSelectRow.AutoSize = true;
            this.lblSelectRow.Location = new System.Drawing.Point(50, 24);
            this.lblSelectRow.Name = "lblSelectRow";
            this.lblSelectRow.Size = new System.Drawing.Size(59, 25);
            this.lblSelectRow.TabIndex = 5;
            this.lblSelectRow.Text = "label1";
            this.lblSelectRow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlSelectRow
            // 
            this.pnlSelectRow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSelectRow.Controls.Add(this.lblSelectRow);
            this.pnlSelectRow.Location = new System.Drawing.Point(210, 678);
            this.pnlSelectRow.Name = "pnlSelectRow";
            this.pnlSelectRow.Size = new System.Drawing.Size(233, 76);
            this.pnlSelectRow.TabIndex = 5;
            // 
            // pnlPerformingOperation
            // 
            this.pnlPerformingOperation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlPerformingOperation.Controls.Add(this.lblPerformingOperation);
            this.pnlPerformingOperation.Location = new System.Drawing.Point(367, 830);
            this.pnlPerformingOperation.Name = "pnlPerformingOperation";
            this.pnlPerformingOperation.Size = new System.Drawing.Size(233, 76);
            this.pnlPerformingOperation.TabIndex = 6;
            // 
            // lblPerformingOperation
            // 
            this.lblPerformingOperation.AutoSize = true;
            this.lblPerformingOperation.Location = new System.Drawing.Point(50, 24);
            this.lblPerformingOperation.Name = "lblPerformingOperation";
            this.lblPerformingOperation.Size = new System.Drawing.Size(59, 25);
            this.lblPerformingOperation.TabIndex = 5;
            this.lblPerformingOperation.Text = "label1";
            this.lblPerformingOperation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlEditors
            // 
            this.pnlEditors.AutoScroll = true;
            this.pnlEditors.Controls.Add(this.suggestionViewer6);
            this.pnlEditors.Controls.Add(this.lblOpenAiSuggestionTitle);
            this.pnlEditors.Controls.Add(this.suggestionViewer5);
            this.pnlEditors.Controls.Add(this.suggestionViewer4);
            this.pnlEditors.Controls.Add(this.lblDatabaseSuggestionTitle);
            this.pnlEditors.Controls.Add(this.lblAcronymSuggestionTitle);
            this.pnlEditors.Controls.Add(this.lblTermbasePatternTitle);
            this.pnlEditors.Controls.Add(this.lblHunspellSuggestionTitle);
            this.pnlEditors.Controls.Add(this.lblMorpherSuggestionTitle);
            this.pnlEditors.Controls.Add(this.lblEditorTitle);
            this.pnlEditors.Controls.Add(this.lblEditorTitlePatternSource);
            this.pnlEditors.Controls.Add(this.lblEditorTitlePattern);
            this.pnlEditors.Controls.Add(this.singleWordTermEditor);
            this.pnlEditors.Controls.Add(this.multiWordTermEditor);
            this.pnlEditors.Controls.Add(this.suggestionViewer3);
            this.pnlEditors.Controls.Add(this.suggestionViewer2);
            this.pnlEditors.Controls.Add(this.suggestionViewer1);
            this.pnlEditors.Location = new System.Drawing.Point(0, 0);
            this.pnlEditors.Name = "pnlEditors";
            this.pnlEditors.Size = new System.Drawing.Size(550, 672);
            this.pnlEditors.TabIndex = 3;
            // 
            // lblOpenAiSuggestionTitle
            // 
            this.lblOpenAiSuggestionTitle.AutoEllipsis = true;
            this.lblOpenAiSuggestionTitle.BackColor = System.Drawing.SystemColors.Info;
            this.lblOpenAiSuggestionTitle.Image = null;
            this.lblOpenAiSuggestionTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblOpenAiSuggestionTitle.Location = new System.Drawing.Point(163, 628);
            this.lblOpenAiSuggestionTitle.Name = "lblOpenAiSuggestionTitle";
            this.lblOpenAiSuggestionTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lblOpenAiSuggestionTitle.Size = new System.Drawing.Size(222, 25);
            this.lblOpenAiSuggestionTitle.TabIndex = 15;
            this.lblOpenAiSuggestionTitle.Text = "OpenAI suggestion";
            this.lblOpenAiSuggestionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // suggestionViewer5
            // 
            this.suggestionViewer5.Location = new System.Drawing.Point(25, 476);
            this.suggestionViewer5.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.suggestionViewer5.MinimumSize = new System.Drawing.Size(408, 93);
            this.suggestionViewer5.Name = "suggestionViewer5";
            this.suggestionViewer5.Size = new System.Drawing.Size(463, 93);
            this.suggestionViewer5.TabIndex = 14;
            this.suggestionViewer5.ToolTip = null;
            // 
            // suggestionViewer4
            // 
            this.suggestionViewer4.Location = new System.Drawing.Point(3, 520);
            this.suggestionViewer4.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.suggestionViewer4.MinimumSize = new System.Drawing.Size(408, 93);
            this.suggestionViewer4.Name = "suggestionViewer4";
            this.suggestionViewer4.Size = new System.Drawing.Size(463, 93);
            this.suggestionViewer4.TabIndex = 7;
            this.suggestionViewer4.ToolTip = null;
            // 
            // lblDatabaseSuggestionTitle
            // 
            this.lblDatabaseSuggestionTitle.AutoEllipsis = true;
            this.lblDatabaseSuggestionTitle.BackColor = System.Drawing.SystemColors.Info;
            this.lblDatabaseSuggestionTitle.Image = null;
            this.lblDatabaseSuggestionTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDatabaseSuggestionTitle.Location = new System.Drawing.Point(249, 603);
            this.lblDatabaseSuggestionTitle.Name = "lblDatabaseSuggestionTitle";
            this.lblDatabaseSuggestionTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lblDatabaseSuggestionTitle.Size = new System.Drawing.Size(219, 25);
            this.lblDatabaseSuggestionTitle.TabIndex = 9;
            this.lblDatabaseSuggestionTitle.Text = "Database suggestion";
            this.lblDatabaseSuggestionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAcronymSuggestionTitle
            // 
            this.lblAcronymSuggestionTitle.AutoEllipsis = true;
            this.lblAcronymSuggestionTitle.BackColor = System.Drawing.SystemColors.Info;
            this.lblAcronymSuggestionTitle.Image = null;
            this.lblAcronymSuggestionTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAcronymSuggestionTitle.Location = new System.Drawing.Point(37, 603);
            this.lblAcronymSuggestionTitle.Name = "lblAcronymSuggestionTitle";
            this.lblAcronymSuggestionTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lblAcronymSuggestionTitle.Size = new System.Drawing.Size(219, 25);
            this.lblAcronymSuggestionTitle.TabIndex = 8;
            this.lblAcronymSuggestionTitle.Text = "Acronym suggestion";
            this.lblAcronymSuggestionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTermbasePatternTitle
            // 
            this.lblTermbasePatternTitle.AutoEllipsis = true;
            this.lblTermbasePatternTitle.BackColor = System.Drawing.SystemColors.Info;
            this.lblTermbasePatternTitle.Image = null;
            this.lblTermbasePatternTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTermbasePatternTitle.Location = new System.Drawing.Point(249, 644);
            this.lblTermbasePatternTitle.Name = "lblTermbasePatternTitle";
            this.lblTermbasePatternTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lblTermbasePatternTitle.Size = new System.Drawing.Size(219, 25);
            this.lblTermbasePatternTitle.TabIndex = 13;
            this.lblTermbasePatternTitle.Text = "Termbase pattern";
            this.lblTermbasePatternTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHunspellSuggestionTitle
            // 
            this.lblHunspellSuggestionTitle.AutoEllipsis = true;
            this.lblHunspellSuggestionTitle.BackColor = System.Drawing.SystemColors.Info;
            this.lblHunspellSuggestionTitle.Image = null;
            this.lblHunspellSuggestionTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblHunspellSuggestionTitle.Location = new System.Drawing.Point(249, 617);
            this.lblHunspellSuggestionTitle.Name = "lblHunspellSuggestionTitle";
            this.lblHunspellSuggestionTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lblHunspellSuggestionTitle.Size = new System.Drawing.Size(219, 25);
            this.lblHunspellSuggestionTitle.TabIndex = 11;
            this.lblHunspellSuggestionTitle.Text = "Hunspell suggestion";
            this.lblHunspellSuggestionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMorpherSuggestionTitle
            // 
            this.lblMorpherSuggestionTitle.AutoEllipsis = true;
            this.lblMorpherSuggestionTitle.BackColor = System.Drawing.SystemColors.Info;
            this.lblMorpherSuggestionTitle.Image = null;
            this.lblMorpherSuggestionTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblMorpherSuggestionTitle.Location = new System.Drawing.Point(5, 644);
            this.lblMorpherSuggestionTitle.Name = "lblMorpherSuggestionTitle";
            this.lblMorpherSuggestionTitle.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.lblMorpherSuggestionTitle.Size = new System.Drawing.Size(222, 25);
            this.lblMorpherSuggestionTitle.TabIndex = 12;
            this.lblMorpherSuggestionTitle.Text = "Morpher suggestion";
            this.lblMorpherSuggestionTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEditorTitle
            // 
            this.lblEditorTitle.AutoEllipsis = true;
            this.lblEditorTitle.BackColor = System.Drawing.SystemColors.Info;
            this.lblEditorTitle.Image = global::TME.Properties.Resources.edit;
            this.lblEditorTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblEditorTitle.Location = new System.Drawing.Point(5, 617);
            this.lblEditorTitle.Name = "lblEditorTitle";
            this.lblEditorTitle.Padding = new System.Windows.Forms.Padding(23, 3, 0, 3);
            this.lblEditorTitle.Size = new System.Drawing.Size(222, 25);
            this.lblEditorTitle.TabIndex = 10;
            this.lblEditorTitle.Text = "Term morphology editor";
            this.lblEditorTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblEditorTitlePatternSource
            // 
            this.lblEditorTitlePatternSource.AutoEllipsis = true;
            this.lblEditorTitlePatternSource.Location = new System.Drawing.Point(163, 5);
            this.lblEditorTitlePatternSource.Name = "lblEditorTitlePatternSource";
            this.lblEditorTitlePatternSource.Size = new System.Drawing.Size(309, 17);
            this.lblEditorTitlePatternSource.TabIndex = 1;
            this.lblEditorTitlePatternSource.Text = "New (based on Morpher suggestion)";
            // 
            // lblEditorTitlePattern
            // 
            this.lblEditorTitlePattern.AutoSize = true;
            this.lblEditorTitlePattern.Location = new System.Drawing.Point(5, 5);
            this.lblEditorTitlePattern.Name = "lblEditorTitlePattern";
            this.lblEditorTitlePattern.Size = new System.Drawing.Size(194, 25);
            this.lblEditorTitlePattern.TabIndex = 0;
            this.lblEditorTitlePattern.Text = "Morphological pattern:";
            // 
            // singleWordTermEditor
            // 
            this.singleWordTermEditor.Location = new System.Drawing.Point(0, 223);
            this.singleWordTermEditor.MinimumSize = new System.Drawing.Size(385, 35);
            this.singleWordTermEditor.Name = "singleWordTermEditor";
            this.singleWordTermEditor.Size = new System.Drawing.Size(471, 37);
            this.singleWordTermEditor.TabIndex = 3;
            this.singleWordTermEditor.ToolTip = null;
            this.singleWordTermEditor.UseBasicMatchingModes = false;
            // 
            // multiWordTermEditor
            // 
            this.multiWordTermEditor.DetailsIconTip = "";
            this.multiWordTermEditor.Location = new System.Drawing.Point(0, 43);
            this.multiWordTermEditor.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.multiWordTermEditor.MinimumSize = new System.Drawing.Size(350, 173);
            this.multiWordTermEditor.Name = "multiWordTermEditor";
            this.multiWordTermEditor.Size = new System.Drawing.Size(471, 173);
            this.multiWordTermEditor.TabIndex = 2;
            this.multiWordTermEditor.ToolTip = null;
            this.multiWordTermEditor.UseBasicMatchingModes = false;
            // 
            // suggestionViewer3
            // 
            this.suggestionViewer3.Location = new System.Drawing.Point(3, 433);
            this.suggestionViewer3.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.suggestionViewer3.MinimumSize = new System.Drawing.Size(350, 81);
            this.suggestionViewer3.Name = "suggestionViewer3";
            this.suggestionViewer3.Size = new System.Drawing.Size(472, 81);
            this.suggestionViewer3.TabIndex = 6;
            this.suggestionViewer3.ToolTip = null;
            // 
            // suggestionViewer2
            // 
            this.suggestionViewer2.Location = new System.Drawing.Point(3, 348);
            this.suggestionViewer2.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.suggestionViewer2.MinimumSize = new System.Drawing.Size(350, 81);
            this.suggestionViewer2.Name = "suggestionViewer2";
            this.suggestionViewer2.Size = new System.Drawing.Size(472, 81);
            this.suggestionViewer2.TabIndex = 5;
            this.suggestionViewer2.ToolTip = null;
            // 
            // suggestionViewer1
            // 
            this.suggestionViewer1.Location = new System.Drawing.Point(0, 270);
            this.suggestionViewer1.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.suggestionViewer1.MinimumSize = new System.Drawing.Size(350, 81);
            this.suggestionViewer1.Name = "suggestionViewer1";
            this.suggestionViewer1.Size = new System.Drawing.Size(472, 81);
            this.suggestionViewer1.TabIndex = 4;
            this.suggestionViewer1.ToolTip = null;
            // 
            // ctlProgressIndicator
            // 
            this.ctlProgressIndicator.BorderColor = System.Drawing.Color.Black;
            this.ctlProgressIndicator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ctlProgressIndicator.Location = new System.Drawing.Point(110, 830);
            this.ctlProgressIndicator.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.ctlProgressIndicator.MinimumSize = new System.Drawing.Size(167, 0);
            this.ctlProgressIndicator.Name = "ctlProgressIndicator";
            this.ctlProgressIndicator.ProgressBarMarqueeAnimationSpeed = 100;
            this.ctlProgressIndicator.ProgressBarMaximum = 100;
            this.ctlProgressIndicator.ProgressBarMinimum = 0;
            this.ctlProgressIndicator.ProgressBarStep = 10;
            this.ctlProgressIndicator.ProgressBarStyle = System.Windows.Forms.ProgressBarStyle.Blocks;
            this.ctlProgressIndicator.ProgressBarValue = 0;
            this.ctlProgressIndicator.ShowProgressBar = false;
            this.ctlProgressIndicator.Size = new System.Drawing.Size(213, 76);
            this.ctlProgressIndicator.TabIndex = 7;
            this.ctlProgressIndicator.Text = "formProgressIndicator1";
            // 
            // pnlMainContainer
            // 
            this.pnlMainContainer.Location = new System.Drawing.Point(12, 102);
            this.pnlMainContainer.Name = "pnlMainContainer";
            // 
            // pnlMainContainer.Panel1
            // 
            this.pnlMainContainer.Panel1.Controls.Add(this.ctlGrid);
            this.pnlMainContainer.Panel1MinSize = 190;
            // 
            // pnlMainContainer.Panel2
            // 
            this.pnlMainContainer.Panel2.Controls.Add(this.pnlEditors);
            this.pnlMainContainer.Panel2.Controls.Add(this.pnlSelectRow);
            this.pnlMainContainer.Panel2MinSize = 190;
            this.pnlMainContainer.Size = new System.Drawing.Size(1104, 729);
            this.pnlMainContainer.SplitterDistance = 550;
            this.pnlMainContainer.TabIndex = 2;
            // 
            // suggestionViewer6
            // 
            this.suggestionViewer6.Location = new System.Drawing.Point(25, 336);
            this.suggestionViewer6.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.suggestionViewer6.MinimumSize = new System.Drawing.Size(408, 93);
            this.suggestionViewer6.Name = "suggestionViewer6";
            this.suggestionViewer6.Size = new System.Drawing.Size(463, 93);
            this.suggestionViewer6.TabIndex = 16;
            this.suggestionViewer6.ToolTip = null;
            // 
            // MainWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1128, 948);
            this.Controls.Add(this.pnlMainContainer);
            this.Controls.Add(this.ctlProgressIndicator);
            this.Controls.Add(this.pnlPerformingOperation);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainWindow";
            this.Text = "Term Morphology Editor";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ctlGrid)).EndInit();
            this.gridContextMenu.ResumeLayout(false);
            this.pnlSelectRow.ResumeLayout(false);
            this.pnlSelectRow.PerformLayout();
            this.pnlPerformingOperation.ResumeLayout(false);
            this.pnlPerformingOperation.PerformLayout();
            this.pnlEditors.ResumeLayout(false);
            this.pnlEditors.PerformLayout();
            this.pnlMainContainer.Panel1.ResumeLayout(false);
            this.pnlMainContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlMainContainer)).EndInit();
            this.pnlMainContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
