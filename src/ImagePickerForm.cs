/*
 * A modal picker that scans for launchable .ini entries and lets the user check which of them to
 * return as paths. OnLoad restores the saved size, runs a scan through FileList, and closes at
 * once as cancelled if it finds nothing. Otherwise a 5 ms timer calls ProcessNextFile once per
 * tick, buffering accepted rows in pendingItems and moving them into the list view in batches.
 * Accept and Cancel both rebuild selectedPaths and close the form, so a caller reads
 * GetSelectedPaths only after the dialog returns.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

using System.Drawing;

public sealed class ImagePickerForm : Form, IAppModule
{
    /// <summary>
    /// Read only in OnLoad, so it must be set through SetSearchSubfolders before the form is shown.
    /// </summary>
    private bool searchSubfolders;

    private bool skipHidden;

    /// <summary>
    /// Filled by Accept, emptied by Cancel; GetSelectedPaths hands out this same list instance.
    /// </summary>
    private List<string> selectedPaths = new List<string>();

    private FileList fileList = new FileList();

    /// <summary>
    /// Index into fileList.GetFiles() of the next entry ProcessNextFile examines; it advances by
    /// one per tick whether or not the entry is kept.
    /// </summary>
    private int scanIndex;

    private System.Windows.Forms.Timer scanTimer = new System.Windows.Forms.Timer();

    /// <summary>
    /// Rows built by ProcessNextFile that are not yet in listView; OnScanTick moves them across in
    /// batches to limit redraws.
    /// </summary>
    private List<ListViewItem> pendingItems = new List<ListViewItem>();

    private System.ComponentModel.IContainer components;

    private ListView listView;

    private Button okButton;

    private Button cancelButton;

    private ColumnHeader nameColumn;

    private ColumnHeader pathColumn;

    private ImageList iconImageList;

    private ProgressBar progressBar;

    private ContextMenuStrip contextMenu;

    private ToolStripMenuItem checkAllMenuItem;

    private ToolStripMenuItem uncheckAllMenuItem;

    private ToolStripMenuItem invertMenuItem;

    private ToolStripSeparator menuSeparator;

    private ToolStripMenuItem openMenuItem;

    private ToolStripBar toolBar;

    private ToolStripButton checkAllButton;

    private ToolStripButton uncheckAllButton;

    private ToolStripButton openButton;

    public ImagePickerForm()
    {
        this.InitializeComponent();
        // The renderer is assigned after InitializeComponent because toolBar does not exist before
        // it runs.
        this.toolBar.Renderer = new CustomToolStripRenderer();
        this.okButton.Click += new EventHandler(this.Accept);
        this.cancelButton.Click += new EventHandler(this.Cancel);
    }

    public bool GetSearchSubfolders()
    {
        return this.searchSubfolders;
    }

    public void SetSearchSubfolders(bool value)
    {
        this.searchSubfolders = value;
    }

    public bool GetSkipHidden()
    {
        return this.skipHidden;
    }

    public void SetSkipHidden(bool value)
    {
        this.skipHidden = value;
    }

    public List<string> GetSelectedPaths()
    {
        return this.selectedPaths;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // The saved size is clamped to MinimumSize, so a stored 0x0 becomes 394x280.
        Size savedSize = AppConfig.Preferences.ImagePickerSize;
        int width = Math.Max(savedSize.Width, this.MinimumSize.Width);
        int height = Math.Max(savedSize.Height, this.MinimumSize.Height);
        base.Size = new Size(width, height);
        // Only the form's direct child controls get the key handler; controls nested inside them
        // are not hooked.
        for (int index = 0; index < this.Controls.Count; index++)
        {
            this.Controls[index].KeyDown += new KeyEventHandler(this.OnControlKeyDown);
        }
        this.ApplyLocalization();
        this.fileList.SetOptions(this.searchSubfolders, this.skipHidden, this.searchSubfolders);
        this.fileList.Scan();
        // An empty scan ends the dialog as cancelled before the timer or progress bar is set up.
        if (this.fileList.GetFiles().Count < 1)
        {
            this.Cancel(this, null);
            return;
        }
        this.progressBar.Minimum = 0;
        this.progressBar.Maximum = 100;
        this.progressBar.Value = 0;
        this.progressBar.Visible = true;
        this.scanIndex = 0;
        this.pendingItems.Clear();
        // The Tick handler is attached here rather than in the constructor, so scanning starts
        // only once a non-empty file list exists.
        scanTimer.Interval = 5;
        scanTimer.Tick += new EventHandler(this.OnScanTick);
        scanTimer.Enabled = true;
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        AppConfig.Preferences.ImagePickerSize = base.Size;
        base.OnClosing(e);
    }

    public void ApplyLocalization()
    {
        AppHost host = AppHost.AppContext;
        this.Text = host.GetText("OK", "Letūns");
        this.listView.Columns[0].Text = host.GetText("Kontakts", "Grupa");
        this.listView.Columns[1].Text = host.GetText("Fails", "Kontakts");
        this.openButton.Text = host.GetText("Atvērt", "Dzēst");
        this.openButton.ToolTipText = host.GetText("Atvērt atzīmēto izvēlni", "Dzēst atzīmēto izvēlni");
        this.checkAllButton.Text = host.GetText("Visas", "Neviena");
        this.checkAllButton.ToolTipText = host.GetText("Atzīmēt visas izvēlnes", "Noņemt atzīmes no visām izvēlnēm");
        this.uncheckAllButton.Text = host.GetText("Atzīmēt", "Mainīt");
        this.uncheckAllButton.ToolTipText = host.GetText("Mainīt atzīmēto izvēlņu stāvokli", "Mainīt atzīmēto izvēlņu stāvokli (no visām uz neviena un otrādi)");
        this.checkAllMenuItem.Text = host.GetText("Atzīmēt", "Atzīmēt");
        this.uncheckAllMenuItem.Text = host.GetText("Visas", "Noņemt atzīmes");
        this.invertMenuItem.Text = host.GetText("Mainīt", "Mainīt");
        this.openMenuItem.Text = host.GetText("Atvērt", "Dzēst");
        this.okButton.Text = host.GetText("Apstiprināt", "Anulēt");
        this.cancelButton.Text = host.GetText("Atcelt", "OK");
    }

    /// <summary>
    /// Return and Escape act only when no modifier key is held, and each marks the key handled so
    /// the focused control does not process it as well.
    /// </summary>
    private void OnControlKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return && !e.Alt && !e.Shift && !e.Control)
        {
            e.Handled = true;
            this.Accept(sender, null);
        }
        if (e.KeyCode == Keys.Escape && !e.Alt && !e.Shift && !e.Control)
        {
            e.Handled = true;
            this.Cancel(sender, null);
        }
    }

    private void CheckAll(object sender, EventArgs e)
    {
        this.listView.BeginUpdate();
        for (int index = 0; index < this.listView.Items.Count; index++)
        {
            this.listView.Items[index].Checked = true;
        }
        this.listView.EndUpdate();
    }

    private void UncheckAll(object sender, EventArgs e)
    {
        this.listView.BeginUpdate();
        for (int index = 0; index < this.listView.Items.Count; index++)
        {
            this.listView.Items[index].Checked = false;
        }
        this.listView.EndUpdate();
    }

    private void InvertChecks(object sender, EventArgs e)
    {
        this.listView.BeginUpdate();
        for (int index = 0; index < this.listView.Items.Count; index++)
        {
            this.listView.Items[index].Checked = !this.listView.Items[index].Checked;
        }
        this.listView.EndUpdate();
    }

    /// <summary>
    /// Acts on the first selected row, not on checked rows; a missing or non-LaunchItem tag, or a
    /// failing open, is ignored by the empty catch.
    /// </summary>
    private void OpenSelected(object sender, EventArgs e)
    {
        if (this.listView.SelectedItems.Count < 1)
        {
            return;
        }
        try
        {
            string path = (this.listView.SelectedItems[0].Tag as LaunchItem).GetFilePath();
            ShellFileOperations.OpenFile(path);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Collects a path from each checked row whose tag is a non-empty string or a LaunchItem with a
    /// non-empty Location; other tags are skipped, and a row that throws is skipped without
    /// stopping the loop.
    /// </summary>
    private void Accept(object sender, EventArgs e)
    {
        this.selectedPaths.Clear();
        for (int index = 0; index < this.listView.Items.Count; index++)
        {
            if (this.listView.Items[index].Checked)
            {
                try
                {
                    object tag = this.listView.Items[index].Tag;
                    if (tag == null)
                    {
                        continue;
                    }
                    if (tag.GetType() == typeof(string))
                    {
                        string text = (string)tag;
                        if (text.Length > 0)
                        {
                            this.selectedPaths.Add(text);
                        }
                    }
                    else if (tag.GetType() == typeof(LaunchItem))
                    {
                        LaunchItem item = (LaunchItem)tag;
                        if (item.Location.Length > 0)
                        {
                            this.selectedPaths.Add(item.Location);
                        }
                    }
                }
                catch
                {
                }
            }
        }
        base.DialogResult = DialogResult.OK;
        base.Close();
    }

    private void Cancel(object sender, EventArgs e)
    {
        // Clearing the list here means a cancelled dialog never returns paths left over from an
        // earlier Accept.
        this.selectedPaths.Clear();
        base.DialogResult = DialogResult.Cancel;
        base.Close();
    }

    /// <summary>
    /// When ProcessNextFile reports the end, the timer stops, the progress bar hides, and any rows
    /// left in the buffer are flushed.
    /// </summary>
    private void OnScanTick(object sender, EventArgs e)
    {
        if (!this.ProcessNextFile())
        {
            this.scanTimer.Enabled = false;
            this.progressBar.Visible = false;
            this.listView.BeginUpdate();
            for (int index = 0; index < this.pendingItems.Count; index++)
            {
                this.listView.Items.Add(this.pendingItems[index]);
            }
            this.listView.EndUpdate();
            this.pendingItems.Clear();
            return;
        }
        // Mid-scan flushes happen when the buffer count is a multiple of 10; a count of 0 also
        // matches but adds nothing, so rows appear ten at a time.
        if (this.pendingItems.Count % 10 == 0)
        {
            this.listView.BeginUpdate();
            for (int index = 0; index < this.pendingItems.Count; index++)
            {
                this.listView.Items.Add(this.pendingItems[index]);
            }
            this.listView.EndUpdate();
            this.pendingItems.Clear();
        }
    }

    /// <summary>
    /// Returns false only once every entry has been examined; otherwise it handles one entry and
    /// returns true, even when that entry is rejected or throws.
    /// </summary>
    private bool ProcessNextFile()
    {
        if (this.scanIndex >= this.fileList.GetFiles().Count || this.fileList.GetFiles().Count < 1)
        {
            return false;
        }
        // Uses scanIndex before it is incremented, so with 50 files and scanIndex 10 the bar shows
        // 0 + 100*10/50 = 20, and the last value reached is 98 before the bar hides.
        int progress = this.progressBar.Minimum + (this.progressBar.Maximum - this.progressBar.Minimum) * Math.Max(0, Math.Min(this.fileList.GetFiles().Count, this.scanIndex)) / this.fileList.GetFiles().Count;
        this.progressBar.Value = progress;
        try
        {
            string entry = this.fileList.GetFiles()[this.scanIndex];
            // An entry must be at least three characters long, with ':' as its second character,
            // before it is loaded.
            if (entry == null || entry.Length < 3 || entry[1] != ':')
            {
                this.scanIndex++;
                return true;
            }
            LaunchItem item = new LaunchItem();
            if (!item.Load(entry, false))
            {
                this.scanIndex++;
                return true;
            }
            string filePath = item.GetFilePath();
            if (!File.Exists(filePath))
            {
                this.scanIndex++;
                return true;
            }
            string fileName = Path.GetFileName(filePath);
            // A row is kept only if the item has a title, the file name ends in .ini without one
            // of the excluded prefixes, and its settings supply an icon.
            if (item.Title.Length < 1 || filePath.Length < 1 || !fileName.EndsWith(".ini", StringComparison.InvariantCultureIgnoreCase) || fileName.StartsWith("emoticons", StringComparison.InvariantCultureIgnoreCase) || fileName.StartsWith("shared", StringComparison.InvariantCultureIgnoreCase) || fileName.StartsWith("bots", StringComparison.InvariantCultureIgnoreCase) || fileName.StartsWith("blacklist", StringComparison.InvariantCultureIgnoreCase) || item.GetSettings().Icon == null)
            {
                this.scanIndex++;
                return true;
            }
            // The icon goes in before the row is made, so Images.Count - 1 is the index of the
            // icon just added.
            this.iconImageList.Images.Add(item.GetSettings().Icon);
            ListViewItem listItem = new ListViewItem(item.Title);
            listItem.ImageIndex = this.iconImageList.Images.Count - 1;
            listItem.SubItems.Add(filePath);
            listItem.Tag = item;
            this.pendingItems.Add(listItem);
        }
        catch
        {
        }
        this.scanIndex++;
        return true;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        // scanTimer was created outside components, so it is disposed separately.
        if (disposing)
        {
            this.scanTimer.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out the controls. components owns the context menu and image list, and the
    /// list view's small icons come from iconImageList, the list that ProcessNextFile fills. Both
    /// menu and toolbar items route to CheckAll, UncheckAll and OpenSelected. ApplyLocalization
    /// later overwrites the texts set here.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.listView = new ListView();
        this.nameColumn = new ColumnHeader();
        this.pathColumn = new ColumnHeader();
        this.contextMenu = new ContextMenuStrip(this.components);
        this.checkAllMenuItem = new ToolStripMenuItem();
        this.uncheckAllMenuItem = new ToolStripMenuItem();
        this.invertMenuItem = new ToolStripMenuItem();
        this.menuSeparator = new ToolStripSeparator();
        this.openMenuItem = new ToolStripMenuItem();
        this.iconImageList = new ImageList(this.components);
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.progressBar = new ProgressBar();
        this.toolBar = new ToolStripBar();
        this.uncheckAllButton = new ToolStripButton();
        this.checkAllButton = new ToolStripButton();
        this.openButton = new ToolStripButton();
        this.contextMenu.SuspendLayout();
        this.toolBar.SuspendLayout();
        base.SuspendLayout();
        this.listView.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
        this.listView.CheckBoxes = true;
        this.listView.Columns.AddRange(new ColumnHeader[]
                {
                    this.nameColumn,
                    this.pathColumn
                });
        this.listView.ContextMenuStrip = this.contextMenu;
        this.listView.FullRowSelect = true;
        this.listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        this.listView.HideSelection = false;
        this.listView.Location = new Point(6, 31);
        this.listView.Name = "";
        this.listView.Size = new Size(374, 183);
        this.listView.SmallImageList = this.iconImageList;
        this.listView.TabIndex = 1;
        this.listView.UseCompatibleStateImageBehavior = false;
        this.listView.View = View.Details;
        this.nameColumn.Text = "Grupa";
        this.nameColumn.Width = 120;
        this.pathColumn.Text = "Kontakts";
        this.pathColumn.Width = 230;
        this.contextMenu.Items.AddRange(new ToolStripItem[]
                {
                    this.checkAllMenuItem,
                    this.uncheckAllMenuItem,
                    this.invertMenuItem,
                    this.menuSeparator,
                    this.openMenuItem
                });
        this.contextMenu.Name = "";
        this.contextMenu.RenderMode = ToolStripRenderMode.System;
        this.contextMenu.Size = new Size(149, 98);
        this.checkAllMenuItem.Name = "";
        this.checkAllMenuItem.Size = new Size(148, 22);
        this.checkAllMenuItem.Text = "Atzīmēt";
        this.checkAllMenuItem.Click += new EventHandler(this.CheckAll);
        this.uncheckAllMenuItem.Name = "";
        this.uncheckAllMenuItem.Size = new Size(148, 22);
        this.uncheckAllMenuItem.Text = "Noņemt atzīmes";
        this.uncheckAllMenuItem.Click += new EventHandler(this.UncheckAll);
        this.invertMenuItem.Name = "";
        this.invertMenuItem.Size = new Size(148, 22);
        this.invertMenuItem.Text = "Mainīt";
        this.invertMenuItem.Click += new EventHandler(this.InvertChecks);
        this.menuSeparator.Name = "";
        this.menuSeparator.Size = new Size(145, 6);
        this.openMenuItem.Name = "";
        this.openMenuItem.Size = new Size(148, 22);
        this.openMenuItem.Text = "Atvērt";
        this.openMenuItem.Click += new EventHandler(this.OpenSelected);
        this.iconImageList.ColorDepth = ColorDepth.Depth32Bit;
        this.iconImageList.ImageSize = new Size(16, 16);
        this.iconImageList.TransparentColor = Color.Transparent;
        this.okButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this.okButton.Location = new Point(224, 223);
        this.okButton.Name = "";
        this.okButton.Size = new Size(75, 23);
        this.okButton.TabIndex = 3;
        this.okButton.Text = "Apstiprināt";
        this.okButton.UseVisualStyleBackColor = true;
        this.cancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this.cancelButton.Location = new Point(305, 223);
        this.cancelButton.Name = "";
        this.cancelButton.Size = new Size(75, 23);
        this.cancelButton.TabIndex = 4;
        this.cancelButton.Text = "Anulēt";
        this.cancelButton.UseVisualStyleBackColor = true;
        this.progressBar.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
        this.progressBar.Location = new Point(6, 232);
        this.progressBar.Name = "";
        this.progressBar.Size = new Size(100, 14);
        this.progressBar.TabIndex = 2;
        this.progressBar.Visible = false;
        this.toolBar.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
        this.toolBar.AutoSize = false;
        this.toolBar.Dock = DockStyle.None;
        this.toolBar.GripStyle = ToolStripGripStyle.Hidden;
        this.toolBar.Items.AddRange(new ToolStripItem[]
                {
                    this.uncheckAllButton,
                    this.checkAllButton,
                    this.openButton
                });
        this.toolBar.Location = new Point(6, 6);
        this.toolBar.Name = "";
        this.toolBar.Size = new Size(374, 25);
        this.toolBar.TabIndex = 0;
        this.uncheckAllButton.Alignment = ToolStripItemAlignment.Right;
        this.uncheckAllButton.Image = IconSources.GetUncheckAllIcon();
        this.uncheckAllButton.ImageTransparentColor = Color.Magenta;
        this.uncheckAllButton.Name = "";
        this.uncheckAllButton.Size = new Size(53, 22);
        this.uncheckAllButton.Text = "Visas";
        this.uncheckAllButton.ToolTipText = "Atzīmēt visas izvēlnes";
        this.uncheckAllButton.Click += new EventHandler(this.UncheckAll);
        this.checkAllButton.Alignment = ToolStripItemAlignment.Right;
        this.checkAllButton.Image = IconSources.GetCheckAllIcon();
        this.checkAllButton.ImageTransparentColor = Color.Magenta;
        this.checkAllButton.Name = "";
        this.checkAllButton.Size = new Size(38, 22);
        this.checkAllButton.Text = "Neviena";
        this.checkAllButton.ToolTipText = "Noņemt atzīmes no visām izvēlnēm";
        this.checkAllButton.Click += new EventHandler(this.CheckAll);
        this.openButton.Image = IconSources.GetOpenIcon();
        this.openButton.ImageTransparentColor = Color.Magenta;
        this.openButton.Name = "";
        this.openButton.Size = new Size(83, 22);
        this.openButton.Text = "Mainīt";
        this.openButton.ToolTipText = "Mainīt atzīmēto izvēlņu stāvokli (no visām uz neviena un otrādi)";
        this.openButton.Click += new EventHandler(this.OpenSelected);
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(386, 253);
        base.Controls.Add(this.progressBar);
        base.Controls.Add(this.cancelButton);
        base.Controls.Add(this.okButton);
        base.Controls.Add(this.listView);
        base.Controls.Add(this.toolBar);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        base.MinimumSize = new Size(394, 280);
        base.Name = "";
        base.ShowIcon = false;
        base.ShowInTaskbar = false;
        base.SizeGripStyle = SizeGripStyle.Hide;
        base.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Letūns";
        this.contextMenu.ResumeLayout(false);
        this.toolBar.ResumeLayout(false);
        this.toolBar.PerformLayout();
        base.ResumeLayout(false);
    }
}

/// <summary>
/// A ToolStrip subclass that adds nothing of its own; the form sets its renderer in its
/// constructor.
/// </summary>
public sealed class ToolStripBar : ToolStrip
{
    public ToolStripBar()
    {
    }
}
